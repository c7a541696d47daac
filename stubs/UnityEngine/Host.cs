// The console host, in place of the Unity player: runs the scene that the example names and reads
// the player's commands, a line each. Each command runs one frame (`wait` more), then the screen of
// the last frame is printed. Frames come 50 a second, kept in pace with the clock.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;

namespace UnityEngine {

	public class Host {
		// The scenes' builders by name, and the first scene of the game that GameLoader downloads.
		public static Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		public static string DownloadedScene;

		readonly Stopwatch clock = Stopwatch.StartNew();
		TimeSpan next;

		public Host(string scene, TextWriter output) {
			CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
			Loop.output = output;
			Loop.frame = 0;
			Time.now = 0;
			Time.timeScale = 1;
			PhotonNetwork.Reset();
			Loop.Load(scene);
			Frames(1);
			Print();
		}

		public void Run(TextReader input) {
			for (string line; (line = input.ReadLine()) != null;)
				if (line.Trim() != "") Command(line);
		}

		public void Command(string line) {
			var words = line.Trim().Split(' ', 2);
			string rest = words.Length > 1 ? words[1].Trim() : "";
			int frames = 1;
			switch (words[0]) {
				case "click":
					if ((GUI.target = Control(rest, false)) < 0) return;
					break;
				case "type":
					var field = rest.Split(' ', 2);
					if ((GUI.target = Control(field[0], true)) < 0) return;
					GUI.typed = field.Length > 1 ? field[1] : "";
					break;
				case "key":
					if (!Enum.TryParse(rest, out KeyCode key)) { Say("unknown key: " + rest); return; }
					Input.key = key;
					break;
				case "scroll":
					if (!Number(rest, out Input.scroll)) return;
					break;
				case "drag":
					if (!Number(rest, out Input.mouseX)) return;
					Input.drag = true;
					break;
				case "wait":
					if (!Number(rest, out var seconds)) return;
					frames = Math.Max(1, (int)Math.Round(seconds * 50));
					break;
				case "timescale":
					if (!Number(rest, out Time.timeScale)) return;
					break;
				case "enter":
				case "exit":
					var collider = GameObject.Find(rest)?.GetComponent<Collider>();
					if (collider == null) { Say("no object with a trigger: " + rest); return; }
					// Every other object gets the message, unlike Unity, which sends trigger
					// messages only to the objects of the two colliders that meet.
					foreach (var obj in Loop.objects.ToArray())
						if (obj != collider.gameObject) obj.SendMessage(words[0] == "enter" ? "OnTriggerEnter" : "OnTriggerExit", collider, SendMessageOptions.DontRequireReceiver);
					break;
				case "send":
					var message = rest.Split(' ', 3);
					var receiver = GameObject.Find(message[0]);
					if (receiver == null || message.Length < 2) { Say("no object or method: " + rest); return; }
					// The argument stays a string; Loop.Call converts it to the method's parameter
					// type, where Unity's SendMessage would pass the value as it is.
					receiver.SendMessage(message[1], message.Length > 2 ? message[2] : null);
					break;
				case "join":
					PhotonNetwork.players.Add(new PhotonPlayer { name = rest });
					break;
				case "objects":
					break;
				default:
					Say("unknown command: " + line);
					return;
			}
			Frames(frames);
			Print();
			if (words[0] == "objects")
				foreach (var obj in Loop.objects) Say(obj.name + " " + (obj.activeSelf ? "active" : "inactive") + " " + obj.transform.eulerAngles);
		}

		// A control of the last screen, by number or by its text, image name or tooltip.
		int Control(string what, bool field) {
			int index = int.TryParse(what, out var number) ? number : GUI.controls.FindIndex(c => what != "" && c.Skip(1).Any(text => text?.Trim() == what));
			if (index >= 0 && index < GUI.controls.Count && (!field || GUI.controls[index][0].EndsWith("Field"))) return index;
			Say("no control: " + what);
			return -1;
		}

		bool Number(string text, out float value) {
			if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value)) return true;
			Say("not a number: " + text);
			return false;
		}

		void Frames(int count) {
			for (int i = 0; i < count; i++) {
				var now = clock.Elapsed;
				if (next > now) Thread.Sleep(next - now);
				else next = now;
				next += TimeSpan.FromMilliseconds(20);
				Loop.Frame();
				GUI.target = -1;
				GUI.typed = null;
				Input.key = null;
				Input.scroll = Input.mouseX = 0;
				Input.drag = false;
			}
		}

		void Print() {
			Say("== " + Application.loadedLevelName + " ==");
			foreach (var line in GUI.lines) Say(line);
		}

		static void Say(string text) { Loop.Log(text); }
	}
}
