/*
 * Runs control-point capture in a Photon room: standing in a trigger tagged "base" moves that
 * base's shared room score toward +20 for the team_1 side or -20 for everyone else, and shows the
 * score as a bar. Entering the trigger stores the base name and starts a half-second repeating
 * IamInBase call, and leaving it cancels that call. IamInBase reads the "<base>Score" room
 * property, steps it by one, writes it back and gives the local player one "Points" per step. It
 * also sends capture or loss notices to the object tagged "Network". OnGUI redraws from the same
 * room property each frame.
 */
using UnityEngine;
using System.Collections;

public class ControlPointsManager : MonoBehaviour {

	public float		CPMyProgress;
	

	bool 		showCPprogress 	 	= false;
	/// <summary>
	/// Name of the base trigger last entered, used as the key prefix, so "Base1" reads and writes
	/// "Base1Score".
	/// </summary>
	string 		CPMyCurrentBase;
	
	[HideInInspector] public string gameMode;
	public Texture2D 	progressBarFull;
	public GUIStyle		BackgroundBoxDesignMittig;
	public GUIStyle		PointCapturedDesign;

	RoomMultiplayerMenu rmm;

	/// <summary>
	/// Set while fewer than two players are listed in rmm.allPlayers; the score is then left
	/// unchanged.
	/// </summary>
	bool				NoPlayersErrorMessage	= false;
	bool 				showPointCaptured 		= false;

	void Awake () {

		// The cast needs the room's "GameMode" property to be a string.
		gameMode 			= (string)PhotonNetwork.room.customProperties["GameMode"];

		// Awake needs an object tagged "Network" that has a RoomMultiplayerMenu, which supplies
		// the player list and team_1.
		rmm 				= GameObject.FindWithTag("Network").GetComponent<RoomMultiplayerMenu>();
	}
	
	void Update () {

	}

	void OnGUI(){
		
		if (showCPprogress) {
			
			GUI.Box (new Rect(Screen.width/2 - 75 , 100, 150, 9), string.Empty, BackgroundBoxDesignMittig);
			
			// The score's sign shows which side holds the point: blue when positive (team_1 side),
			// red when negative, white at zero.
			if ((int)PhotonNetwork.room.customProperties[CPMyCurrentBase + "Score"] > 0){
				GUI.color 		= new Color(0.0f, 0.5f, 1.0f, 1.0f);
			} else if ((int)PhotonNetwork.room.customProperties[CPMyCurrentBase + "Score"] < 0) {
				GUI.color 		= Color.red;
			} else {
				GUI.color 		= Color.white;
			}

			if ((int)PhotonNetwork.room.customProperties[CPMyCurrentBase + "Score"] < 0) {

				// Bar width is |score| / 20 of 150 px. For example, a score of -10 gives 0.5 * 150
				// = 75 px, and scoreFraction is negated because it is negative.
				float 			scoreFraction 		= (int)PhotonNetwork.room.customProperties[CPMyCurrentBase + "Score"] / 20f;
				
				GUI.DrawTexture(new Rect(Screen.width/2 - 75 , 102, -scoreFraction * 150, 5), progressBarFull);

			} else if ((int)PhotonNetwork.room.customProperties[CPMyCurrentBase + "Score"] > 0) {
				
				float 			scoreFraction 		= (int)PhotonNetwork.room.customProperties[CPMyCurrentBase + "Score"] / 20f;
				
				// Bar width is score / 20 of 150 px, so a full capture of 20 fills all 150 px.
				GUI.DrawTexture(new Rect(Screen.width/2 - 75 , 102, scoreFraction * 150, 5), progressBarFull);
			}
			
			GUI.color 		= Color.white;
	
			if (NoPlayersErrorMessage) {
				GUI.Label(new Rect(Screen.width/2 - 74 , 110, 150, 22), "Waiting for more players!");
			}
			if (showPointCaptured) {
				GUI.Label(new Rect(Screen.width/2 - 74 , 110, 150, 35), "Point captured!", PointCapturedDesign);
			}
		}
	}

	/// <summary>
	/// Leaving the base hides the bar and stops the repeating score steps.
	/// </summary>
	void OnTriggerExit(Collider other) {
		if (other.tag == "base") {
			showCPprogress	 			= false;
			CancelInvoke("IamInBase");
		}
	}

	void OnTriggerEnter(Collider other){
		if (other.tag == "base") {
			showCPprogress 				= true;
			CPMyCurrentBase 			= other.name;
			// First call after 0.5 s, then every 0.5 s, so taking a neutral point to 20 takes 20
			// calls, or 10 seconds.
			InvokeRepeating("IamInBase", 0.5f, 0.5f);

		}	
	}
	
