/*
 * Runs the account entry screen, where a player logs in, registers, asks for a password reset or,
 * when a "Facebook" object exists, links a Facebook session, and then picks a server region. Each
 * action starts a coroutine that posts form fields to a configured URL, waits for the reply and
 * splits the '|'-separated text into the public stat fields and status strings. OnGUI reads those
 * same fields every frame to choose which panel to draw, so the coroutines change the screen only
 * by setting flags such as LoggedIn, FB_connected, FB_registered, ForgotPass and LoginDisabled.
 * Region buttons store the chosen server in PlayerPrefs and fade to the main menu, and the user
 * ID, username and quality level are kept in PlayerPrefs as well.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class AccountSystem : MonoBehaviour {
	
	/// <summary>
	/// Endpoint fields are public, so the values set in the inspector override these initializers;
	/// each coroutine below reads exactly one of them.
	/// </summary>
	public string RegisterPhpURL = "https://accounts.example/register2.php";
	public string LoginPhpURL = "https://accounts.example/login2.php";
	public string LogoutPhpURL = "http://accounts.example/logout.php";
	public string CheckEmailURL = "http://accounts.example/CheckEmail.php";
	public string NewPassURL = "http://accounts.example/SendNewPassword.php";
	public string FBTestURL = "https://game.example/game_database/FacebookTest.php";
	public string FBRegisterURL = "https://game.example/game_database/FacebookRegister.php";
	
	
	/// <summary>
	/// Text bound to the GUI input fields. The login, register, Facebook and forgot-password panels
	/// all share PlayerUsername, so switching panels can carry typed text across unless a button
	/// clears it.
	/// </summary>
	public string PlayerUsername = "";
	public string PlayerPassword = "";
	public string PlayerEmail = "";
	public string PassResetEmail = "";
	public string formText = "";
	/// <summary>
	/// Holds the last server reply or status message and is drawn in red under the panel while
	/// logged out. Its exact wrong-password text is also compared in OnGUI to decide whether to
	/// show the extra reset link and lockout notice.
	/// </summary>
	public string data_player = "";
	public string data_player2 = "";
	/// <summary>
	/// Reply buffer for the password-reset and Facebook requests, kept apart from data_player so
	/// those replies never appear in the login status label.
	/// </summary>
	public string data_player_pass = "";
	public bool showdata_player = false;
	public bool LoggedIn = false;
	public string nix = "";
	
	/// <summary>
	/// Stats filled by Register, Login, FB_Register or FB_LoadData from fixed positions in the
	/// server reply; OnGUI only displays them.
	/// </summary>
	public float UserID;
	public string Username = "";
	public float Experience;
	public float Silver;
	public float Gold;
	public float Kills;
	public float Deaths;
	
	public GUIStyle BackgroundBoxDesign;
	public GUIStyle Design1;
	public GUIStyle Design2;
	public GUIStyle SmallFont;
	public GUIStyle ButtonTransparent;
	
	/// <summary>
	/// Picks which of the two non-Facebook panels is drawn. The register and login buttons always
	/// flip both, so exactly one stays true.
	/// </summary>
	public bool loginForm = true;
	public bool registerForm = false;
	//ErrorMessages
	public bool showminerror = false;
	
	/// <summary>
	/// Quality index 0..5, mapped in Register to the QualityLevel values from Fastest up to
	/// Fantastic.
	/// </summary>
	public int qualityint;
	
	/// <summary>
	/// Ban state from a login or Facebook reply. isBannedUntil is a whole count in the unit named
	/// by isBannedhrsmins, which Login sets to "day", "days", "hrs" or "mins".
	/// </summary>
	public bool isBanned = false;
	public int isBannedUntil;
	public string isBannedReason = "";
	public string isBannedhrsmins = "hrs";
	
	/// <summary>
	/// Mirrors the "Save login?" toggle. It is restored from the presence of the "saveLoginData"
	/// key and written back only after a successful login reply.
	/// </summary>
	public bool saveLoginData;
	
	//Region Select
	public Vector2 scrollPosition;
	/// <summary>
	/// At most one of these is true once a region button is pressed. The selected region is drawn
	/// as a green box instead of a button, so it cannot be clicked again.
	/// </summary>
	public bool SelectedUSA;
	public bool SelectedEUROPE;
	public bool SelectedASIA;
	
	public Texture2D SoldierLogo;
	
	//ErrorCode
	public int ErrorPoints;
	/// <summary>
	/// While true, every login and register submit is ignored. BanPlayerForSeconds sets it for a
	/// fixed time after repeated wrong passwords.
	/// </summary>
	public bool LoginDisabled;
	
	//Statistic
	public int UsersRegistered;
	public int UsersOnline;
	
	//Facebook Create
	public Texture2D FacebookIcon;
	public GUIStyle BackgroundBoxDesignFacebook;
	/// <summary>
	/// ForgotPass switches the whole group to the reset panel and hides the login, register and
	/// Facebook panels. PassRestoredMessage becoming non-empty moves it from the input view to the
	/// result view.
	/// </summary>
	public bool ForgotPass;
	public bool PassRestored;
	public string PassRestoredMessage = "";
	public Texture2D Background;
	public Texture2D AFOLogo;
	
	//Facebook
	public bool OnFacebook = false;
	/// <summary>
	/// Facebook profile data copied from fixed positions of the FB_LoadData reply. FB_ID and
	/// FB_Email are sent back unchanged when FB_Register claims a username.
	/// </summary>
	public string FB_Name = "";
	public string FB_ID = "";
	public string FB_Email = "";
	/// <summary>
	/// FB_connected chooses between the loading/error box and the Facebook panels. FB_registered
	/// then chooses between the username prompt and the stats and region view.
	/// </summary>
	public bool FB_connected;
	public string FB_loginURL = "";
	public bool FB_registered;
	public string FB_UsernameErrorMessage = "";
	public string FB_ConnectErrorMessage = "";
	
	/// <summary>
	/// The scene must contain a "GameManager" object before any coroutine here runs, because they
	/// call SendMessage on the result of GameObject.Find, and Find returns null when no such object
	/// exists.
	/// </summary>
	public virtual void Start() 
	{
		// The mere presence of an object named "Facebook" selects the Facebook flow. Only the
		// other branch logs out the previously stored ID and restores saved credentials.
		if (GameObject.Find("Facebook") != null)
		{
			OnFacebook = true;
			print("we are on facebook");
			StartCoroutine(FB_LoadData());
		}
		else
		{
			OnFacebook = false;
			print("we are not on facebook");
			StartCoroutine(LogoutFromPreviousAccount());
			GetSavedUsernames();
		}

		// The saved quality index is read here but not applied; Start forces Good, and the saved
		// level is only applied later, in Register.
		qualityint = PlayerPrefs.GetInt("qualityint", 0);
		Destroy(GameObject.Find("Multiplayer Manager"));
		QualitySettings.currentLevel = QualityLevel.Good;
	}
	
	/// <summary>
	/// Existence of the "saveLoginData" key, not its value, decides the toggle. Login stores only
	/// the username and deletes "SavedPassword", so after a saved login the password read here
	/// falls back to "".
	/// </summary>
	public virtual void GetSavedUsernames()
	{
		if(PlayerPrefs.HasKey("saveLoginData"))
		{
			saveLoginData = true;
			PlayerUsername = PlayerPrefs.GetString("SavedUsername", "");
			PlayerPassword = PlayerPrefs.GetString("SavedPassword", "");
		}
		else
		{
			saveLoginData = false;
		}
	}
	
	/// <summary>
	/// Immediate-mode GUI runs several times per frame, once per event. The text fields are
	/// therefore reassigned on every pass, and the Enter checks only fire on the KeyUp pass.
	/// </summary>
	public virtual void OnGUI(){
		// Everything except the Facebook link button at the bottom is drawn only in the scene
		// named "AccountEnter".
		if(Application.loadedLevelName == "AccountEnter")
		{
			GUI.DrawTexture (new Rect(0, 0, Screen.width, Screen.height), Background, ScaleMode.StretchToFill);
			//Picture
			GUI.Box(new Rect(Screen.width/2 - 200, 15, 400,60), AFOLogo, GUIStyle.none);
			GUI.Box(new Rect(Screen.width/2 - SoldierLogo.width/2, Screen.height - SoldierLogo.height, SoldierLogo.width,SoldierLogo.height), SoldierLogo, GUIStyle.none);
			
			if(OnFacebook == false)
				GUI.Label(new Rect(Screen.width/2-140, Screen.height/2-200, 300,100), "Welcome to this new 3D Multiplayer First Person Shooter. Please login to your ARMY FORCE ONLINE Account or register a new one.");
			
			if(GameObject.Find("Wooglie") != null)
			{
				if(GUI.Button(new Rect(1, 1, 125, 25), "Official Website", Design1))
		   			Application.OpenURL("http://game.example/embed_game.html");
				GUI.Label(new Rect(5,30, 125,80), "We recommend to play this game over the official website 'game.example'");
			}
		   
		   	// All panel coordinates below are relative to this 300x350 group. Its top-left sits
		   	// 150 left of and 125 above the screen centre, so the panels stay centred at any
		   	// resolution.
		   	GUI.BeginGroup(new Rect(Screen.width / 2 - 150, Screen.height / 2 - 125,300,350));
		   
		   // The three panel families (login/register, Facebook, reset) use mutually exclusive
		   // flag combinations, so at most one family draws per pass.
		   if(loginForm == true && ForgotPass == false && OnFacebook == false){
			   if(LoggedIn == false){
					GUI.Box(new Rect(0,0,300,250), "Account Login", BackgroundBoxDesign);
					GUI.Label(new Rect(20,50,100,25), "Username:");
					PlayerUsername = GUI.TextField(new Rect(100,50,160,22), PlayerUsername, 16);
					// The replies are split on '|', and the username comes back as one of their
					// fields, so a '|' in it would shift every later field; commas are stripped as
					// well.
					PlayerUsername = PlayerUsername.Replace(",", "");
					PlayerUsername = PlayerUsername.Replace("|", "");
					GUI.Label(new Rect(20, 90, 100, 25), "Password:");
					// "*"[0] turns the one-character string into the char used to mask the
					// password; 20 is the maximum length.
					PlayerPassword = GUI.PasswordField(new Rect(100,90,160,22), PlayerPassword, "*"[0], 20);
					// Enter submits with the same rules as the Login button: username at least 3
					// and password at least 2 characters, and no active lockout.
					if(Event.current.type == EventType.KeyUp && Event.current.keyCode == KeyCode.Return) if(PlayerUsername.Length >= 3 && PlayerPassword.Length >= 2) if(LoginDisabled == false) StartCoroutine(Login());
					
					GUI.Label(new Rect(20, 130, 100, 25), "Save login?");
					saveLoginData = GUI.Toggle(new Rect(100,130,20,20), saveLoginData, "");
					
					if(GUI.Button(new Rect(50, 170, 200, 25), "Login", Design1))
					   if(PlayerUsername.Length >= 3 && PlayerPassword.Length >= 2) if(LoginDisabled == false) StartCoroutine(Login());
					
					GUI.Label(new Rect(65, 210, 100, 20), "New User?");
					if(GUI.Button(new Rect(135, 210, 100, 20), "register", Design1))
					   {
							PlayerUsername = "";
							PlayerPassword = "";
							loginForm = false;
							registerForm = true;
					   }
					
					// A 10-pixel-high transparent button that acts as a text link into the reset
					// panel.
					if(GUI.Button(new Rect(0, 240, 110, 10), " Forgot your password?", ButtonTransparent))
							{
								ForgotPass = true;
							}

			   }
			   else
			   {
					// Logged-in view. It shows the stats parsed by Login and offers region
					// selection, which is the only way forward from this screen.
					GUI.Box(new Rect(0,0,300,250), "", BackgroundBoxDesign);
					GUI.Label(new Rect(20,35, 200, 25), "User ID: " + UserID);
					GUI.Label(new Rect(20,65, 200, 25), "Username: " + Username);
					GUI.Label(new Rect(20,95, 200, 25), "Experience: " + Experience);
					GUI.Label(new Rect(20,125, 200, 25), "Kills: " + Kills);
					GUI.Label(new Rect(20,155, 200, 25), "Deaths: " + Deaths);
				
					GUI.Label(new Rect(50,200,200,50), "Now choose your nearest region:");
				
					GUILayout.BeginArea(new Rect(0, 225, 300, 22));
						GUILayout.BeginHorizontal();
						GUILayout.FlexibleSpace();
						
						// Green colour marks the current choice. GUI.color is reset to white in
						// each other branch and after the row, so the tint does not leak onto
						// later controls.
						if(SelectedUSA == true)
						{
							GUI.color = Color.green;
							GUILayout.Box("USA", Design2, GUILayout.Width(75), GUILayout.Height(22));
						}
						else
						{
							GUI.color = Color.white;
							
							if (GUILayout.Button("USA", Design1, GUILayout.Width(75), GUILayout.Height(22)))
							{
								// Both the host and a display name are persisted before the fade.
								// loadmainmenu waits 2 seconds, so the choice is saved even though
								// the scene change comes later.
								PlayerPrefs.SetString("Server_Region", "app-us.exitgamescloud.com");
								PlayerPrefs.SetString("Server_Name", "USA");
								SelectedEUROPE = false;
								SelectedASIA = false;
								SelectedUSA = true;
								StartCoroutine(loadmainmenu());
							}
						}
						GUILayout.Space(10);
						if(SelectedEUROPE == true)
						{
							GUI.color = Color.green;
							GUILayout.Box("EUROPE", Design2, GUILayout.Width(75), GUILayout.Height(22));
						}
						else
						{
							GUI.color = Color.white;
							if (GUILayout.Button("EUROPE", Design1, GUILayout.Width(75), GUILayout.Height(22)))
							{
								PlayerPrefs.SetString("Server_Region", "app-eu.exitgamescloud.com");
								PlayerPrefs.SetString("Server_Name", "EUROPE");
								SelectedUSA = false;
								SelectedASIA = false;
								SelectedEUROPE = true;
								StartCoroutine(loadmainmenu());
							}
						}
						GUILayout.Space(10);
						if(SelectedASIA == true)
						{
							GUI.color = Color.green;
							GUILayout.Box("ASIA", Design2, GUILayout.Width(75), GUILayout.Height(22));
						}
						else
						{
							GUI.color = Color.white;
							if (GUILayout.Button("ASIA", Design1, GUILayout.Width(75), GUILayout.Height(22)))
							{
								PlayerPrefs.SetString("Server_Region", "app-asia.exitgamescloud.com");
								PlayerPrefs.SetString("Server_Name", "ASIA");
								SelectedEUROPE = false;
								SelectedUSA = false;
								SelectedASIA = true;
								StartCoroutine(loadmainmenu());
							}
						}
						GUI.color = Color.white;
						
						GUILayout.FlexibleSpace();
						GUILayout.EndHorizontal();
					GUILayout.EndArea();
			   }
		   }
			   // Registration enforces stricter minimums than login (4 and 3 characters instead of
			   // 3 and 2), and its username field is capped at 12 characters instead of 16.
			   if(registerForm == true && ForgotPass == false && OnFacebook == false){
			   if(LoggedIn == false){
					GUI.Box(new Rect(0,0,300,250), "Account Register", BackgroundBoxDesign);
					GUI.Label(new Rect(91,25,250,15), "* fields must be filled out", SmallFont);
					GUI.Label(new Rect(20,50,100,25), "Username:");
					// When showminerror is set, GUI.color is red for the hint and the field below
					// it, and it is reset to white only after the asterisk label.
					if(showminerror == true){
						GUI.color = Color.red;
						GUI.Label(new Rect(100,75,50,15), "(min. 4 characters)", SmallFont);
					}
					PlayerUsername = GUI.TextField(new Rect(100,50,160,22), PlayerUsername, 12);
					PlayerUsername = PlayerUsername.Replace(",", "");
					PlayerUsername = PlayerUsername.Replace("|", "");
					GUI.Label(new Rect(265,45,20,20), "*");
					GUI.color = Color.white;
					GUI.Label(new Rect(20,90,100,25), "Password:");
					if(showminerror == true)
					{
						GUI.color = Color.red;
						GUI.Label(new Rect(100,115,50,15), "(min. 3 characters)", SmallFont);
					}
					PlayerPassword = GUI.PasswordField(new Rect(100,90,160,22), PlayerPassword, "*"[0], 20);
					GUI.Label(new Rect(265,85,20,20), "*");
					GUI.color = Color.white;
					GUI.Label(new Rect(20,130,100,25), "Email:");
					PlayerEmail = GUI.TextField(new Rect(100,130,160,22), PlayerEmail, 30);
					// Clears the red hints as soon as both inputs meet the minimums, without
					// waiting for another click.
					if(PlayerUsername.Length >= 4 && PlayerPassword.Length >= 3)
						showminerror = false;
				   
					if(GUI.Button(new Rect(50, 170, 200, 25), "Register", Design1))
						if(PlayerUsername.Length >= 4 && PlayerPassword.Length >= 3)
						{
							// A non-empty email is first checked by the server through
							// CheckEmailAndRegister; an empty one registers directly with an empty
							// email field.
							if(PlayerEmail.Length >= 1)
							{
								if(LoginDisabled == false)
									StartCoroutine(CheckEmailAndRegister());
							}
							else
							{
								if(LoginDisabled == false)
									StartCoroutine(Register());
							}
							
							showminerror = false;
						}
						else
						{
							showminerror = true;
						}
					GUI.Label(new Rect(65, 210, 100, 25), "Registered?");
					if(GUI.Button(new Rect(135, 210, 100, 20), "login", Design1))
					   {
							registerForm = false;
							loginForm = true;
					   }
			   }
			   else
			   {
					// Reached when Register sets LoggedIn from the reply's eighth field. The
					// region row below repeats the one in the login view.
					GUI.Box(new Rect(0,0,300,250), "Registered successfully!", BackgroundBoxDesign);
					GUI.Label(new Rect(20,50, 200, 25), "User ID: " + UserID);
					GUI.Label(new Rect(20,80, 200, 25), "Username: " + Username);
					GUI.Label(new Rect(20,110, 200, 25), "Experience: " + Experience);
					GUI.Label(new Rect(20,140, 200, 25), "Kills: " + Kills);
					GUI.Label(new Rect(20,170, 200, 25), "Deaths: " + Deaths);
					
					GUI.Label(new Rect(50,200,200,50), "Now choose your nearest region:");
				
					GUILayout.BeginArea(new Rect(0, 225, 300, 22));
						GUILayout.BeginHorizontal();
						GUILayout.FlexibleSpace();
						
						if(SelectedUSA == true)
						{
							GUI.color = Color.green;
							GUILayout.Box("USA", Design2, GUILayout.Width(75), GUILayout.Height(22));
						}
						else
						{
							GUI.color = Color.white;
							
							if (GUILayout.Button("USA", Design1, GUILayout.Width(75), GUILayout.Height(22)))
							{
								PlayerPrefs.SetString("Server_Region", "app-us.exitgamescloud.com");
								PlayerPrefs.SetString("Server_Name", "USA");
								SelectedEUROPE = false;
								SelectedASIA = false;
								SelectedUSA = true;
								StartCoroutine(loadmainmenu());
							}
						}
						GUILayout.Space(10);
						if(SelectedEUROPE == true)
						{
							GUI.color = Color.green;
							GUILayout.Box("EUROPE", Design2, GUILayout.Width(75), GUILayout.Height(22));
						}
						else
						{
							GUI.color = Color.white;
							if (GUILayout.Button("EUROPE", Design1, GUILayout.Width(75), GUILayout.Height(22)))
							{
								PlayerPrefs.SetString("Server_Region", "app-eu.exitgamescloud.com");
								PlayerPrefs.SetString("Server_Name", "EUROPE");
								SelectedUSA = false;
								SelectedASIA = false;
								SelectedEUROPE = true;
								StartCoroutine(loadmainmenu());
							}
						}
						GUILayout.Space(10);
						if(SelectedASIA == true)
						{
							GUI.color = Color.green;
							GUILayout.Box("ASIA", Design2, GUILayout.Width(75), GUILayout.Height(22));
						}
						else
						{
							GUI.color = Color.white;
							if (GUILayout.Button("ASIA", Design1, GUILayout.Width(75), GUILayout.Height(22)))
							{
								PlayerPrefs.SetString("Server_Region", "app-asia.exitgamescloud.com");
								PlayerPrefs.SetString("Server_Name", "ASIA");
								SelectedEUROPE = false;
								SelectedUSA = false;
								SelectedASIA = true;
								StartCoroutine(loadmainmenu());
							}
						}
						GUI.color = Color.white;
						
						GUILayout.FlexibleSpace();
						GUILayout.EndHorizontal();
					GUILayout.EndArea();
			   }
		   }
		   //FACEBOOK
		   if(OnFacebook == true && ForgotPass == false && FB_connected == false)
		   {
			   // A message longer than 3 characters counts as an error, so the empty initial value
			   // shows "Loading..." until FB_LoadData finishes.
			   if(FB_ConnectErrorMessage.Length > 3)
			   {
				GUI.color = Color.red;
				GUI.Box(new Rect(0,0,300,250), "Error!", BackgroundBoxDesign);
				GUI.Label(new Rect(20,100, 260, 100), "" + FB_ConnectErrorMessage);
				GUI.color = Color.white;
			   }
			   else
				GUI.Box(new Rect(0,0,300,250), "Loading...", BackgroundBoxDesign);
		   }
		   
		   // Shown only after FB_LoadData parsed a true connected flag. FB_registered then picks
		   // the username prompt or the account view.
		   if(OnFacebook == true && ForgotPass == false && FB_connected == true)
			   {
			   if(FB_registered == false)
				{
					//FirstConnection
					GUI.Box(new Rect(0,0,300,250), "Hello " + FB_Name + "!", BackgroundBoxDesign);
					GUI.Label(new Rect(20,130, 100, 25), "Username:");
					
					// backgroundColor tints only the username field red while an error text is
					// set, and it is restored to white right after the field.
					if(FB_UsernameErrorMessage.Length > 3)
						GUI.backgroundColor = Color.red;
					else
						GUI.backgroundColor = Color.white;
					
					PlayerUsername = GUI.TextField(new Rect(100,130,160,22), PlayerUsername, 16);
					PlayerUsername = PlayerUsername.Replace(",", "");
					PlayerUsername = PlayerUsername.Replace("|", "");
					
					GUI.backgroundColor = Color.white;
					
					// Enter submits the Facebook username with the same 3-character minimum that
					// enables the button below.
					if(Event.current.type == EventType.KeyUp && Event.current.keyCode == KeyCode.Return) if(PlayerUsername.Length >= 3) StartCoroutine(FB_Register());
					
					GUI.Label(new Rect(20, 50, 270, 100), "Please enter a Username");
					if(FB_UsernameErrorMessage.Length > 3)
					{
					GUI.color = Color.red;
					GUI.Label(new Rect(25,160, 400, 15), "" + FB_UsernameErrorMessage, SmallFont);
					GUI.color = Color.white;
					}
				   
					// Setting GUI.enabled greys out the button until the username has 3
					// characters. It must be set back to true afterwards, or every control drawn
					// later in the pass would stay disabled.
					if(PlayerUsername.Length >= 3)
						GUI.enabled = true;
					else
						GUI.enabled = false;
					
					if(GUI.Button(new Rect(50, 200, 200, 25), "Save & Continue", Design1))
						StartCoroutine(FB_Register());
				   
					GUI.enabled = true;
				}
				// Checked in the same pass as the branch above, so a successful FB_Register
				// switches to this view on the next GUI pass.
				if(FB_registered == true)
				{
					//AccountAlreadyRegistered
					GUI.Box(new Rect(0,0,300,250), "Hello " + Username + "!", BackgroundBoxDesign);
				   
					GUI.Label(new Rect(20,50, 200, 25), "User ID: " + UserID);
					GUI.Label(new Rect(20,80, 200, 25), "Username: " + Username);
					GUI.Label(new Rect(20,110, 200, 25), "Experience: " + Experience);
					GUI.Label(new Rect(20,140, 200, 25), "Kills: " + Kills);
					GUI.Label(new Rect(20,170, 200, 25), "Deaths: " + Deaths);
					
					GUI.Label(new Rect(47,200,220,50), "Please choose your nearest region:");
					
					GUILayout.BeginArea(new Rect(0, 225, 300, 22));
						GUILayout.BeginHorizontal();
						GUILayout.FlexibleSpace();
						
						if(SelectedUSA == true)
						{
							GUI.color = Color.green;
							GUILayout.Box("USA", Design2, GUILayout.Width(75), GUILayout.Height(22));
						}
						else
						{
							GUI.color = Color.white;
							
							if (GUILayout.Button("USA", Design1, GUILayout.Width(75), GUILayout.Height(22)))
							{
								PlayerPrefs.SetString("Server_Region", "app-us.exitgamescloud.com");
								PlayerPrefs.SetString("Server_Name", "USA");
								SelectedEUROPE = false;
								SelectedASIA = false;
								SelectedUSA = true;
								StartCoroutine(loadmainmenu());
							}
						}
						GUILayout.Space(10);
						if(SelectedEUROPE == true)
						{
							GUI.color = Color.green;
							GUILayout.Box("EUROPE", Design2, GUILayout.Width(75), GUILayout.Height(22));
						}
						else
						{
							GUI.color = Color.white;
							if (GUILayout.Button("EUROPE", Design1, GUILayout.Width(75), GUILayout.Height(22)))
							{
								PlayerPrefs.SetString("Server_Region", "app-eu.exitgamescloud.com");
								PlayerPrefs.SetString("Server_Name", "EUROPE");
								SelectedUSA = false;
								SelectedASIA = false;
								SelectedEUROPE = true;
								StartCoroutine(loadmainmenu());
							}
						}
						GUILayout.Space(10);
						if(SelectedASIA == true)
						{
							GUI.color = Color.green;
							GUILayout.Box("ASIA", Design2, GUILayout.Width(75), GUILayout.Height(22));
						}
						else
						{
							GUI.color = Color.white;
							if (GUILayout.Button("ASIA", Design1, GUILayout.Width(75), GUILayout.Height(22)))
							{
								PlayerPrefs.SetString("Server_Region", "app-asia.exitgamescloud.com");
								PlayerPrefs.SetString("Server_Name", "ASIA");
								SelectedEUROPE = false;
								SelectedUSA = false;
								SelectedASIA = true;
								StartCoroutine(loadmainmenu());
							}
						}
						GUI.color = Color.white;
						
						GUILayout.FlexibleSpace();
						GUILayout.EndHorizontal();
					GUILayout.EndArea();
				}
			   }
			   //FORGOT PASSWORD
			   if(ForgotPass == true)
			   if(PassRestored == false && PassRestoredMessage.Length < 1){
				// Input view of the reset flow. It shows while no reply message exists, and Back
				// clears the flags so the login panel shows again.
				GUI.Box(new Rect(0,0,300,250), "Forgot your password?", BackgroundBoxDesign);
				GUI.Label(new Rect(20,130, 100, 25), "Username:");
				PlayerUsername = GUI.TextField(new Rect(100,130,160,22), PlayerUsername, 16);
				PlayerUsername = PlayerUsername.Replace(",", "");
				PlayerUsername = PlayerUsername.Replace("|", "");
				if(Event.current.type == EventType.KeyUp && Event.current.keyCode == KeyCode.Return) if(PlayerUsername.Length >= 3) StartCoroutine(GetPassword());
				GUI.Label(new Rect(20, 50, 270, 100), "Please enter your Username. More instructions to change your password will be sent to your email!");
				if(GUI.Button(new Rect(50, 170, 200, 25), "Send", Design1))
					if(PlayerUsername.Length >= 3)
						StartCoroutine(GetPassword());
				if(GUI.Button(new Rect(100, 210, 100, 20), "Back", Design1)){
							PassRestoredMessage = "";
							PassRestored = false;
							ForgotPass = false;
				}
			   }
			   else if(PassRestored == false && PassRestoredMessage.Length >= 1)
			   {
				GUI.Box(new Rect(0,0,300,250), "Forgot your password?", BackgroundBoxDesign);
				// Only the exact reply text "Mail sent" counts as success; any other message,
				// including the connection error set by GetPassword, shows the red failure text.
				if(PassRestoredMessage == "Mail sent")
				{
					GUI.color = Color.green;
					GUI.Label(new Rect(20, 70, 260, 100), "Instructions to reset your password have been sent to " + PassResetEmail + "!  \n \nDon't forget to check your spam folder if you can not find it in your inbox.");
				} 
				else {
					GUI.color = Color.red;
					GUI.Label(new Rect(20, 50, 260, 140), "An error occured when trying to send a message to your email address! Maybe you did not register your account with a valid email address or our servers are down at the moment. Make sure that you have typed in your correct Username and try again, or contact the developer team at support@accounts.example");
				}
				GUI.color = Color.white;
				if(GUI.Button(new Rect(100, 210, 100, 20), "Back", Design1)){
							PassRestoredMessage = "";
							PassResetEmail = "";
							PassRestored = false;
							ForgotPass = false;
				}
			   }
			   // Status line under the panel, outside the 250-pixel box, drawn for every
			   // logged-out panel. The ban text is rebuilt each pass from the fields Login parsed.
			   if(LoggedIn == false){
				   if(isBanned == true){
						data_player = "This Account is banned! Reason: " + isBannedReason + ". Time left: " + isBannedUntil + " " + isBannedhrsmins;
						GUI.color = Color.red;
						GUI.Label(new Rect(15,260,270,50), "" + data_player);
				   }
				   else if (data_player == "Error: Username and Password don't match! Please try again"){
						// This branch runs only when data_player equals the mismatch text exactly,
						// the same string Login compares to count ErrorPoints.
						GUI.color = Color.red;
						GUI.Label(new Rect(15,260,270,50), "" + data_player);
					 	GUI.color = Color.white;
					 	if(GUI.Button(new Rect(150, 280, 110, 10), " Forgot your password?", ButtonTransparent))
						{
							data_player = "";
							ForgotPass = true;
						}
						if(LoginDisabled == true){
						// Matches the wait passed to BanPlayerForSeconds, for example 6 failures
						// give 6 * 5 = 30 seconds.
						int banSeconds = ErrorPoints * 5;
						GUI.Label(new Rect(15,290,270,50), "You have been banned for " + banSeconds + " seconds due to " + ErrorPoints + " false logins!");
						}
				   }
				
				else	{
						// All other messages, including an empty data_player, are drawn here; an
						// empty one draws nothing visible.
						GUI.color = Color.red;
						GUI.Label(new Rect(15,260,270,50), "" + data_player);
						}
						
				}
				// Drawn in every panel family once LoggedIn is set, including the Facebook account
				// view.
				if(LoggedIn == true){
						GUI.color = Color.green;
						GUI.Label(new Rect(15,260,270,50), "Success! You are logged in.");
		 		}
			GUI.color = Color.white;
			GUI.EndGroup();
		   }
		
		// The GUIContent tooltip is what the label below prints via GUI.tooltip while the pointer
		// is over this button. ExternalEval runs the script in the hosting web page.
		if (GUI.Button(new Rect(Screen.width - 40, Screen.height - 40, 40, 40),new GUIContent(FacebookIcon, "www.facebook.com/examplegame"), BackgroundBoxDesignFacebook))
	   		Application.ExternalEval("window.open('http://www.facebook.com/examplegame','Army Force Online Facebook')");
	   GUI.Label(new Rect(Screen.width - 215, Screen.height - 65, 215, 20), GUI.tooltip);
	   
		
	}	
	
	/// <summary>
	/// Posts username, password and email and expects either text starting with "Error" or a
	/// '|'-separated record: id, username, experience, kills, deaths, silver, gold and a logged-in
	/// bool.
	/// </summary>
	public virtual IEnumerator Register() {		
		WWWForm form = new WWWForm();
		form.AddField("username", PlayerUsername);
		form.AddField("password", PlayerPassword);
		form.AddField("email", PlayerEmail);
		// The WWW request starts as soon as it is constructed; yielding it suspends the coroutine
		// until the reply or an error arrives.
		WWW w = new WWW(RegisterPhpURL, form);
		GameObject.Find("GameManager").SendMessage("ShowLoadingWindow", "New Account");
		yield return w;
		GameObject.Find("GameManager").SendMessage("QuitLoadingWindow");
		// On a connection failure nothing is parsed, and LoggedIn keeps its previous value.
		if (w.error != null) {
			print(w.error);
			w.Dispose();
			data_player = "Error: Could not connect to server. Please try again later!";
			
		}
		else {
			print("Test ok");
			data_player = w.text;
			w.Dispose();
			
			// Replies beginning with "Error" are left in data_player, so OnGUI shows the server's
			// own message.
			if(!data_player.StartsWith("Error")){
			// For example "12|bob|0|0|0|100|5|True" gives UserID 12, Username "bob", Silver 100,
			// Gold 5 and LoggedIn true.
			var pos = data_player.Split("|"[0]);
			
			UserID = float.Parse(pos[0]);
			Username = pos[1];
			Experience = float.Parse(pos[2]);
			Kills = float.Parse(pos[3]);
			Deaths = float.Parse(pos[4]);
			Silver = float.Parse(pos[5]);
			Gold = float.Parse(pos[6]);
			LoggedIn = bool.Parse(pos[7]);
			PlayerPrefs.SetFloat("ID", float.Parse(pos[0]));
			PlayerPrefs.SetString("USERNAME", pos[1]);
			}
			}
		
		if(LoggedIn == true)
		PlayerPrefs.SetFloat("ID", UserID);
		
		//ResetInputs
		PlayerUsername = "";
		// Inputs are cleared whether registration succeeded or not, so a failed attempt needs all
		// fields typed again.
		PlayerPassword = "";
		PlayerEmail = "";
		// GetInt returns 0 both for a stored 0 and for a missing key. Level 0 (Fastest) is
		// therefore applied only when the key exists, and the missing case is handled further
		// down.
		qualityint = PlayerPrefs.GetInt("qualityint", 0);
		if(qualityint == 0 && PlayerPrefs.HasKey("qualityint")){
			QualitySettings.currentLevel = QualityLevel.Fastest;
		}
		if(qualityint == 1){
			QualitySettings.currentLevel = QualityLevel.Fast;
		}
		if(qualityint == 2){
			QualitySettings.currentLevel = QualityLevel.Simple;
		}
		if(qualityint == 3){
			QualitySettings.currentLevel = QualityLevel.Good;
		}
		if(qualityint == 4){
			QualitySettings.currentLevel= QualityLevel.Beautiful;
		}
		if(qualityint == 5){
			QualitySettings.currentLevel = QualityLevel.Fantastic;
		}
		// First run with no stored quality: use Good and store 3, which maps back to Good next
		// time.
		if(!PlayerPrefs.HasKey("qualityint")){
			QualitySettings.currentLevel = QualityLevel.Good;
			PlayerPrefs.SetInt("qualityint", 3);
		}
		// Only seeds a default volume of 50 when none is stored; an existing value is left alone.
		if(PlayerPrefs.HasKey("Game_Volume")){
		}
		else{
			PlayerPrefs.SetInt("Game_Volume", 50);
		}
		
	}
	
	/// <summary>
	/// Calls Register only when the server replies exactly "EmailValid"; any other reply text is
	/// replaced by "Invalid Email!" in the status line.
	/// </summary>
	public virtual IEnumerator CheckEmailAndRegister() {		
		
		WWWForm form = new WWWForm();
		form.AddField("email", PlayerEmail);
		WWW o = new WWW(CheckEmailURL, form);
		GameObject.Find("GameManager").SendMessage("ShowLoadingWindow", "Checking Email");
		yield return o;
		GameObject.Find("GameManager").SendMessage("QuitLoadingWindow");
		if (o.error != null) {
			print(o.error);
			data_player = "Error: Could not connect to server. Please try again later!";
			
		}
		else {
			if(o.text == "EmailValid")
			StartCoroutine(Register());
			else
			data_player = "Invalid Email!";
		}
	}
	
	//ErrorPoints
	
	public virtual IEnumerator BanPlayerForSeconds(int totalseconds){
		// Blocks all submits for the given time. Each call runs as its own coroutine, so
		// overlapping calls each clear the flag when their own wait ends.
		LoginDisabled = true;
		yield return new WaitForSeconds(totalseconds);
		LoginDisabled = false;
	}
	
	/// <summary>
	/// Reply layout: the Register fields, then a ban flag at index 8, remaining ban seconds at
	/// index 9 and a reason at index 10. The exact mismatch text is instead counted as a failed
	/// attempt.
	/// </summary>
	public virtual IEnumerator Login() {
		WWWForm form = new WWWForm();
		form.AddField("username", PlayerUsername);
		form.AddField("password", PlayerPassword);
		WWW x = new WWW(LoginPhpURL, form);
		GameObject.Find("GameManager").SendMessage("ShowLoadingWindow", "Account Data");
		yield return x;
		GameObject.Find("GameManager").SendMessage("QuitLoadingWindow");
		if (x.error != null) {
			print(x.error);
			x.Dispose();
			data_player = "Error: Could not connect to server. Please try again later!";
		}
		else {
			print("Logged in!");
			data_player = x.text;
			x.Dispose();
			
		//ErrorCode
		if(data_player == "Error: Username and Password don't match! Please try again"){
		// ErrorPoints only ever grows in this class. The sixth mismatch locks login for 30
		// seconds, the seventh for 35, and so on.
		ErrorPoints++;
		if(ErrorPoints > 5){
		StartCoroutine(BanPlayerForSeconds(ErrorPoints * 5));
		}
		}
		else {
		
			
			// Any reply other than the mismatch text is parsed as a record, including server error
			// strings.
			var pos = data_player.Split("|"[0]);

			UserID = float.Parse(pos[0]);
			Username = pos[1];
			Experience = float.Parse(pos[2]);
			Kills = float.Parse(pos[3]);
			Deaths = float.Parse(pos[4]);
			Silver = float.Parse(pos[5]);
			Gold = float.Parse(pos[6]);
			PlayerPrefs.SetFloat("ID", float.Parse(pos[0]));
			PlayerPrefs.SetString("USERNAME", pos[1]);
			
			if(saveLoginData)
			{
				PlayerPrefs.SetString("saveLoginData", "save");
				PlayerPrefs.SetString("SavedUsername", PlayerUsername);
				// Only the username is kept for the next visit; the saved password key is always
				// deleted on a successful reply.
				PlayerPrefs.DeleteKey("SavedPassword");
			}
			else
			{
				PlayerPrefs.DeleteKey("saveLoginData");
				PlayerPrefs.DeleteKey("SavedUsername");
				PlayerPrefs.DeleteKey("SavedPassword");
			}
			
			// Ban flag 1 suppresses LoggedIn, so a banned player stays on the login panel with the
			// ban text.
			if(float.Parse(pos[8]) == 1){
				isBanned = true;
				// Durations are whole seconds. For example 90000 gives 90000 / 86400 = 1 "day",
				// and 200000 gives 2 "days".
				if(int.Parse(pos[9]) >= 86400 && int.Parse(pos[9]) < 172800){
				isBannedUntil = int.Parse(pos[9]) / 86400;
				isBannedhrsmins = "day";
				}
				else if(int.Parse(pos[9]) >= 172800){
				isBannedUntil = int.Parse(pos[9]) / 86400;
				isBannedhrsmins = "days";
				}
				else {
				// Under a day the hours are shown, e.g. 5400 / 3600 % 24 = 1 "hrs". Below one hour
				// this is 0, so minutes are used instead: 1800 / 60 % 60 = 30 "mins".
				isBannedUntil = int.Parse(pos[9]) / 3600 % 24;
				isBannedhrsmins = "hrs";
				if(isBannedUntil == 0){
					isBannedUntil = int.Parse(pos[9]) / 60 % 60;
					isBannedhrsmins = "mins";
				}
				}
				isBannedReason = pos[10];
			}
			else{
				isBanned = false;
			// LoggedIn comes from the reply's eighth field and is read only when the account is
			// not banned.
			LoggedIn = bool.Parse(pos[7]);
			}
		}
		}
		// Writes the stored ID again after parsing, here using the UserID field rather than the
		// raw reply text.
		if(LoggedIn == true && isBanned == false)
		PlayerPrefs.SetFloat("ID", UserID);
		// Overwrites the raw reply so the status label shows the formatted ban text.
		if(isBanned == true)
		data_player = "This Account is banned! Reason: " + isBannedReason + ". Time left: " + isBannedUntil + " " + isBannedhrsmins;
		//ResetInputs
		PlayerUsername = "";
		PlayerPassword = "";
		
	}
	
	/// <summary>
	/// Sends no form data, only a plain request, and clears the session fields once any reply or
	/// error arrives. Kills and Deaths keep their values.
	/// </summary>
	public virtual IEnumerator Logout() {
		WWW y = new WWW(LogoutPhpURL);
		yield return y;
		
		LoggedIn = false;
		UserID = 0;
		Username = "";
		Experience = 0;
		Silver = 0;
		Gold = 0;
	}
	
	/// <summary>
	/// Same reset as Logout, then asks GameManager to return to the "AccountEnter" scene.
	/// </summary>
	public virtual IEnumerator LogoutFromMainMenu(){
		WWW y = new WWW(LogoutPhpURL);
		yield return y;
		
		LoggedIn = false;
		UserID = 0;
		Username = "";
		Experience = 0;
		Silver = 0;
		Gold = 0;
		GameObject.Find("GameManager").SendMessage("QuitScene", "AccountEnter");
	}
	
	/// <summary>
	/// Expects "email|message". The email fills the success text, and the message decides success
	/// or failure in OnGUI's reset panel.
	/// </summary>
	public virtual IEnumerator GetPassword() {
		WWWForm form = new WWWForm();
		form.AddField("username", PlayerUsername);
		WWW x = new WWW(NewPassURL, form);
		GameObject.Find("GameManager").SendMessage("ShowLoadingWindow", "Account Data");
		yield return x;
		GameObject.Find("GameManager").SendMessage("QuitLoadingWindow");
		if (x.error != null) {
			print(x.error);
			x.Dispose();
			data_player_pass = "Error: Could not connect to server. Please try again later!";
			PassRestoredMessage = data_player_pass;
		}
		else {
			data_player_pass = x.text;
			x.Dispose();
			var pos = data_player_pass.Split("|"[0]);
			PassResetEmail = pos[0];
			PassRestoredMessage = pos[1];
		}
	}
	
	//FACEBOOK
	
	public virtual IEnumerator FB_Register() {
		// Claims PlayerUsername for the Facebook account. The reply starts with a bool: true is
		// followed by the stat fields, a logged-in bool at index 8 and a ban flag at index 9;
		// false means the name is taken.
		WWWForm form = new WWWForm();
		form.AddField("username", PlayerUsername);
		form.AddField("fbid", FB_ID);
		form.AddField("fbemail", FB_Email);
		WWW x = new WWW(FBRegisterURL, form);
		GameObject.Find("GameManager").SendMessage("ShowLoadingWindow", "Facebook Test");
		yield return x;
		GameObject.Find("GameManager").SendMessage("QuitLoadingWindow");
		if (x.error != null) {
			print(x.error);
			x.Dispose();
			FB_UsernameErrorMessage = "Could not connect to server. Please try again.";
		}
		else {
			data_player_pass = x.text;
			x.Dispose();
			// Reuses data_player_pass as the reply buffer, so the login status line is not
			// affected.
			var pos = data_player_pass.Split("|"[0]);
			
			//mysql_regisered
			if(bool.Parse(pos[0]) == true)
			{
				FB_registered = true;
				UserID = float.Parse(pos[1]);
				Username = pos[2];
				Experience = float.Parse(pos[3]);
				Kills = float.Parse(pos[4]);
				Deaths = float.Parse(pos[5]);
				Silver = float.Parse(pos[6]);
				Gold = float.Parse(pos[7]);
				// As in Login, a ban flag of 1 leaves LoggedIn unchanged. The Facebook panel still
				// shows the stats but the green success line does not appear.
				if(float.Parse(pos[9]) == 1)
						isBanned = true;
				else{
					isBanned = false;
					LoggedIn = bool.Parse(pos[8]);
				}
				PlayerPrefs.SetFloat("ID", float.Parse(pos[1]));
				PlayerPrefs.SetString("USERNAME", pos[2]);
			}
			else if (bool.Parse(pos[0]) == false)
			{
				// The error text is longer than 3 characters, so OnGUI tints the username field
				// red and prints the message under it.
				FB_registered = false;
				FB_UsernameErrorMessage = "Username is already taken. Please choose another one!";
			}
		}
	}
	
	/// <summary>
	/// Called from Start on the Facebook path. The reply carries connected flag, login URL, name,
	/// id and email at indices 0..4, a registered flag at 5 and, when registered, stats at 6..12,
	/// logged-in at 13 and ban flag at 14.
	/// </summary>
	public virtual IEnumerator FB_LoadData() {
		WWW x = new WWW(FBTestURL);
		GameObject.Find("GameManager").SendMessage("ShowLoadingWindow", "Facebook Account");
		yield return x;
		GameObject.Find("GameManager").SendMessage("QuitLoadingWindow");
		if (x.error != null) {
			print(x.error);
			x.Dispose();
			FB_ConnectErrorMessage = "There is an error when connecting to your Facebook account. Please refresh the page.";
		}
		else {
			data_player_pass = x.text;
			x.Dispose();
			// The first five fields are parsed regardless of the connected flag, so the reply must
			// always contain at least five parts.
			var pos = data_player_pass.Split("|"[0]);
			FB_connected = bool.Parse(pos[0]);
			FB_loginURL = pos[1];
			FB_Name = pos[2];
			FB_ID = pos[3];
			FB_Email = pos[4];
			
			if(FB_connected == true)
			{
			// The registered flag at index 5 is read only for a connected session; an unregistered
			// one leads OnGUI to the username prompt.
			if(bool.Parse(pos[5]) == true)
			{
				FB_registered = true;
				UserID = float.Parse(pos[6]);
				Username = pos[7];
				Experience = float.Parse(pos[8]);
				Kills = float.Parse(pos[9]);
				Deaths = float.Parse(pos[10]);
				Silver = float.Parse(pos[11]);
				Gold = float.Parse(pos[12]);
				
				if(float.Parse(pos[14]) == 1)
						isBanned = true;
				else{
					isBanned = false;
					LoggedIn = bool.Parse(pos[13]);
				}
				PlayerPrefs.SetFloat("ID", float.Parse(pos[6]));
				PlayerPrefs.SetString("USERNAME", pos[7]);
			}
			else if (bool.Parse(pos[5]) == false)
			{
				FB_registered = false;
			}
			}
			else
			{
				// A false connected flag is treated like a network failure, and OnGUI shows the
				// same refresh message.
				FB_ConnectErrorMessage = "There is an error when connecting to your Facebook account. Please refresh the page.";
			}
		}
	}
	
	/// <summary>
	/// Fades out, waits 2 seconds for the fade to run, then asks GameManager to load "MainMenu". It
	/// needs objects named "Fader" and "GameManager".
	/// </summary>
	public virtual IEnumerator loadmainmenu(){
	GameObject.Find("Fader").SendMessage("fadeOut");
	yield return new WaitForSeconds (2);
	GameObject.Find("GameManager").SendMessage("LoadScene", "MainMenu");
	}
	
	/// <summary>
	/// Same fade-and-load sequence as loadmainmenu, but loads "CompleteScene".
	/// </summary>
	public virtual IEnumerator loadfirstrace(){
	GameObject.Find("Fader").SendMessage("fadeOut");
	yield return new WaitForSeconds (2);
	GameObject.Find("GameManager").SendMessage("LoadScene", "CompleteScene");
	}
	
	public virtual IEnumerator LogoutFromPreviousAccount() {
			// Uses the ID stored by a previous login; with none stored it sends "0". Failures are
			// only printed and change no state.
			float ID = PlayerPrefs.GetFloat("ID", 0);
			WWWForm form = new WWWForm();
			form.AddField("ID", ""+ID);
			WWW wa = new WWW(LogoutPhpURL, form);
			yield return wa;
			
			if (wa.error != null) 
			{
				print(wa.error);
			}
	}
}
