/*
 * Keeps the player's id, name and token as statics filled in by the Kongregate callback, and sends
 * stats to the page only once that callback has run. The scene loaders tell the object named
 * "Fader" to fade out, wait two seconds, then load the level. Other scripts find the object named
 * "GameManager" and call ShowLoadingWindow and QuitLoadingWindow by SendMessage; these only set
 * the label text and the loading flag, and OnGUI draws the spinning overlay while the flag is set.
 */
using UnityEngine;
using System.Collections;

public class GameManager : MonoBehaviour {
	
	  // declare a variable that will hold a singleton instance of the Game Manager object
    public static GameManager instance;
    
    public static bool isKongregate=false;
    
    //user stuff
    public static int userId=0;
    public static string username="Guest";
    public static string gameAuthToken="";
    
    
   public string SubmitToStat;
   
   //New Loading
   public string LoadingData =System.String.Empty;
   public bool loading=false;
   public Texture2D LoadingIcon; 
	private Vector2 pivotPoint;
   
    void Start () {
  }

   void Update () {
      
   
   }
   
   //Kongregate Support
   public void SubmitScore(int Scorevalue){
   		 	Application.ExternalCall("kongregate.stats.submit",SubmitToStat,Scorevalue);
   }
   
   public void OnKongregateAPILoaded(object userInfoString){
        isKongregate=true;
        // This will be called as soon as the API has loaded. Now, we can set up listeners and access the user's info.
        string[] userParams = ((string)userInfoString).Split("|"[0]);
        userId = System.Int32.Parse(userParams[0]);
        username = userParams[1];
        gameAuthToken = userParams[2];
    }
    
    //Submit Static
    public static void SubmitStatistic(string stat,int val){
    	// Until OnKongregateAPILoaded sets isKongregate, the stat is simply dropped.
    	if(isKongregate==true) Application.ExternalCall("kongregate.stats.submit",stat,val);
    }
    
   //OnGUI Need for Loading Window
    void OnGUI () {
       // A lower depth draws above scripts with higher depth, so the overlay covers the other
       // OnGUI screens.
       GUI.depth = -99;
       Showloadingwindow();  
    }
    
    
     
    public IEnumerator LoadScene(string Scenename){
    GameObject fader=GameObject.Find("Fader");
    
    fader.SendMessage("fadeOut");
		// The two-second wait lets the fade play out before the level is replaced.
		yield return new WaitForSeconds(2);
    Application.LoadLevel(Scenename);
     }
     
     public IEnumerator QuitScene(string Scenename){
    GameObject fader=GameObject.Find("Fader");
    
    fader.SendMessage("fadeOut");
		yield return new WaitForSeconds(2);
    Application.LoadLevel(Scenename);
     }
     
     //LOADING WINDOWS
    //Loading Data
    public void ShowLoadingWindow(string LoadedData){
    GUI.depth = 0;
    LoadingData=LoadedData;
    loading=true;
    }
    
    public void QuitLoadingWindow(){
    GUI.depth = 1;
    LoadingData=System.String.Empty;
    loading=false;
    }
    
    public void Showloadingwindow(){
    if(loading==true){
      // Two stacked boxes make the overlay darker than one would.
      GUI.Box(new Rect(-10,-10,Screen.width+20,Screen.height+20),"");
      GUI.Box(new Rect(-10,-10,Screen.width+20,Screen.height+20),"");
     GUI.BeginGroup (new Rect (Screen.width/2-150, Screen.height/2-75, 300, 150));
     GUI.Label(new Rect(50,65,200,30),"Loading [ "+LoadingData+" ]");
             			// The pivot (250,73) in group coordinates is the icon's centre, and the
             			// angle grows by 600 degrees each second of Time.time.
             			pivotPoint = new Vector2(250, 73);
             			GUIUtility.RotateAroundPivot(600 * Time.time, pivotPoint); 			
					GUI.Box(new Rect(250-LoadingIcon.width/2,73-LoadingIcon.height/2,LoadingIcon.width,LoadingIcon.height),LoadingIcon,GUIStyle.none);	
	   GUI.EndGroup ();
    }
    }

}