	void IamInBase(){
		// Read fresh on each call so that steps made by other players in the same base are
		// included.
		int 							myScore 		= (int)PhotonNetwork.room.customProperties[CPMyCurrentBase + "Score"];

		if (rmm.allPlayers.Count >= 2) {
			
		NoPlayersErrorMessage = false;
		
				if ((string)PhotonNetwork.player.customProperties["TeamName"] == rmm.team_1.teamName){
					// The score stops at 20; once there, no further steps and no points are given.
					if (myScore < 20) {
						myScore ++;
						
						ExitGames.Client.Photon.Hashtable newScore 		= new ExitGames.Client.Photon.Hashtable(){{CPMyCurrentBase + "Score", myScore}};
						PhotonNetwork.room.SetCustomProperties(newScore);
						
						int playerPoints 							= (int)PhotonNetwork.player.customProperties["Points"];
						playerPoints ++;
						ExitGames.Client.Photon.Hashtable newPoints 	= new ExitGames.Client.Photon.Hashtable(){{"Points", playerPoints}};
						PhotonNetwork.player.SetCustomProperties(newPoints);
						
						// The score has just crossed from 0 to 1, so team_1 now holds the point.
						if (myScore == 1) {
							StartCoroutine(PointCaptured());
							object[] captureNotification 				= new object[2];
							// Any base name other than Base1 to Base3 is announced as Point D.
							if (CPMyCurrentBase == "Base1") {
								captureNotification[0]					= "Point A";
							}
							else if (CPMyCurrentBase == "Base2") {
								captureNotification[0]					= "Point B";
							}
							else if (CPMyCurrentBase == "Base3") {
								captureNotification[0]					= "Point C";
							}
							else {
								captureNotification[0]					= "Point D";
							}
							captureNotification[1] 						= "has captured";
							// DontRequireReceiver lets the message go out even if no component on
							// the target handles it.
							GameObject.FindWithTag("Network").SendMessage("AddCaptureNotification", captureNotification, SendMessageOptions.DontRequireReceiver);
						}
						// Reached only by stepping from -1 to 0, meaning the other side has lost
						// the point.
						if (myScore == 0) {
							object[] captureNotification 				= new object[2];
							if (CPMyCurrentBase == "Base1") {
								captureNotification[0]					= "Point A";
							}
							else if (CPMyCurrentBase == "Base2") {
								captureNotification[0]					= "Point B";
							}
							else if (CPMyCurrentBase == "Base3") {
								captureNotification[0]					= "Point C";
							}
							else {
								captureNotification[0]					= "Point D";
							}
							captureNotification[1] 						= "has lost";
							GameObject.FindWithTag("Network").SendMessage("AddCaptureNotification", captureNotification, SendMessageOptions.DontRequireReceiver);
						}
					}
					
				}
				
				else {
					// The other side pushes the score down to at most -20, and each step still
					// adds one to the player's Points.
					if (myScore > -20) {
						myScore --;
						
						ExitGames.Client.Photon.Hashtable newScore 		= new ExitGames.Client.Photon.Hashtable(){{CPMyCurrentBase + "Score", myScore}};
						PhotonNetwork.room.SetCustomProperties(newScore);
						
						int playerPoints 							= (int)PhotonNetwork.player.customProperties["Points"];
						playerPoints ++;
						ExitGames.Client.Photon.Hashtable newPoints 	= new ExitGames.Client.Photon.Hashtable(){{"Points", playerPoints}};
						PhotonNetwork.player.SetCustomProperties(newPoints);
						

						if (myScore == -1) {
							StartCoroutine(PointCaptured());
							object[] captureNotification 				= new object[2];
							if (CPMyCurrentBase == "Base1") {
								captureNotification[0]					= "Point A";
							}
							else if (CPMyCurrentBase == "Base2") {
								captureNotification[0]					= "Point B";
							}
							else if (CPMyCurrentBase == "Base3") {
								captureNotification[0]					= "Point C";
							}
							else {
								captureNotification[0]					= "Point D";
							}
							captureNotification[1] 						= "has captured";
							GameObject.FindWithTag("Network").SendMessage("AddCaptureNotification", captureNotification, SendMessageOptions.DontRequireReceiver);
						}
						
					}
					// Sits outside the step block but can only be true after a step from 1 to 0,
					// since a score held at -20 is never 0.
					if (myScore == 0) {
						object[] captureNotification 				= new object[2];
						if (CPMyCurrentBase == "Base1") {
							captureNotification[0]					= "Point A";
						}
						else if (CPMyCurrentBase == "Base2") {
							captureNotification[0]					= "Point B";
						}
						else if (CPMyCurrentBase == "Base3") {
							captureNotification[0]					= "Point C";
						}
						else {
							captureNotification[0]					= "Point D";
						}
						captureNotification[1] 						= "has lost";
						GameObject.FindWithTag("Network").SendMessage("AddCaptureNotification", captureNotification, SendMessageOptions.DontRequireReceiver);
					}
				}
			
		}
		
		else {

			NoPlayersErrorMessage = true;

		}
	}

	/// <summary>
	/// Shows the "Point captured!" label for two seconds.
	/// </summary>
	IEnumerator PointCaptured() {

		showPointCaptured = true;
		yield return new WaitForSeconds(2);
		showPointCaptured = false;

	}
	
}
