// The engine's part: loads the scene the scripts look up by name, runs the frames, and hands typed
// commands to the gestures. After each command it prints one line of what the screen shows.
using System;
using System.Linq;
using UnityEngine;
using TouchScript.Gestures;

public static class Program {
	public static readonly string[] buttons = { "PreviousButton", "NextButton", "FlipCardButtonRight", "FlipCardButtonLeft", "ExitButton" };
	// Enough frames for a slide (10) or a turn (9 and one) to finish.
	const int framesPerCommand = 10;

	/// <summary>Empties the scene and builds the objects that Controller and FlipCardController find.</summary>
	public static void LoadScene() {
		Engine.Clear();
		GameObject main = Make("main", null);
		Make("Controller", main, typeof(Controller));
		foreach (string button in buttons) {
			Make(button, main, typeof(Renderer), typeof(TapGesture));
		}
		Make("background", main, typeof(Renderer));
		Make("CardCount", main, typeof(GUIText));
		Make("Preloader_Progress", Make("Preloader", main), typeof(GUIText));
		Make("FlipCards", main);
		// The template that Controller clones, kept well away from the row.
		GameObject card = Make("FlipCard", main, typeof(FlickGesture), typeof(FlipCardController));
		card.transform.position = new Vector3(0, 1000, 0);
		Make("side1", card, typeof(Renderer), typeof(textureLoader));
		Make("side2", card, typeof(Renderer), typeof(textureLoader));
	}

	static GameObject Make(string name, GameObject parent, params Type[] components) {
		GameObject made = new GameObject(name);
		if (parent != null) {
			made.transform.parent = parent.transform;
		}
		foreach (Type type in components) {
			made.AddComponent(type);
		}
		return made;
	}

	/// <summary>The card in the middle of the screen: the FlipCards child whose x is nearest 0.</summary>
	public static GameObject MiddleCard() {
		return GameObject.Find("FlipCards").transform.Cast<Transform>().OrderBy(t => Math.Abs(t.position.x)).First().gameObject;
	}

	public static string Screen() {
		GameObject card = MiddleCard();
		return GameObject.Find("CardCount").GetComponent<GUIText>().text
			+ " | row x " + GameObject.Find("FlipCards").transform.position.x
			+ " | card front " + card.transform.FindChild("side2").renderer.material.mainTexture.name
			+ ", back " + card.transform.FindChild("side1").renderer.material.mainTexture.name
			+ ", turned " + card.transform.eulerAngles.x
			+ " | buttons: " + string.Join(" ", buttons.Where(b => GameObject.Find(b) != null));
	}

	public static void Main() {
		LoadScene();
		// Controller loads a card a frame and hides the preloader when all are in.
		Engine.RunFrame();
		while (GameObject.Find("Preloader") != null) {
			Console.WriteLine(GameObject.Find("Preloader_Progress").GetComponent<GUIText>().text);
			Engine.RunFrame();
		}
		Console.WriteLine(Screen());
		string line;
		while (!Engine.hasQuit && (line = Console.ReadLine()) != null) {
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			float dx, dy;
			KeyCode? released = null;
			if (words.Length == 2 && words[0] == "tap") {
				GameObject target = GameObject.Find(words[1]);
				if (target == null || target.GetComponent<TapGesture>() == null) {
					Console.WriteLine(words[1] + " is not a button showing on the screen.");
					continue;
				}
				target.GetComponent<TapGesture>().HandleTouch(new Vector2(0, 0), new Vector2(0, 0));
			} else if (words.Length == 3 && words[0] == "flick" && float.TryParse(words[1], out dx) && float.TryParse(words[2], out dy)) {
				MiddleCard().GetComponent<FlickGesture>().HandleTouch(new Vector2(0, 0), new Vector2(dx, dy));
			} else if (line.Trim() == "escape") {
				released = KeyCode.Escape;
			} else {
				Console.WriteLine("Commands: tap NAME | flick DX DY | escape");
				continue;
			}
			for (int frame = 0; frame < framesPerCommand; frame++) {
				Engine.RunFrame(frame == 0 ? released : null);
			}
			if (!Engine.hasQuit) {
				Console.WriteLine(Screen());
			}
		}
		if (Engine.hasQuit) {
			Console.WriteLine("The application quit.");
		}
	}
}
