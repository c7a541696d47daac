// Stand-in for the Unity engine: its objects, components, messages, coroutines and frame loop, with
// only the members that the game's scripts, the example and the tests call. Nothing is rendered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class HideInInspector : Attribute {}

	public class AddComponentMenu : Attribute {
		public AddComponentMenu(string menuName) {}
	}

	public class RequireComponent : Attribute {
		public Type type;
		public RequireComponent(Type requiredComponent) { type = requiredComponent; }
	}

	/// <summary>
	/// No equality operator is overloaded, so a destroyed object still compares unequal to null;
	/// Unity's Object makes destroyed objects equal null.
	/// </summary>
	public class Object {
		public virtual string name { get; set; } = "";

		public static void Destroy(Object obj) {
			// Only game objects leave at the frame's end, so a component given here stays on its
			// object; Unity's Destroy removes a component from its object.
			if (obj != null) Loop.destroyed.Add(obj);
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public Transform transform;
		internal List<Component> components = new List<Component>();
		bool active = true;

		public GameObject(string name) {
			this.name = name;
			Loop.objects.Add(this);
			transform = AddComponent<Transform>();
		}

		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public void SetActive(bool value) { active = value; }

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type) {
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(required.type) == null) AddComponent(required.type);
			var component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			// As Unity's serializer does, public strings, arrays, lists and styles are never null.
			foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Instance)) {
				var fieldType = field.FieldType;
				if (field.GetValue(component) != null) continue;
				if (fieldType == typeof(string)) field.SetValue(component, "");
				else if (fieldType.IsArray) field.SetValue(component, Array.CreateInstance(fieldType.GetElementType(), 0));
				else if (fieldType == typeof(GUIStyle) || fieldType.IsGenericType && fieldType.GetGenericTypeDefinition() == typeof(List<>))
					field.SetValue(component, Activator.CreateInstance(fieldType));
			}
			components.Add(component);
			// Awake runs here even on an inactive object; Unity waits until that object is first
			// activated.
			if (!Loop.loading) Loop.Call(component, "Awake");
			return component;
		}

		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
		public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
		public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type);

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			bool received = false;
			if (activeInHierarchy)
				foreach (var component in components.ToArray()) received |= Loop.Call(component, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver) Loop.Log("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name) => Loop.objects.FirstOrDefault(o => o.activeInHierarchy && o.name == name);
		public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
		/// <summary>
		/// An undefined tag gives an empty array in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) => Loop.objects.Where(o => o.activeInHierarchy && o.tag == tag).ToArray();
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public string tag => gameObject.tag;
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
	}

	public class Transform : Component {
		Transform parentTransform;
		readonly List<Transform> children = new List<Transform>();
		public Vector3 eulerAngles;

		public Transform parent {
			get => parentTransform;
			set {
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		/// <summary>
		/// Angles add per axis without wrapping; Unity's Rotate turns by a quaternion in local
		/// space and keeps eulerAngles within 0 to 360, so combined or large turns differ.
		/// </summary>
		public void Rotate(Vector3 eulers) { eulerAngles += eulers; }
		public void Rotate(float xAngle, float yAngle, float zAngle) { Rotate(new Vector3(xAngle, yAngle, zAngle)); }
	}

	public class Collider : Component {}

	public class MonoBehaviour : Component {
		internal bool started;

		public static void print(object message) { Debug.Log(message); }

		public void StartCoroutine(IEnumerator routine) { Loop.StartCoroutine(this, routine); }

		public void InvokeRepeating(string methodName, float time, float repeatRate) {
			Loop.invokes.Add(new Loop.Invoke { owner = this, method = methodName, next = Time.now + time, rate = repeatRate });
		}

		public void CancelInvoke(string methodName) {
			Loop.invokes.RemoveAll(i => i.owner == this && i.method == methodName);
		}
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class Debug {
		public static void Log(object message) { Loop.Log("log: " + message); }
	}

	// The frame loop: Start, Update, invokes, coroutines, OnGUI (with input, twice), then destroys and a scene load.
	static class Loop {
		internal class Invoke { public MonoBehaviour owner; public string method; public double next; public float rate; }
		internal class Routine { public MonoBehaviour owner; public IEnumerator body; public object wait; public double since; public int frame; }

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> destroyed = new List<Object>();
		internal static List<Invoke> invokes = new List<Invoke>();
		internal static List<Routine> routines = new List<Routine>();
		internal static bool loading;
		internal static string pendingLevel;
		internal static int frame;
		internal static TextWriter output = Console.Out;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal static void Log(string text) { output.WriteLine(text); }

		// Calls a method by name at any visibility, with no parameter or one; an IEnumerator result
		// runs as the component's coroutine. False when the component has no such method.
		internal static bool Call(Component target, string name, object value = null) {
			if (!methods.TryGetValue((target.GetType(), name), out var method))
				methods[(target.GetType(), name)] = method = target.GetType()
					.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
			if (method == null) return false;
			var parameters = method.GetParameters();
			try {
				var result = method.Invoke(target, parameters.Length == 0 ? null : new[] { Convert(value, parameters[0].ParameterType) });
				if (result is IEnumerator routine) StartCoroutine((MonoBehaviour)target, routine);
			}
			catch (TargetInvocationException e) { Error(e.InnerException); }
			catch (Exception e) { Error(e); }
			return true;
		}

		static object Convert(object value, Type type) {
			if (value == null || type.IsInstanceOfType(value)) return value ?? (type.IsValueType ? Activator.CreateInstance(type) : null);
			return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
		}

		static void Error(Exception e) { Log("error: " + e.GetType().Name + ": " + e.Message); }

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body) {
			var routine = new Routine { owner = owner, body = body };
			if (Step(routine)) routines.Add(routine);
		}

		static bool Step(Routine routine) {
			try {
				if (!routine.body.MoveNext()) return false;
			}
			catch (Exception e) { Error(e); return false; }
			routine.wait = routine.body.Current;
			routine.since = Time.now;
			routine.frame = frame;
			return true;
		}

		static bool Ready(Routine routine) {
			if (routine.wait is WaitForSeconds seconds) return Time.now >= routine.since + seconds.seconds - 1e-6;
			if (routine.wait is WWW www) return www.isDone;
			return frame > routine.frame;
		}

		static IEnumerable<MonoBehaviour> Live() =>
			objects.ToArray().Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>().ToArray());

		internal static void Frame() {
			frame++;
			// Game time steps a fixed 20 ms, scaled, each frame, whatever the real time between
			// frames; Unity measures each frame's length.
			Time.now += 0.02 * Time.timeScale;
			foreach (var behaviour in Live())
				if (!behaviour.started) {
					behaviour.started = true;
					Call(behaviour, "Start");
				}
			foreach (var behaviour in Live()) Call(behaviour, "Update");
			foreach (var invoke in invokes.ToArray())
				if (invokes.Contains(invoke) && Time.now >= invoke.next - 1e-6) {
					invoke.next += invoke.rate;
					Call(invoke.owner, invoke.method);
				}
			foreach (var routine in routines.ToArray())
				if (routines.Contains(routine) && Ready(routine) && !Step(routine)) routines.Remove(routine);
			GUI.Begin();
			foreach (var behaviour in Live()) Call(behaviour, "OnGUI");
			// As Unity calls OnGUI for each event: a click, typed text or a key has its own call,
			// then one more repaints, and the repaint is the screen.
			if (GUI.target >= 0 || Input.key != null) {
				GUI.target = -1;
				GUI.typed = null;
				Input.key = null;
				GUI.Begin();
				foreach (var behaviour in Live()) Call(behaviour, "OnGUI");
			}
			foreach (var obj in destroyed.OfType<GameObject>()) Remove(o => o == obj);
			destroyed.Clear();
			if (pendingLevel != null) Load(pendingLevel);
		}

		static void Remove(Func<GameObject, bool> gone) {
			objects.RemoveAll(o => gone(o));
			invokes.RemoveAll(i => gone(i.owner.gameObject));
			routines.RemoveAll(r => gone(r.owner.gameObject));
		}

		// Every object goes, the scene's builder runs, then Awake for all of its components.
		internal static void Load(string level) {
			pendingLevel = null;
			Remove(o => true);
			Application.loadedLevelName = level;
			loading = true;
			if (Host.Scenes.TryGetValue(level, out var build)) build();
			else Log("error: no scene " + level);
			loading = false;
			foreach (var component in objects.ToArray().SelectMany(o => o.components.ToArray())) Call(component, "Awake");
		}
	}
}
