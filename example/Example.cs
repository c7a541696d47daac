// The start, in the place of the Unity player: builds the game's scenes, as the editor would have
// saved them, and runs the first in the console host on standard input.
//   dotnet run --project example -- [scene] [facebook] [wooglie]
using System;
using System.Linq;
using UnityEngine;

public static class Example {

	public static void Main(string[] args) {
		Register(args.Contains("facebook"), args.Contains("wooglie"));
		string scene = args.FirstOrDefault(Host.Scenes.ContainsKey) ?? "GameLoader";
		new Host(scene, Console.Out).Run(Console.In);
	}

	// With facebook or wooglie, AccountEnter holds the object that the page embedding the game adds.
	public static void Register(bool facebook, bool wooglie) {
		Host.DownloadedScene = "AccountEnter";
		Host.Scenes["GameLoader"] = () => {
			var loader = new GameObject("GameLoader").AddComponent<GameLoader>();
			loader.Background = Art("Background");
			loader.AFOLogo = Art("AFOLogo");
			loader.SoldierLogo = Art("SoldierLogo");
			loader.load_bg = Art("load_bg");
			loader.load_bar = Art("load_bar");
			loader.FacebookIcon = Art("FacebookIcon");
		};
		Host.Scenes["AccountEnter"] = () => {
			Menu();
			if (facebook) new GameObject("Facebook");
			if (wooglie) new GameObject("Wooglie");
		};
		Host.Scenes["MainMenu"] = Menu;
		Host.Scenes["CompleteScene"] = () => {
			var network = new GameObject("Network") { tag = "Network" }.AddComponent<RoomMultiplayerMenu>();
			network.team_1 = new RoomMultiplayerMenu.Team { teamName = "Blue" };
			network.team_2 = new RoomMultiplayerMenu.Team { teamName = "Red" };
			new GameObject("AllMyItems").AddComponent<MyWeapons>().AllMyWeapons = new[] { "Pistol", "Rifle" };
			var player = new GameObject("Player");
			player.AddComponent<CheatProtection>();
			player.AddComponent<ControlPointsManager>().progressBarFull = Art("progressBarFull");
			var weapons = player.AddComponent<WeaponManager>();
			weapons.Keys = new[] { KeyCode.Alpha1, KeyCode.Alpha2, KeyCode.Alpha3 };
			weapons.takeInAudio = new AudioClip { name = "takeInAudio" };
			foreach (string name in new[] { "Pistol", "Rifle", "Shotgun" }) {
				var weapon = new GameObject(name);
				weapon.transform.parent = player.transform;
				weapons.allWeapons.Add(weapon.AddComponent<WeaponScript>());
			}
			foreach (string name in new[] { "Base1", "Base2", "Base3", "CheatWall" })
				new GameObject(name) { tag = name == "CheatWall" ? "CheatWall" : "base" }.AddComponent<Collider>();
			new GameObject("Crate").AddComponent<RotateObjects>().NewAxis = new Vector3(0, 1, 0);
		};
	}

	static void Menu() {
		new GameObject("GameManager").AddComponent<GameManager>().LoadingIcon = Art("LoadingIcon");
		new GameObject("Fader").AddComponent<Fader>().fadeTexture = Art("fadeTexture");
		var account = new GameObject("AccountSystem").AddComponent<AccountSystem>();
		account.Background = Art("Background");
		account.AFOLogo = Art("AFOLogo");
		account.SoldierLogo = Art("SoldierLogo");
		account.FacebookIcon = Art("FacebookIcon");
	}

	// Blank placeholder art, named after its field.
	static Texture2D Art(string name) => new Texture2D(64, 64) { name = name };
}
