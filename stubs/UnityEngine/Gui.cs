// Stand-in for Unity's immediate-mode GUI: nothing is drawn; each call is recorded as a line of the
// screen, in call order, and the control that the console's command aims at answers in that frame.
using System.Collections.Generic;

namespace UnityEngine {

	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	public enum EventType { Repaint, KeyUp }

	public class Event {
		public EventType type;
		public KeyCode keyCode;
		public static Event current => Input.key is KeyCode key ? new Event { type = EventType.KeyUp, keyCode = key } : new Event { type = EventType.Repaint };
	}

	public static class Screen {
		/// <summary>
		/// A fixed size in this stub; Unity's Screen reports the real window's size.
		/// </summary>
		public static int width = 960, height = 600;
	}

	public class GUIStyle {
		public static GUIStyle none = new GUIStyle();
	}

	public class GUIContent {
		public string text = "", tooltip = "";
		public Texture image;
		public GUIContent(Texture image, string tooltip) { this.image = image; this.tooltip = tooltip; }
	}

	public class GUILayoutOption {}

	public static class GUIUtility {
		/// <summary>
		/// Ignored here: Unity rotates the GUI drawn after this call about the pivot.
		/// </summary>
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint) {}
	}

	public static class GUI {
		public static Color color, backgroundColor;
		public static bool enabled;
		public static int depth;
		/// <summary>
		/// Always empty in this stub; Unity gives the tooltip of the control under the mouse.
		/// </summary>
		public static string tooltip => "";

		internal static List<string> lines = new List<string>();
		// A control a row: kind, text, image name, tooltip.
		internal static List<string[]> controls = new List<string[]>();
		internal static int target = -1;
		internal static string typed;

		internal static void Begin() {
			lines = new List<string>();
			controls = new List<string[]>();
			color = backgroundColor = Color.white;
			enabled = true;
		}

		static void Line(string text) {
			if (!color.Equals(Color.white)) text += " (" + color + ")";
			if (!enabled) text += " (disabled)";
			lines.Add(text);
		}

		static bool Control(string kind, string text, Texture image = null, string tip = "") {
			int index = controls.Count;
			controls.Add(new[] { kind, text, image?.name, tip });
			Line("[" + index + "] " + kind + ": " + (image != null ? "(image)" : text));
			return index == target && enabled;
		}

		static string Field(string kind, string value, string shown, int maxLength) {
			if (!Control(kind, shown) || typed == null) return value;
			return typed.Length > maxLength ? typed.Substring(0, maxLength) : typed;
		}

		public static void Label(Rect position, string text, GUIStyle style = null) {
			if (text != "") Line("Label: " + text);
		}

		public static void Box(Rect position, string text, GUIStyle style = null) { Line("Box: " + text); }
		public static void Box(Rect position, Texture image, GUIStyle style = null) { Line("Box: (image)"); }

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode = ScaleMode.StretchToFill) {
			Line("Texture: " + image?.name + " " + (int)System.Math.Round(position.width) + "x" + (int)System.Math.Round(position.height));
		}

		public static bool Button(Rect position, string text, GUIStyle style = null) => Control("Button", text);
		public static bool Button(Rect position, GUIContent content, GUIStyle style = null) => Control("Button", content.text, content.image, content.tooltip);
		public static string TextField(Rect position, string text, int maxLength) => Field("TextField", text, text, maxLength);
		public static string PasswordField(Rect position, string password, char maskChar, int maxLength) => Field("PasswordField", password, new string(maskChar, password.Length), maxLength);
		public static bool Toggle(Rect position, bool value, string text) => Control("Toggle", value ? "on" : "off") ? !value : value;

		public static void BeginGroup(Rect position) {}
		public static void EndGroup() {}
	}

	// Layout has no effect: its controls are recorded as GUI's are.
	public static class GUILayout {
		public static void BeginArea(Rect screenRect) {}
		public static void EndArea() {}
		public static void BeginHorizontal(params GUILayoutOption[] options) {}
		public static void EndHorizontal() {}
		public static void FlexibleSpace() {}
		public static void Space(float pixels) {}
		public static GUILayoutOption Width(float width) => null;
		public static GUILayoutOption Height(float height) => null;
		public static void Box(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Box(default, text, style); }
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) => GUI.Button(default, text, style);
	}
}
