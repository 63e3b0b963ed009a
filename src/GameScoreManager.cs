/*
 * Runs the high score screen. Start fetches a page of scores from a web server in a coroutine and
 * fades the screen in. OnGUI draws the list with paging, filter and exit buttons. Each button
 * changes the shared filter fields and restarts GetScores, which builds its query from those
 * fields through WhichScores. GetScores clears readyPage while the request is pending, which
 * disables the buttons and shows a status message instead of the list. The main menu button fades
 * the screen out and then loads the title scene.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class GameScoreManager : MonoBehaviour {
	public GUISkin mySkin;
	public Texture2D menu_background;
	public Texture2D menu_background_glow;
	public Texture2D main_logo;
	
	private string myRank = "";
	/// <summary>
	/// Holds the status message shown while no page is ready, and later the raw list text from the
	/// server.
	/// </summary>
	private string myScore = "";
	private string myStat = "";
	/// <summary>
	/// cur and recs are parsed from the server reply, and Next stays enabled while cur &lt; recs.
	/// </summary>
	private int cur = 0;
	private int recs = 0;
	
	private bool readyPage = false;
	private bool exitPage = false;
	/// <summary>
	/// The record offset sent as num, moved in steps of 26 by the paging buttons.
	/// </summary>
	private int filterNumber = 0;
	private string filterText = "";
	private string[] filterDText = {"Diff All","Easy","Hard","Crazy"};
	private string[] filterGText = {"Classic","LTD MONEY","LTD TOWER","LTD TIME","SHOOTERS"};
	
	/// <summary>
	/// 0 means all difficulties, and 1 to 3 are game difficulty plus one, so WhichScores sends
	/// filterDNum - 1.
	/// </summary>
	private int filterDNum = GameManager.gameDifficulty + 1;
	private int filterGNum = GameManager.gameType;
	private string[] ScoresList;
	private float tm = 0.0f;
	/// <summary>
	/// Alpha of the full-screen overlay: 1 is fully covered, 0 is not drawn.
	/// </summary>
	private float fader = 1.0f;  //for fade value

public void Awake()
{
	// The button text names the view a click switches to, so "Show All Scores" appears while only
	// the player's own scores are shown.
	if (GameManager.opt_filterHS)
		filterText = "Show All Scores";
	else
		filterText = "Show My Scores";
	
	if (filterGNum > 4)
		filterGNum = 0;
}

public void Start ()
{
	StartCoroutine(GetScores());
	StartCoroutine(doFader("IN"));
}

public IEnumerator doFader (string dir)
{	
	if (dir == "IN")
	{
		fader = 1.0f;
		while (fader > 0.0f)
		{
			// Changes by 2 per second, so a fade lasts about half a second.
			fader -= Time.deltaTime * 2;
			yield return null;
		}
	}
	if (dir == "OUT")
	{
		fader = 0.0f;
		while(fader < 1.0f)
		{
			fader += Time.deltaTime * 2;
			yield return null;
		}
		// The scene loads only after the fade-out completes.
		Application.LoadLevel("_Title");
	}
}

public void OnGUI ()
{
	GUI.skin = mySkin;
	GUI.DrawTexture (new Rect (0,0,Screen.width,Screen.height) , menu_background);
	
	GUI.DrawTexture (new Rect (Screen.width/2 - 300,Screen.height/2 - 242,512,64) , main_logo);
	GUI.Label (new Rect (Screen.width/2 - 300,Screen.height/2 - 203,600,24), "v" + GameManager.version, "labelr");	//ct1010
	GUI.Box (new Rect (Screen.width/2 - 310,Screen.height/2 - 180,620,380) , "High Score List","D_BOXFRAME_WHITE");

	
	GUILayout.BeginArea (new Rect (Screen.width/2 - 310,Screen.height/2 - 170,620,405));
		GUILayout.BeginVertical ();
			GUILayout.Space (18);
			
			if (readyPage)
			{
				// The Diff column header is shown only when all difficulties are listed.
				if (filterDNum == 0)
					GUILayout.Label ("    # Name          Level                Game Type   Diff   Rank               Enemies  Wave   Score","scoresfont_y");
				else
					GUILayout.Label ("    # Name          Level                Game Type   Rank               Enemies  Wave   Score","scoresfont_y");
			}
			else
				GUILayout.Label (" ","scoresfont_y");
			
			GUILayout.Space (2);
			
			if (readyPage)		//this is the score list display
			{
				for (int i = 0; i < ScoresList.Length; i++)
				{
					// Skips empty rows, such as the one produced by a trailing newline.
					if (ScoresList[i].Length > 0)
					{
						// A leading "*" marks the local player's row. It is stripped and the row
						// is drawn in blue.
						if (ScoresList[i].Substring(0,1) == "*")		//this is the local player
						{
							GUI.color = new Color(0.0f, 0.7f, 1.0f);
 							GUILayout.Label (ScoresList[i].Substring(1,ScoresList[i].Length - 1),"scoresfont");
						}
						else
						{
							GUI.color = Color.white;
							GUILayout.Label (ScoresList[i],"scoresfont");
						}
					}
				}
			}
			else		//display page message
				GUILayout.Label (myScore,"TOWER_CENTER_W",GUILayout.Width(600),GUILayout.Height(326));
			
			GUILayout.FlexibleSpace ();
			
			GUILayout.BeginHorizontal ();
				if (readyPage)
					GUI.enabled = true;
				else
					GUI.enabled = false;
					
				// Previous needs an earlier page and a page that has finished loading.
				if (filterNumber > 0 && readyPage)
					GUI.enabled = true;
				else
					GUI.enabled = false;
				if (GUILayout.Button("Previous",GUILayout.Width(80),GUILayout.Height(30)) )
				{
					if (GameManager.instance.can_sfx()) audio.Play();
					filterNumber -= 26;
					StartCoroutine(GetScores());
				}
				
				// cur is the position the server reports and recs the total; Next stays enabled
				// only while more records remain and the page has finished loading.
				if (cur < recs && readyPage)
					GUI.enabled = true;
				else
					GUI.enabled = false;
					
				if (GUILayout.Button("Next",GUILayout.Width(80),GUILayout.Height(30)) )
				{
					if (GameManager.instance.can_sfx()) audio.Play();
					filterNumber += 26;
					StartCoroutine(GetScores());
				}
				
				if (readyPage)
					GUI.enabled = true;
				else
					GUI.enabled = false;
					
				GUILayout.FlexibleSpace();
	
				if (GUILayout.Button(filterGText[filterGNum],GUILayout.Width(90),GUILayout.Height(30)) )
				{
					if (GameManager.instance.can_sfx()) audio.Play();
					filterGNum += 1;
					if (filterGNum > 4)
						filterGNum = 0;
					StartCoroutine(GetScores());
				}
				
				GUILayout.Space (10);
				if (GUILayout.Button(filterDText[filterDNum],GUILayout.Width(90),GUILayout.Height(30)) )
				{
					if (GameManager.instance.can_sfx()) audio.Play();
					filterDNum += 1;
					if (filterDNum > 3)
						filterDNum = 0;
					StartCoroutine(GetScores());
				}
				
				if (!GameManager.Demo)
				{
					GUILayout.Space (10);
					if (GUILayout.Button(filterText,GUILayout.Width(130),GUILayout.Height(30)) )
					{
						if (GameManager.instance.can_sfx()) audio.Play();
						GameManager.opt_filterHS = !GameManager.opt_filterHS;
						if (GameManager.opt_filterHS)
							filterText = "Show All Scores";
						else
							filterText = "Show My Scores";
							
						// Switching between own and all scores returns to the first page.
						filterNumber = 0;
						
						StartCoroutine(GetScores());
					}
				}
				GUILayout.FlexibleSpace();

				// exitPage stops a second click from starting another fade-out.
				if (GUILayout.Button("MAIN MENU",GUILayout.Width(90),GUILayout.Height(30)) && !exitPage)
				{
					if (GameManager.instance.can_sfx()) audio.Play();
					exitPage = true;
					StartCoroutine(doFader("OUT"));
				}
			GUILayout.EndHorizontal ();	
			
			
			
		GUILayout.EndVertical ();
	GUILayout.EndArea ();
	
	// Drawn after the layout, so the overlay covers every control.
	if (fader > 0.0f)
	{
		//draw the fader
		Color col = GUI.color;
		col.a = fader;
		GUI.color = col;
		GUI.DrawTexture (new Rect (0,0,Screen.width,Screen.height) , menu_background_glow);
	}
}

private WWW highscoreURL;
private string myScoreTemp = "";
private string[] myScoreSplit;
private string qs;
public IEnumerator GetScores ()
{
	readyPage = false;
	myScore = "Accessing sector games server";
	highscoreURL = new WWW(WhichScores());
	yield return highscoreURL;
	// Treats both a transport error and any reply body containing "ERROR" as failure.
	if (highscoreURL.error != null || highscoreURL.data.IndexOf("ERROR") > -1)
	{
		myScore = "Unable to connect to the scores server";
		// Shows the failure text as a single list row and marks the page ready so the buttons work
		// again.
		ScoresList = new string[] {myScore}; readyPage = true;
	}
	else
	{
		myScoreTemp = WWW.UnEscapeURL(highscoreURL.data);
		// The reply is expected as list@cur@recs. For example, "a\nb@26@40" gives two rows, cur 26
		// and recs 40, which enables Next.
		myScoreSplit = myScoreTemp.ToString().Split("@"[0]);
		myScore = myScoreSplit[0];
		ScoresList = myScore.Split("\n"[0]);
		cur = int.Parse(myScoreSplit[1]);
		recs = int.Parse(myScoreSplit[2]);
		readyPage = true;
		highscoreURL = null;
	}
}

public string WhichScores ()
{
	// With filterNumber 26, own-scores off, filterDNum 2 and filterGNum 1, the query is
	// "?num=26&filterid=<id>&diff=1&gameType=1". diff is omitted when all difficulties are
	// selected.
	qs = "?num=" + filterNumber;
	
	if (GameManager.opt_filterHS)
		qs = qs + "&userid=" + WWW.EscapeURL(PlayerPrefs.GetString("userid"));
	else
		qs = qs + "&filterid=" + WWW.EscapeURL(PlayerPrefs.GetString("userid"));
	
	if(filterDNum > 0)
		qs = qs + "&diff=" + (filterDNum - 1);
	
	qs = qs + "&gameType=" + filterGNum;
	
	return ("http://games.example/circuitdefenders/get_score_22.asp" + qs);
}
}
