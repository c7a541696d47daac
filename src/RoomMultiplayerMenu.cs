using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The room's team choice: keeps the list of players in the room, gives each base its score
/// property, and lets the player join one of the two teams.
/// </summary>
public class RoomMultiplayerMenu : MonoBehaviour {

	[System.Serializable]
	public class Team {
		public string 	teamName;
	}

	public Team 				team_1;
	public Team 				team_2;
	public List<PhotonPlayer> 	allPlayers;

	void Awake () {

		PhotonNetwork.player.name 	= PlayerPrefs.GetString("USERNAME");

		// A base that has no score yet starts at 0, so ControlPointsManager can read it.
		foreach (GameObject cp in GameObject.FindGameObjectsWithTag("base")) {
			if (PhotonNetwork.room.customProperties[cp.name + "Score"] == null) {
				PhotonNetwork.room.SetCustomProperties(new ExitGames.Client.Photon.Hashtable(){{cp.name + "Score", 0}});
			}
		}
	}

	void Update () {
		allPlayers 		= new List<PhotonPlayer>(PhotonNetwork.playerList);
	}

	void OnGUI () {

		if (PhotonNetwork.player.customProperties["TeamName"] == null) {
			if (GUI.Button(new Rect(Screen.width/2 - 100, Screen.height/2 - 30, 200, 25), "Join " + team_1.teamName)) {
				JoinTeam(team_1);
			}
			if (GUI.Button(new Rect(Screen.width/2 - 100, Screen.height/2 + 5, 200, 25), "Join " + team_2.teamName)) {
				JoinTeam(team_2);
			}
		}
	}

	void JoinTeam (Team team) {
		PhotonNetwork.player.SetCustomProperties(new ExitGames.Client.Photon.Hashtable(){{"TeamName", team.teamName}, {"Points", 0}});
	}
}
