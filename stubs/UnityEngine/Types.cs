// Stand-in for Unity's values and services: vectors, colours, time, input, PlayerPrefs, the
// application and the web page around the player, assets, and WWW (real HTTP).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine {

	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}

	public struct Vector3 {
		public float x, y, z;
		public static Vector3 zero => new Vector3(0, 0, 0);
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0}, {1}, {2})", x, y, z);
	}

	public struct Rect {
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white => new Color(1, 1, 1, 1);
		public static Color red => new Color(1, 0, 0, 1);
		public static Color green => new Color(0, 1, 0, 1);
		/// <summary>
		/// Red and green print as names and other colours as "rgba" with up to two decimals, unlike
		/// Unity's "RGBA(...)" with three.
		/// </summary>
		public override string ToString() =>
			Equals(red) ? "red" : Equals(green) ? "green" : string.Format(CultureInfo.InvariantCulture, "rgba {0:0.##} {1:0.##} {2:0.##} {3:0.##}", r, g, b, a);
	}

	public static class Mathf {
		public const float Rad2Deg = (float)(180 / Math.PI);
		public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
		public static float Min(float a, float b) => Math.Min(a, b);
	}

	public static class Time {
		internal static double now;
		public static float timeScale = 1;
		public static float time => (float)now;
		/// <summary>
		/// A fixed 0.02 s frame scaled by timeScale, unlike Unity, which measures the real time
		/// since the last frame.
		/// </summary>
		public static float deltaTime => 0.02f * timeScale;
	}

	public enum KeyCode { None, Return, Escape, Space, Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9 }

	// Set by the console host for the frame of a `key`, `scroll` or `drag` command.
	public static class Input {
		internal static KeyCode? key;
		internal static float scroll, mouseX;
		internal static bool drag;

		public static bool GetKeyDown(KeyCode key) => Input.key == key;
		public static bool GetMouseButton(int button) => button == 0 && drag;
		/// <summary>
		/// An unknown axis gives 0 here, unlike Unity, which throws an ArgumentException for an
		/// axis that is not set up.
		/// </summary>
		public static float GetAxis(string axisName) => axisName == "Mouse ScrollWheel" ? scroll : axisName == "Mouse X" ? mouseX : 0;
	}

	// Kept in PlayerPrefs.txt in the working directory, a line a key (type, key and value, tab
	// separated), read at the first use and written at each change, so that they last as Unity's do.
	public static class PlayerPrefs {
		const string file = "PlayerPrefs.txt";
		static Dictionary<string, object> prefs;

		static Dictionary<string, object> Prefs() {
			if (prefs != null) return prefs;
			prefs = new Dictionary<string, object>();
			if (File.Exists(file))
				foreach (var line in File.ReadAllLines(file)) {
					var part = line.Split('\t', 3);
					if (part.Length < 3) continue;
					prefs[part[1]] = part[0] == "int" ? int.Parse(part[2], CultureInfo.InvariantCulture)
						: part[0] == "float" ? float.Parse(part[2], CultureInfo.InvariantCulture) : (object)part[2];
				}
			return prefs;
		}

		static void Save() {
			var lines = new List<string>();
			foreach (var pref in prefs)
				lines.Add((pref.Value is int ? "int" : pref.Value is float ? "float" : "string") + "\t" + pref.Key + "\t" + string.Format(CultureInfo.InvariantCulture, "{0}", pref.Value));
			File.WriteAllLines(file, lines);
		}

		static void Set(string key, object value) {
			Prefs()[key] = value;
			Save();
		}

		static T Get<T>(string key, T defaultValue) => Prefs().TryGetValue(key, out var value) && value is T found ? found : defaultValue;
		public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
		public static float GetFloat(string key, float defaultValue = 0) => Get(key, defaultValue);
		public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static bool HasKey(string key) => Prefs().ContainsKey(key);
		public static void DeleteKey(string key) { if (Prefs().Remove(key)) Save(); }
		public static void DeleteAll() {
			Prefs().Clear();
			Save();
		}
	}

	public enum QualityLevel { Fastest, Fast, Simple, Good, Beautiful, Fantastic }

	public static class QualitySettings {
		public static QualityLevel currentLevel;
	}

	// The player's page and browser are not here: their calls are logged.
	public static class Application {
		public static string loadedLevelName = "";
		public static void LoadLevel(string name) { Loop.pendingLevel = name; }
		public static void OpenURL(string url) { Loop.Log("OpenURL " + url); }
		public static void ExternalCall(string functionName, params object[] args) { Loop.Log("ExternalCall " + functionName + "(" + string.Join(",", args) + ")"); }
		public static void ExternalEval(string script) { Loop.Log("ExternalEval " + script); }
	}

	public class Texture : Object {
		public int width, height;
	}

	// A blank placeholder for art.
	public class Texture2D : Texture {
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class AudioClip : Object {}

	public class AnimationClip : Object {}

	public class AudioSource : Component {
		public AudioClip clip;
		/// <summary>
		/// Only logs the clip's name, unlike Unity, which plays the sound.
		/// </summary>
		public void Play() { Loop.Log("plays " + clip?.name); }
	}

	public class WWWForm {
		internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
	}

	// Real HTTP. The setting WWW_SERVER (e.g. http://127.0.0.1:8080) replaces scheme, host and port
	// of every address, so that the scripts' fixed addresses reach this machine.
	public class WWW : IDisposable {
		static readonly HttpClient client = new HttpClient();
		volatile bool done;
		long read, length;
		byte[] bytes = new byte[0];
		string body = "", failure;

		public WWW(string url, WWWForm form = null) {
			var uri = new Uri(url);
			var server = Environment.GetEnvironmentVariable("WWW_SERVER");
			if (!string.IsNullOrEmpty(server)) uri = new Uri(new Uri(server), uri.PathAndQuery);
			Task.Run(() => Fetch(uri, form));
		}

		async Task Fetch(Uri uri, WWWForm form) {
			try {
				var request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, uri);
				if (form != null) request.Content = new FormUrlEncodedContent(form.fields);
				using var response = await client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead);
				length = response.Content.Headers.ContentLength ?? 0;
				var stream = await response.Content.ReadAsStreamAsync();
				var buffer = new MemoryStream();
				var chunk = new byte[8192];
				int count;
				while ((count = await stream.ReadAsync(chunk)) > 0) {
					buffer.Write(chunk, 0, count);
					Interlocked.Add(ref read, count);
				}
				bytes = buffer.ToArray();
				body = Encoding.UTF8.GetString(bytes);
				if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e) { failure = e.Message; }
			done = true;
		}

		public bool isDone => done;
		public string text => body;
		public string error => failure;
		public float progress => done ? 1 : length > 0 ? (float)Interlocked.Read(ref read) / length : 0;
		public void Dispose() {}

		// Loads the downloaded game's first scene, which the example names to the host.
		public void LoadUnityWeb() {
			if (failure != null) {
				Loop.Log("error: " + failure);
				return;
			}
			Loop.Log("LoadUnityWeb " + bytes.Length + " bytes");
			Application.LoadLevel(Host.DownloadedScene);
		}
	}
}
