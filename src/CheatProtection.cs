using UnityEngine;
using System.Collections;

/// <summary>
/// Kicks the player after a five-second on-screen countdown if the game speed is raised above
/// normal or a CheatWall trigger is touched.
/// </summary>
public class CheatProtection : MonoBehaviour {

	bool 	show_cheat_message		= false;
	bool 	reporting 				= false;
	bool 	activateanticheat		= false;//	To prevent wrong kicks for cheating

	public string 	ReportCheaterURL 	= "http://reports.example/game_database/ReportCheater.php";

	int 	countdown				= 5;	// Display kick countdown

	void Start(){

		StartCoroutine(activateanticheatsystem());

		}


	// Check every frame for the time scale value
	void Update () {
		if (Time.timeScale > 1) {
		    // KickPlayer sets show_cheat_message at once, so this guard stops Update from starting
		    // another countdown every frame while timeScale stays above 1.
		    if (!show_cheat_message){
			    StartCoroutine(KickPlayer());
			}
		}
	}

	void OnTriggerEnter(Collider other) {

		// A CheatWall touch is ignored until activateanticheatsystem has waited two seconds after
		// Start.
		if (other.tag == "CheatWall" && activateanticheat) {

			StartCoroutine(KickPlayer());

			}

	}

	void OnGUI() {

		if (show_cheat_message) {
			GUI.Label(new Rect(Screen.width/2 - 180, Screen.height/2 - 100, 360, 200), "Stop cheating! You will be banned if you continue cheating! Kicking you in " + countdown + "!");
		}
	}

	IEnumerator KickPlayer() {

		show_cheat_message = true;

		// Countdown in seconds

		countdown = 5;
		// WaitForSeconds uses scaled time, so with a raised timeScale each step passes faster in
		// real time.
		yield return new WaitForSeconds(1);
		countdown = 4;
		yield return new WaitForSeconds(1);
		countdown = 3;
		yield return new WaitForSeconds(1);
		countdown = 2;
		yield return new WaitForSeconds(1);
		countdown = 1;
		yield return new WaitForSeconds(1);

		countdown = 0;
		
		PhotonNetwork.Disconnect();

	}
	
	IEnumerator ReportCheater (float id, string username){
		
		WWWForm form = new WWWForm();
		
		form.AddField("id", id.ToString());
		form.AddField("username", username);
		
		WWW www = new WWW (ReportCheaterURL, form);
		
		yield return www ;
	
		if (www.error != null) {
			print(www.error);
			reporting = false;
			}
		}

	IEnumerator activateanticheatsystem(){

		yield return new WaitForSeconds(2);

		activateanticheat 	= true;

		}

	void IamCheating(){

		if (!reporting){
			
			// The report is sent once per component, as reporting stays true unless it fails, but
			// every call still restarts the kick.
			StartCoroutine( ReportCheater(PlayerPrefs.GetFloat("ID"), PhotonNetwork.player.name));
			}

		reporting = true;		

		StartCoroutine(KickPlayer());

		}

	}
