// A plain stand-in for the Unity engine: only the members that src/ and example/ call, enough to
// hold a scene of named objects, run their Start and Update by frame, and read what they show.
// It draws nothing. Engine is the host's side: it runs a frame and empties the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		internal static List<GameObject> objects = new List<GameObject>();
		internal static KeyCode? releasedKey;
		// Start methods that are coroutines, each with the behaviour that runs it.
		static Dictionary<MonoBehaviour, IEnumerator> routines = new Dictionary<MonoBehaviour, IEnumerator>();
		public static bool hasQuit;

		public static void Clear() {
			objects.Clear();
			routines.Clear();
			hasQuit = false;
		}

		/// <summary>Starts behaviours not yet started (also those made meanwhile), updates all, then
		/// takes each running coroutine to its next yield. One on a deactivated object stops.</summary>
		public static void RunFrame(KeyCode? released = null) {
			releasedKey = released;
			// A coroutine first goes on in the frame after the one that started it.
			List<MonoBehaviour> running = routines.Keys.ToList();
			List<MonoBehaviour> waiting;
			while ((waiting = Active().Where(b => !b.started).ToList()).Count > 0) {
				foreach (MonoBehaviour b in waiting) {
					b.started = true;
					IEnumerator routine = b.Call("Start") as IEnumerator;
					if (routine != null && routine.MoveNext()) {
						routines[b] = routine;
					}
				}
			}
			foreach (MonoBehaviour b in Active()) {
				b.Call("Update");
			}
			foreach (MonoBehaviour b in running) {
				if (!b.gameObject.activeInHierarchy || !routines[b].MoveNext()) {
					routines.Remove(b);
				}
			}
			releasedKey = null;
		}

		static List<MonoBehaviour> Active() {
			return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
		}
	}

	public class Object {
		public string name;

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			GameObject copy = Copy((GameObject)original);
			copy.name = original.name + "(Clone)";
			copy.transform.position = position;
			return copy;
		}

		static GameObject Copy(GameObject original) {
			GameObject copy = new GameObject(original.name);
			copy.SetActive(original.activeSelf);
			foreach (Component c in original.components) {
				copy.AddComponent(c.GetType());
			}
			foreach (Transform child in original.transform) {
				Transform childCopy = Copy(child.gameObject).transform;
				childCopy.parent = copy.transform;
				childCopy.localPosition = child.localPosition;
			}
			return copy;
		}
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		public Transform transform;
		public bool activeSelf = true;

		public GameObject(string name) {
			this.name = name;
			transform = new Transform { gameObject = this };
			Engine.objects.Add(this);
		}

		public bool activeInHierarchy {
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public Renderer renderer {
			get { return GetComponent<Renderer>(); }
		}

		public static GameObject Find(string name) {
			return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
		}

		public void SetActive(bool value) {
			activeSelf = value;
		}

		public Component AddComponent(Type type) {
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() where T : Component {
			return components.OfType<T>().FirstOrDefault();
		}

		public Component GetComponent(string type) {
			return components.FirstOrDefault(c => c.GetType().Name == type);
		}
	}

	public class Component : Object {
		public GameObject gameObject;

		public Transform transform {
			get { return gameObject.transform; }
		}

		public Renderer renderer {
			get { return gameObject.renderer; }
		}

		public T GetComponent<T>() where T : Component {
			return gameObject.GetComponent<T>();
		}

		public Component GetComponent(string type) {
			return gameObject.GetComponent(type);
		}
	}

	public class MonoBehaviour : Component {
		internal bool started;

		// Unity calls Start and Update by name, whether they are public or private.
		internal object Call(string method) {
			MethodInfo m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return m == null ? null : m.Invoke(this, null);
		}
	}

	public class Transform : Component, IEnumerable {
		Transform parentTransform;
		List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		/// <summary>Rotations added up as they come, not wrapped to 0..360.</summary>
		public Vector3 eulerAngles;

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		// Keeps the world position, as Unity does.
		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 world = position;
				parentTransform = value;
				value.children.Add(this);
				position = world;
			}
		}

		public Transform FindChild(string name) {
			return children.FirstOrDefault(c => c.gameObject.name == name);
		}

		public IEnumerator GetEnumerator() {
			return children.ToList().GetEnumerator();
		}

		public void Translate(float x, float y, float z) {
			localPosition = localPosition + new Vector3(x, y, z);
		}

		public void Rotate(Vector3 angles) {
			eulerAngles = eulerAngles + angles;
		}
	}

	public class Renderer : Component {
		Material ownMaterial;

		// Each renderer has its own material, as Unity's renderer.material gives.
		public Material material {
			get { return ownMaterial ?? (ownMaterial = new Material()); }
		}
	}

	public class Material : Object {
		public Texture mainTexture;
	}

	public class Texture : Object {
	}

	public class GUIText : Component {
		public string text;
	}

	public static class Resources {
		/// <summary>Resources/PATH.png beside the program as a Texture named after the file, or null.</summary>
		public static Object Load(string path) {
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png");
			return File.Exists(file) ? new Texture { name = Path.GetFileName(path) } : null;
		}
	}

	public static class Debug {
		public static void Log(object message) {
			Console.Error.WriteLine(message);
		}
	}

	public static class Application {
		public static void Quit() {
			Engine.hasQuit = true;
		}
	}

	public enum KeyCode {
		Escape
	}

	public static class Input {
		public static bool GetKeyUp(KeyCode key) {
			return Engine.releasedKey == key;
		}
	}

	public static class Mathf {
		public static int Max(int a, int b) {
			return Math.Max(a, b);
		}

		public static int Min(int a, int b) {
			return Math.Min(a, b);
		}

		public static int Abs(int value) {
			return Math.Abs(value);
		}

		public static float Abs(float value) {
			return Math.Abs(value);
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) {
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b) {
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}
	}

	public struct Vector2 {
		public float x, y;

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}

		public float magnitude {
			get { return (float)Math.Sqrt(x * x + y * y); }
		}

		public Vector2 normalized {
			get { return new Vector2(x / magnitude, y / magnitude); }
		}

		public static Vector2 operator -(Vector2 a, Vector2 b) {
			return new Vector2(a.x - b.x, a.y - b.y);
		}
	}

	public struct Quaternion {
		public static Quaternion identity {
			get { return new Quaternion(); }
		}
	}
}
