// Stand-in for the Photon network client: one room on this machine, joined from the start. Other
// players join by the console host's `join`.
using System.Collections.Generic;
using UnityEngine;

namespace ExitGames.Client.Photon {

	// A missing key gives null.
	public class Hashtable : Dictionary<object, object> {
		public new object this[object key] {
			get => TryGetValue(key, out var value) ? value : null;
			set => base[key] = value;
		}
	}
}

// What the room and each player share: properties that all in the room see.
public class PropertyOwner {
	public ExitGames.Client.Photon.Hashtable customProperties = new ExitGames.Client.Photon.Hashtable();

	public void SetCustomProperties(ExitGames.Client.Photon.Hashtable propertiesToSet) {
		foreach (var property in propertiesToSet) customProperties[property.Key] = property.Value;
	}
}

public class Room : PropertyOwner {}

public class PhotonPlayer : PropertyOwner {
	public string name = "";
}

public static class PhotonNetwork {
	public static Room room;
	public static PhotonPlayer player;
	internal static List<PhotonPlayer> players;

	public static PhotonPlayer[] playerList => players.ToArray();

	public static void Disconnect() { Loop.Log("PhotonNetwork: disconnected"); }

	internal static void Reset() {
		room = new Room();
		player = new PhotonPlayer();
		players = new List<PhotonPlayer> { player };
	}
}
