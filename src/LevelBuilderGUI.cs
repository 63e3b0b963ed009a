/*
 * OnGUI redraws the builder's controls on every pass from the state held by the LevelBuilderLogic
 * in logic. It writes the player's choices (board colour, help toggle, chosen palette item and
 * hovered tooltip) straight back into that same component. Save runs only from the Save button. It
 * packs the layout into text fields of a LevelDetails and hands the upload to a coroutine on
 * logic. That coroutine reports through logic.numSaveStatus, showSaveStatus and saveError, which
 * OnGUI shows. Start copies an edited level's name into levelName.
 */
using System;
using UnityEngine;

/// <summary>
/// The level builder's GUI: the palette of scenery items, help, the layout's issues, the level's
/// name and board colour, Save (it fills the level's LevelDetails in GameManager.s3Levels and
/// starts LevelBuilderLogic.uploadlevel), the save status and the way back to the title.
/// </summary>
[Serializable]
public class LevelBuilderGUI : MonoBehaviour
{
	public LevelBuilderLogic logic;
	private string levelName = String.Empty;
	private string[] colours = {"Green", "Blue", "Red"};

	public void Start()
	{
		// A levelToEdit of -1 means a new level; any other value is an index into
		// GameManager.s3Levels.
		if(GameManager.levelToEdit != -1)
			levelName = ((LevelDetails)GameManager.s3Levels[GameManager.levelToEdit]).lName;
	}

	public void OnGUI()
	{
		GUI.skin = GameManager.instance.mySkin;
		
		// The progress label is drawn before the showGUI check, so it stays on screen while the
		// main panel is hidden during a save.
		if(logic.numSaveStatus > 0)
			GUI.Label(new Rect(362, 340, 300, 25), (logic.showSaveStatus ? "Uploading Level: " : "Saving Level: ") + logic.numSaveStatus + "%");
		
		if(logic.saveError != String.Empty)
		{
			GUI.Label(new Rect(362, 370, 300, 25), logic.saveError);
			// OK clears all four save fields together, which removes the progress label and brings
			// the panel back through showGUI.
			if(GUI.Button(new Rect(462, 400, 100, 25), "OK"))
			{
				logic.saveError = String.Empty;
				logic.numSaveStatus = 0;
				logic.showSaveStatus = false;
				logic.showGUI = true;
			}
		}
		
		if(!logic.showGUI) return;
		
		GUI.Box(new Rect(10, 10, 220, 190), new GUIContent(GameManager.levelToEdit == -1 ? "New Level" : "Edit Level", "level"), "D_BOXFRAME_WHITE");
		GUI.Label(new Rect(20, 35, 200, 20), "Level Name");
		levelName = GUI.TextField(new Rect(20, 55, 200, 25), levelName, 30, "game_mode_text");
		
		for(int i = 0; i < colours.Length; i++) // board colour
		{
			// The toggle for the current colour returns true on every pass, so the second test
			// makes swapMaterial run only on a change: with boardColour 0, clicking Blue gives
			// i=1, the toggle returns true and 0 != 1, so boardColour becomes 1 and the board
			// turns blue.
			if(GUI.Toggle(new Rect(20 + i * 68, 90, 64, 25), logic.boardColour == i, colours[i], "D_TOGGLE") && logic.boardColour != i)
			{
				logic.boardColour = i;
				logic.board.swapMaterial(i);
			}
		}
		
		logic.help = GUI.Toggle(new Rect(20, 125, 200, 25), logic.help, "Help", "D_TOGGLE");
		
		GUI.enabled = logic.num_issues == 0 && logic.wayPoints.Count > 1;
		if(GUI.Button(new Rect(20, 160, 95, 25), "Save")) Save();
		GUI.enabled = true;
		
		if(GUI.Button(new Rect(125, 160, 95, 25), "Back to Menu")) Application.LoadLevel("_Title");
		
		if(logic.helpTextMessage != String.Empty) GUI.Label(new Rect(240, 10, 560, 25), logic.helpTextMessage);
		
		if(logic.num_issues > 0 && logic.wayPoints.Count > 1) GUI.Label(new Rect(240, 40, 560, 160), logic.issues);
		
		if(logic.help)
			GUI.Label(new Rect(262, 220, 500, 200), "Hold Space and click to place a Way Point; click on the circuit to insert one.\nDrag a Way Point or item to move it; while holding an item press R to rotate it; DEL removes what you hold.\nPick an item below and click to place it, Select to stop placing.\nSave needs two or more Way Points and no errors.");
		
		if(logic.newLevelStyle == 1) // the palette
		{
			if(GUI.Button(new Rect(10, Screen.height - 70, 60, 60), "Select")) logic.myNewItem = null;
			
			for(int i = 0; i < logic.style1_objects.Length; i++)
			{
				if(GUI.Button(new Rect(80 + i * 70, Screen.height - 70, 60, 60), new GUIContent(logic.style1_images[i], logic.style1_objects[i].name), "buttonEmpty"))
					logic.myNewItem = logic.style1_objects[i];
			}
		}
		
		logic.guiHover = GUI.tooltip;
	}
	
	private void Save()
	{
		// checkBadnames returning false rejects the name, and the error is shown through saveError
		// with its OK button.
		if(!logic.checkBadnames(levelName.ToLower())) // its list is in lower case
		{
			logic.saveError = "You need to change your Level Name.";
			return;
		}
		
		// When editing, the existing LevelDetails is overwritten in place rather than copied.
		LevelDetails l = GameManager.levelToEdit == -1 ? new LevelDetails() : (LevelDetails)GameManager.s3Levels[GameManager.levelToEdit];
		
		l.lFilename = "web";
		l.lVersion = GameManager.levelversion;
		l.lName = levelName;
		l.lOwner = GameManager.uname;
		l.lSerial = PlayerPrefs.GetString("userid");
		l.lColor = logic.boardColour;
		l.lWaypoints = String.Empty;
		// Each waypoint is written as "x,z|", keeping a trailing bar: waypoints (1,0,2) and
		// (3,0,4) give "1,2|3,4|". Map elements are joined without a trailing bar.
		foreach(Vector3 w in logic.wayPoints) l.lWaypoints += w.x + "," + w.z + "|";
		
		string[] m = new string[logic.mapElements.Count];
		for(int i = 0; i < m.Length; i++)
		{
			mapItem e = (mapItem)logic.mapElements[i];
			m[i] = e.mPosition.x + "," + e.mPosition.z + "," + e.mRotation + "," + e.mItemName;
		}
		l.lMapElements = String.Join("|", m);
		
		// Pointing levelToEdit at the appended entry makes a second Save update that entry instead
		// of adding another.
		if(GameManager.levelToEdit == -1)
		{
			GameManager.s3Levels.Add(l);
			GameManager.levelToEdit = GameManager.s3Levels.Count - 1;
		}
		
		logic.StartCoroutine(logic.uploadlevel(GameManager.levelToEdit, logic.wayPoints, logic.mapElements));
	}
}
