/*
 * Draws a screen overlay on each GUI pass from state held by GameManager. Nothing is drawn while
 * registering. In demo-wait mode it shows a startup image, a countdown that turns into a Play Demo
 * button, a register button and two buttons that open external pages. Otherwise, when both the
 * customer flag and the show flag are set, it shows a loading status with a progress bar, or an
 * error line. The only shared value this class writes is demo_wait.
 */
using UnityEngine;

[System.Serializable]
public class GameManagerGUI : MonoBehaviour {
public void OnGUI () {
	// Returns before the skin is assigned, so this component draws nothing at all during
	// registration.
	if (GameManager.instance.registering) return;

   GUI.skin = GameManager.instance.mySkin;
   
   if (GameManager.instance.demo_wait)
   {
   		GUI.DrawTexture(new Rect(Screen.width/2 - 320, Screen.height/2 - 240, 640, 480), GameManager.instance.demo_startup);
		// The label shows Mathf.Round(timer + 1), so a timer of 2.3 reads 3 and 0.4 reads 1. The
		// countdown never shows 0 before the button appears.
		if (GameManager.instance.demo_wait_timer > 0)
		{
			GUI.enabled = false;
			GUI.Label(new Rect(Screen.width/2 - 290, Screen.height/2 + 180, 100, 30), "Waiting " + Mathf.Round(GameManager.instance.demo_wait_timer+1), "Button");
		}
		else
			if (GUI.Button(new Rect(Screen.width/2 - 290, Screen.height/2 + 180, 100, 30),"Play Demo")) GameManager.instance.demo_wait = false;
		
		// Re-enables the GUI after the greyed-out countdown label, so the buttons below stay
		// clickable.
		GUI.enabled = true;
   
		
		if (GUI.Button(new Rect(Screen.width/2 - 170, Screen.height/2 + 150, 140, 60),"Register\nThis Game")) 
		{
			Application.LoadLevel("_Register");
		}
		
		// GUI.color tints every control drawn after it, so each button sets its own color and
		// white is restored afterwards.
		GUI.color = new Color(1.0f, 1.0f, 0.0f, 1.0f);
		if (GUI.Button(new Rect(Screen.width/2 - 20, Screen.height/2 + 150, 140, 60),"Circuit Defenders\niPhone Version")) Application.OpenURL("http://itunes.com/apps/circuitdefenders");
		GUI.color = new Color(0.0f, 1.0f, 0.0f, 1.0f);
		if (GUI.Button(new Rect(Screen.width/2 + 130, Screen.height/2 + 150, 140, 60),"Buy Full Version")) Application.OpenURL("http://games.example/circuitdefenders.aspx");
		
		GUI.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
   }
   else
   {   
	   if (GameManager.instance.customerok && GameManager.showGMgui)
	   {
		
		if (GameManager.loadinglevels)
		{
			GUI.Label(new Rect (Screen.width/2 - 240, Screen.height/2 -15 -25, 480,20), GameManager.instance.loadinglevelsstatus, "TOWER_CENTER_W");
			GUI.Box(new Rect (Screen.width/2 - 200, Screen.height/2 -20, 400,40), "", "D_BOX_SQUARE_LOADER");
			// The bar width is taken straight from whiteloaderbarlength against the 400-wide box,
			// so a length of 200 draws a half-full bar.
			GUI.DrawTexture(new Rect (Screen.width/2 - 200, Screen.height/2 -20, GameManager.instance.whiteloaderbarlength,40), GameManager.instance.whiteloaderbar);	//ct-1039				

		}
		
		// Uses the same label rectangle as the loading block above, so the error text or
		// local-load status draws over any remote-load status.
		if (GameManager.instance.levelloaderror)
			GUI.Label(new Rect (Screen.width/2 - 240, Screen.height/2 -15 -25, 480,20), "Error Loading Levels, contact Quamelin Support!", "TOWER_CENTER_W");
		else if (GameManager.instance.loadinglocallevels)		//ct61
		{
			GUI.Label(new Rect (Screen.width/2 - 240, Screen.height/2 -15 -25, 480,20), GameManager.instance.loadinglevelsstatus, "TOWER_CENTER_W");
			GUI.Box(new Rect (Screen.width/2 - 200, Screen.height/2 -20, 400,40), "", "D_BOX_SQUARE_LOADER");
			GUI.DrawTexture(new Rect (Screen.width/2 - 200, Screen.height/2 -20, GameManager.instance.whiteloaderbarlength,40), GameManager.instance.whiteloaderbar);	//ct-1039				
		}
	   }
	}
}
}
