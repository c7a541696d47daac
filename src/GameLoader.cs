using UnityEngine;
using System.Collections;

/// <summary>
/// Shows the loading screen while the game downloads and holds the account calls; the pages answer
/// with fields split at '|'.
/// </summary>
public class GameLoader : MonoBehaviour {
 
 public string RegisterPhpURL="https://accounts.example/register2.php";//URL to register
 public string LoginPhpURL="https://accounts.example/login2.php";//URL to login
 public string LogoutPhpURL="http://accounts.example/logout.php";//URL to logout
 public string CheckEmailURL="http://accounts.example/CheckEmail.php";//URL to check email
 public string NewPassURL="http://accounts.example/SendNewPassword.php";//URL for send new password
 
 //Player things
 public string PlayerUsername=System.String.Empty;//Input player username
 public string PlayerPassword=System.String.Empty;//Input player password
 public string PlayerEmail=System.String.Empty;//Input player email
 public string PassResetEmail=System.String.Empty;//Reset password email
 public string formText=System.String.Empty;//text variable for all errors or information
 

 public string data_player=System.String.Empty;//Some general variable created to catch all data input server returns
 public string data_player2=System.String.Empty;
 public string data_player_pass=System.String.Empty;
 public bool showdata_player=false;//for login
 public bool LoggedIn=false;
 public string nix=System.String.Empty;

 public float UserID;
 public string Username=System.String.Empty;
 public float Experience;
 public float Silver;
 public float Gold;
 public float Kills;
 public float Deaths;
 
 //Game design
 public GUIStyle BackgroundBoxDesign;
 public GUIStyle Design1;
 public GUIStyle Design2;
 public GUIStyle SmallFont;
 public GUIStyle ButtonTransparent;
 public bool loginForm=true;
 public bool registerForm=false;
 public bool showminerror=false;
 
 public int qualityint;
 
 public bool isBanned=false;
 
 public bool saveLoginData=false;

	 public Vector2 scrollPosition = new Vector2(0,0);       //scroll view pos
	 
	 public bool SelectedUSA=false;            //selected game row
	 public bool SelectedEUROPE=false;
	 public bool SelectedASIA=false;            //selected game row
	
   public Texture2D SoldierLogo;
   
   public int ErrorPoints=0;

   public bool LoginDisabled=false;
   
   public int UsersRegistered=0;
   public int UsersOnline=0;
   
   public Texture2D FacebookIcon;
   
   public GUIStyle BackgroundBoxDesignFacebook;
   
   //Variables for recover forgotten password
   
   public bool ForgotPass=false;
   public bool PassRestored=false;
   
   
   public string PassRestoredMessage;
   
   
   
   //LoadingScreen
   
   public Texture2D Background; 
   public Texture2D AFOLogo; 
   
   public int tes=0; 
   public float prog=0.0f;
   public Texture2D load_bg;
 public Texture2D load_bar;

 
 /// <summary>
 /// Unity runs this Start as a coroutine, so the loop below updates the bar once per frame until
 /// the download is done.
 /// </summary>
 IEnumerator Start() {
  //Loading begins
      QualitySettings.currentLevel=QualityLevel.Good;
        WWW www = new WWW( "http://game.example/game_webplayer/fpsunityAFO.unity3d" );
        while( !www.isDone ) {
            prog = www.progress;
            // tes is the progress as a whole percent, cut down rather than rounded, so 0.457 gives
            // 45.
            tes=(int)(www.progress*100);
            yield return null;
        }
        www.LoadUnityWeb();
  
  }
 
 
 //show gui
 
