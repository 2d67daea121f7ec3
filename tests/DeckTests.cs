using System.Linq;
using UnityEngine;
using TouchScript.Gestures;
using Xunit;

// The stand-in's scene is static, so the tests take turns on it.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class DeckTests {
	/// <summary>
	/// xUnit makes a new instance per test, so every test starts from a freshly loaded scene.
	/// </summary>
	public DeckTests() {
		Program.LoadScene();
		// Controller loads a card a frame, then hides the preloader.
		Frames(66);
	}

	static void Frames(int count) {
		for (int i = 0; i < count; i++) {
			Engine.RunFrame();
		}
	}

	static void Tap(string button) {
		// Begin and end are the same point, so the move is 0 and within TapGesture's DistanceLimit
		// of 10; Recognized and then Possible are raised at once, before any frame runs.
		GameObject.Find(button).GetComponent<TapGesture>().HandleTouch(new Vector2(0, 0), new Vector2(0, 0));
	}

	static void Flick(float dx, float dy) {
		// Starting at the origin makes (dx, dy) the ScreenFlickVector; for example (-100, 0) has
		// magnitude 100, which is at least MinDistance 30.
		Program.MiddleCard().GetComponent<FlickGesture>().HandleTouch(new Vector2(0, 0), new Vector2(dx, dy));
		Frames(10);
	}

	static Transform[] Cards() {
		// Children enumerate in the order they were parented, so cards[i] follows creation order.
		return GameObject.Find("FlipCards").transform.Cast<Transform>().ToArray();
	}

	static string CardCount() {
		return GameObject.Find("CardCount").GetComponent<GUIText>().text;
	}

	static string[] Showing() {
		// Find skips inactive objects, so a hidden button drops out; the order follows
		// Program.buttons.
		return Program.buttons.Where(b => GameObject.Find(b) != null).ToArray();
	}

	[Fact]
	public void StartLoadsTheDeck() {
		Transform[] cards = Cards();
		Assert.Equal(65, cards.Length);
		// 1280 is 64 steps of 20, the same step the row slides per card.
		Assert.Equal(1280, cards[64].position.x);
		Assert.Equal("2a", cards[1].FindChild("side2").renderer.material.mainTexture.name);
		Assert.Equal("2b", cards[1].FindChild("side1").renderer.material.mainTexture.name);
		Transform preloader = GameObject.Find("main").transform.FindChild("Preloader");
		Assert.False(preloader.gameObject.activeSelf);
		Assert.Equal("Loading card # 65 of 65", preloader.FindChild("Preloader_Progress").GetComponent<GUIText>().text);
		Assert.Equal("Card 1 of 65", CardCount());
		Assert.Equal(new[] { "NextButton", "FlipCardButtonRight", "FlipCardButtonLeft", "ExitButton" }, Showing());
	}

	[Fact]
	public void NextAndPreviousSlideTheRowAndHideButtonsAtTheEnds() {
		Tap("NextButton");
		Frames(1);
		// This tap lands one frame into the first slide; the asserts expect it to add no second
		// step.
		Tap("NextButton");
		Frames(9);
		Assert.Equal(-20, GameObject.Find("FlipCards").transform.position.x);
		Assert.Equal("Card 2 of 65", CardCount());
		Assert.Contains("PreviousButton", Showing());

		Tap("PreviousButton");
		Frames(10);
		Assert.Equal(0, GameObject.Find("FlipCards").transform.position.x);
		Assert.Equal("Card 1 of 65", CardCount());
		Assert.DoesNotContain("PreviousButton", Showing());

		for (int i = 0; i < 64; i++) {
			Tap("NextButton");
			Frames(10);
		}
		Assert.DoesNotContain("NextButton", Showing());
		Flick(-100, 0);
		Assert.Equal("Card 65 of 65", CardCount());
		// -1280 is card 65's offset, so the flick past the last card moved nothing.
		Assert.Equal(-1280, GameObject.Find("FlipCards").transform.position.x);
	}

	[Fact]
	public void FlipButtonTurnsTheMiddleCardOnce() {
		Tap("FlipCardButtonRight");
		Frames(3);
		Tap("FlipCardButtonLeft");
		Frames(6);
		Assert.Equal(180, Program.MiddleCard().transform.eulerAngles.x);
		Frames(1);
		Assert.Equal(180, Program.MiddleCard().transform.eulerAngles.x);
	}

	[Fact]
	public void FlicksMoveSidewaysAndTurnUpOrDown() {
		Flick(-100, 10);
		Assert.Equal("Card 2 of 65", CardCount());
		Flick(100, 0);
		Assert.Equal("Card 1 of 65", CardCount());

		Flick(0, 100);
		Flick(-100, 0);
		Flick(0, -100);
		float[] turns = Cards().Select(c => c.eulerAngles.x).ToArray();
		// Angles are summed, not wrapped, so -180 records that card 2 turned the other way.
		Assert.Equal(new float[] { 180, -180 }, turns.Take(2));
		Assert.All(turns.Skip(2), turn => Assert.Equal(0, turn));

		// A sideways flick during a slide is ignored, so the row still ends on a card.
		Tap("NextButton");
		Frames(3);
		Flick(-100, 0);
		Assert.Equal("Card 3 of 65", CardCount());
		// -40 is two steps of 20.
		Assert.Equal(-40, GameObject.Find("FlipCards").transform.position.x);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void EscapeOrExitButtonQuits(bool escape) {
		if (escape) {
			Engine.RunFrame(KeyCode.Escape);
		} else {
			Tap("ExitButton");
		}
		Assert.Null(GameObject.Find("main"));
		Assert.True(Engine.hasQuit);
	}
}