 void OnGUI () {
       GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height ), Background);
       
       GUI.Box (new Rect (Screen.width/2-200,15,400,60),AFOLogo, GUIStyle.none);
      
      GUI.Box (new Rect (Screen.width/2-SoldierLogo.width/2,Screen.height-SoldierLogo.height,SoldierLogo.width,SoldierLogo.height),SoldierLogo, GUIStyle.none);
    
    
      GUI.Label (new Rect (Screen.width/2-140,Screen.height/2-200,300,100),"Loading game...");
      
      
      GUI.DrawTexture (new Rect (50, 30, 140, 15), load_bg);
      // The bar grows with prog across the 140 px background; for example, 0.5 gives 70 px.
      GUI.DrawTexture (new Rect (50, 30, prog * 140, 15), load_bar);
    	GUI.Label (new Rect (0, 110, 300, 300), "" + tes);
         if(GUI.Button (new Rect (1,1,125,25), "Official Website",Design1)){
            Application.OpenURL("http://game.example");
	}
    

   
   GUI.BeginGroup (new Rect (Screen.width/2-150, Screen.height/2-125, 300, 350));
   
   GUI.EndGroup ();
   
   
   
   if (GUI.Button (new Rect (Screen.width-40,Screen.height-40,40,40), new GUIContent (FacebookIcon,"www.facebook.com/examplegame"),BackgroundBoxDesignFacebook)){
            Application.ExternalEval("window.open('http://www.facebook.com/examplegame','Army Force Online Facebook')");
   }
 // GUI.tooltip is the tooltip of the control under the mouse, so the Facebook button's text shows
 // only while it is hovered.
 GUI.Label (new Rect (Screen.width-215,Screen.height-65,215,20),""+GUI.tooltip);
 }
 
 
 //register
   public IEnumerator Register() {
   		 WWWForm form = new WWWForm();//here you create a new form connection
		 form.AddField("username", PlayerUsername);//add username
		 form.AddField("password", PlayerPassword);//add password
		 form.AddField("email", PlayerEmail);//add email
		
		 WWW w = new WWW(RegisterPhpURL, form);//here we create a var called 'w' and we sync with our URL and the form
   		 // GameObject.Find gives null when no object is named GameManager, and this line then
   		 // throws.
   		 GameObject.Find("GameManager").SendMessage("ShowLoadingWindow", "New Account");
		 yield return w;//we wait for the form to check the PHP file, so we can have our return send to us
		GameObject.Find("GameManager").SendMessage("QuitLoadingWindow");
		
		 if (w.error != null) {//if there is an error, possibly due to no internet connection
		 
		      print (w.error);
		      w.Dispose();
		      data_player = "Error: Could not connect to server. Please try again later!";
		       
		  }
		  else{
		  
		  	print ("Test ok");
		  	
		  	//set data from server to save var
		

			  data_player=w.text;
			  w.Dispose();
	            
	            // Any answer not starting with Error is read as
	            // id|username|experience|kills|deaths|silver|gold|loggedIn, so it needs at least
	            // eight fields; float.Parse uses the current culture.
	            if(!data_player.StartsWith("Error")){
	            string[] pos = data_player.Split("|"[0]);//seperate for different values from server
	           
	  UserID = float.Parse(pos[0]);
      Username = pos[1];
      Experience = float.Parse(pos[2]);
      Kills=float.Parse(pos[3]);
      Deaths=float.Parse(pos[4]);
      Silver = float.Parse(pos[5]);
      Gold = float.Parse(pos[6]);
      // Convert.ToBoolean takes True or False in any case and throws on other text.
      LoggedIn=System.Convert.ToBoolean(pos[7]);

      PlayerPrefs.SetFloat("ID", float.Parse(pos[0]));
      PlayerPrefs.SetString("USERNAME", pos[1]);
      }
       
  		}
        if(LoggedIn==true) PlayerPrefs.SetFloat("ID", UserID);
        
        // The form fields are cleared whatever the outcome, errors included.
        PlayerUsername=System.String.Empty;
        PlayerPassword=System.String.Empty;
        PlayerEmail=System.String.Empty;
        
        
        //Check Options

		//Query quality & FPS
		qualityint=PlayerPrefs.GetInt("qualityint");
		
		
		// GetInt gives 0 for a missing key, so HasKey tells a saved 0 (Fastest) apart from no
		// saved value.
		if (qualityint == (0)) {
			
			if(PlayerPrefs.HasKey ("qualityint")){
			
				QualitySettings.currentLevel=QualityLevel.Fastest;
			}
		}
		 if (qualityint == 1) {
				QualitySettings.currentLevel=QualityLevel.Fast;
		}
		 if (qualityint == 2) {
			
				QualitySettings.currentLevel=QualityLevel.Simple;
		}
		 if (qualityint == 3) {
			
				QualitySettings.currentLevel=QualityLevel.Good;
		}
		 if (qualityint == 4) {
			
				QualitySettings.currentLevel=QualityLevel.Beautiful;
		}
		 if (qualityint == 5) {
			
				QualitySettings.currentLevel=QualityLevel.Fantastic;
		}
		// Without a saved value the level becomes Good and 3 is stored; a saved value outside 0 to
		// 5 leaves the level unchanged.
		if(PlayerPrefs.HasKey ("qualityint")==false){
		
			QualitySettings.currentLevel=QualityLevel.Good;
			PlayerPrefs.SetInt("qualityint",(3));
		}
		
		//Query volume
		bool checkvol=PlayerPrefs.HasKey ("Game_Volume");
		
		if(checkvol==true){}
		else PlayerPrefs.SetInt("Game_Volume",50);
    }
    //check serverdata
   public IEnumerator CheckEmailAndRegister(){
   		 WWWForm formemail = new WWWForm();//here you create a new form connection
		 formemail.AddField("email", PlayerEmail);//add email
		WWW emailcheck = new WWW(CheckEmailURL, formemail);
   		 GameObject.Find("GameManager").SendMessage("ShowLoadingWindow", "Checking Email");
   		yield return emailcheck;//we wait for the form to check the PHP file, so we can have our return send to us
		GameObject.Find("GameManager").SendMessage("QuitLoadingWindow");
		
		// Register starts only when the answer is exactly EmailValid; any other answer shows
		// Invalid Email!.
		if (emailcheck.error != null) {//if there is an error, possibly due to no internet connection
		 print (emailcheck.error);
		 data_player = "Error: Could not connect to server. Please try again later!";
		 }else if (emailcheck.text=="EmailValid")StartCoroutine(Register());
		 else data_player="Invalid Email!";
   }
   
   
   //Necesary for player temporarily ban
   public IEnumerator BanPlayerForSeconds(int totalseconds){
    // Login is blocked only through this flag, for totalseconds of scaled time.
    LoginDisabled=true;
        yield return new WaitForSeconds(totalseconds);
        LoginDisabled=false;
   }
   
    //Login
public IEnumerator Login() {
   		 WWWForm form = new WWWForm();//here you create a new form connection
		 form.AddField("username", PlayerUsername);//add username
		 form.AddField("password", PlayerPassword);//add password
		
		 WWW x = new WWW(LoginPhpURL, form);//here we create a WWW and sync it with our URL and the form
   		 GameObject.Find("GameManager").SendMessage("ShowLoadingWindow", "Account Data");
		 yield return x;//we wait for the form to check the PHP file, so we can have our return send to us
		GameObject.Find("GameManager").SendMessage("QuitLoadingWindow");
		
		 if (x.error != null) {//if there is an error, possibly due to no internet connection
		 
		      print (x.error);
		      x.Dispose();
		      data_player = "Error: Could not connect to server. Please try again later!";
		       
		       
		  }
		  else{
		    print ("Logged in!");
		  	//set data from server to save var
    		
    		
			  data_player=x.text;
			  x.Dispose();
			  
			  //catch wrongpass string insert
			 if(data_player=="Error: Username and Password don't match! Please try again"){
					// Only this exact server text counts as a wrong password.
					ErrorPoints=ErrorPoints+1;
					// From the sixth mismatch on, each one bans for ErrorPoints * 5 seconds, so 30
					// s and then 35 s; ErrorPoints is not reset here.
					if(ErrorPoints>5){
							StartCoroutine(BanPlayerForSeconds(ErrorPoints*5));
					 }
				}
				else{
	            
	            // Any other answer is read as fields, with 0 to 6 the stats, 7 the logged-in flag
	            // and 8 the ban flag, so it needs at least nine.
	            string[] pos = data_player.Split("|"[0]);//seperate for different values from server
	           
	  UserID = float.Parse(pos[0]);
      Username = pos[1];
      Experience = float.Parse(pos[2]);
      Kills=float.Parse(pos[3]);
      Deaths=float.Parse(pos[4]);
      Silver = float.Parse(pos[5]);
      Gold = float.Parse(pos[6]);

      PlayerPrefs.SetFloat("ID", float.Parse(pos[0]));
      PlayerPrefs.SetString("USERNAME", pos[1]);
      
      
      if(saveLoginData==true){
      		PlayerPrefs.SetString("saveLoginData","save");
      		PlayerPrefs.SetString("SavedUsername",PlayerUsername);
      		// The password is never kept, because SavedPassword is removed in both branches.
      		PlayerPrefs.DeleteKey("SavedPassword");
      		
      }else{
      		PlayerPrefs.DeleteKey("saveLoginData");
      		PlayerPrefs.DeleteKey("SavedUsername");
      		PlayerPrefs.DeleteKey("SavedPassword");
      }
      
      
      // A ban flag of 1 leaves LoggedIn unchanged, and fields after index 8 are not read.
      if(float.Parse(pos[8])==1){
      	isBanned=true;
      }else{
      		isBanned=false;
      		LoggedIn=System.Convert.ToBoolean(pos[7]);
      }
      }
       
  		}
  		
        if(LoggedIn==true && isBanned==false) PlayerPrefs.SetFloat("ID", UserID);
        
        // This replaces the server's text with the ban message.
        if(isBanned==true) data_player="This Account is banned!";
        
        PlayerUsername=System.String.Empty;
        PlayerPassword=System.String.Empty;
    
    
    }
    //Logout
    	public IEnumerator Logout() {
		
		
		// This call sends no ID, unlike LogoutFromPreviousAccount, and the local state is reset
		// whether or not the request fails.
		WWW x = new WWW(LogoutPhpURL);//here we create a WWW with our URL
		yield return x;//we wait for the PHP file, so we can have our return send to us
		LoggedIn=false;
  		UserID = 0;
      	Username = "";
     	Experience = 0;
      	Silver = 0;
      	Gold = 0;
    }
   //Logout from Main Menu
    public IEnumerator LogoutFromMainMenu() {
		
		
		WWW x = new WWW(LogoutPhpURL);//here we create a WWW with our URL
		yield return x;//we wait for the PHP file, so we can have our return send to us
		LoggedIn=false;
  		UserID = 0;
      	Username = "";
     	Experience = 0;
      	Silver = 0;
      	Gold = 0;
     	 GameObject.Find("GameManager").SendMessage("QuitScene", "AccountEnter");
    }
 public IEnumerator GetPassword() {
   		 WWWForm form = new WWWForm();//here you create a new form connection
		 form.AddField("username", PlayerUsername);//add username
		 WWW x = new WWW(NewPassURL, form);//here we create a WWW and sync it with our URL and the form
		  GameObject.Find("GameManager").SendMessage("ShowLoadingWindow", "Account Data");
		 yield return x;//we wait for the form to check the PHP file, so we can have our return send to us
		GameObject.Find("GameManager").SendMessage("QuitLoadingWindow");
		
		 if (x.error != null) {//if there is an error, possibly due to no internet connection
		 
		      print (x.error);
		      x.Dispose();
		      data_player_pass = "Error: Could not connect to server. Please try again later!";
		       PassRestoredMessage =data_player_pass;
		       
		       
		  }
		  else{
		
			  data_player_pass=x.text;
			  x.Dispose();
			  
			  // The answer is email|message, so without a '|' the read of pos2[1] throws.
			  string[] pos2 = data_player_pass.Split("|"[0]);//seperate for different values from server
	           
	
	  		 PassResetEmail=pos2[0];
	  		 PassRestoredMessage=pos2[1];
  		
  			}
        
    }
    
    
    //LoadingScreen
    
    public IEnumerator loadmainmenu(){
    GameObject fader=GameObject.Find("Fader");
    
    fader.SendMessage("fadeOut");
		// The two seconds match the time Fader takes to reach full black.
		yield return new WaitForSeconds(2);
    GameObject.Find("GameManager").SendMessage("LoadScene","MainMenu");
    }
    
    public IEnumerator loadfirstrace(){
    
    GameObject fader=GameObject.Find("Fader");
    
    fader.SendMessage("fadeOut");
		yield return new WaitForSeconds(2);
    GameObject.Find("GameManager").SendMessage("LoadScene","CompleteScene");
    }
    
    ///MULTIPLE ACCOUNTS
    //Logout from Previous Account
    public IEnumerator LogoutFromPreviousAccount() {
		// GetFloat gives 0 when no ID is saved, and that 0 is what gets sent.
		float id=PlayerPrefs.GetFloat("ID");
		WWWForm form = new WWWForm();//here you create a new form connection
		 form.AddField("ID", ""+id);//add player id
		WWW x = new WWW(LogoutPhpURL,form);//here we create a WWW and sync it with our URL and the form
		yield return x;//we wait for the form to check the PHP file, so we can have our return send to us
		if (x.error != null) {//if there is an error, possibly due to no internet connection
		 print (x.error);
		 }
    }
    
    
    

}
