/*
 * Shows a paged grid of player-made levels fetched from a web server, eight per page, and lets the
 * player add a level to favourites or remove it. loadGallery first asks for a level count and then
 * for one page of pipe-separated rows. It fills userLevels and starts one getThumbnail coroutine
 * per row, which later swaps in the real image. OnGUI redraws from userLevels and the readyPage
 * and canClick flags every frame. Each button action starts a coroutine that finishes by calling
 * loadGallery again. doFader drives a full-screen glow overlay that is used for the intro and
 * before scene changes.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;

[System.Serializable]
public class GalleryGUI : MonoBehaviour
{
	public GUISkin mySkin;
	public Texture2D menu_background, menu_background_glow, main_logo, thumbnailLoading, galleryItemBack, galleryItemBlue, galleryItemGreen;
	public Texture2D[] rating;
	public Texture2D imageNA;
	
	float fader = 0;
	float opt_fader = 0;
	int helpPage = 1;
	
	bool loadinglevels = false;
	string loadinglevelsstatus = "";
	string levelstext = "";
	
	int cur = 0;
	int recs = 0;
	bool readyPage = false;
	
	int filterNumber = 0;
	string[] filterList = {"Latest Added", "Most Downloaded", "Level Name", "Owner", "Best Rated"};
	string[] selectionList = {"All Levels", "My Levels", "My Favourites"};
	
	string debugText = "";
	int levels = 0;
	ArrayList userLevels = new ArrayList();
	bool kill = false;
	string uid;
	
	/// <summary>
	/// Cleared by the first level card clicked and set again only at the end of loadGallery, so one
	/// reload must finish before another card click is acted on.
	/// </summary>
	bool canClick = true;
	int tooltipX = 0, tooltipY = 0, tooltipW = 0, tooltipH = 0;

	string clickMessage = "click to load level and Add To Favourites";

	string check_level_count = "http://games.example/circuitdefenders/levels/getlevelcount_20.asp";
	string levelgallery = "http://games.example/circuitdefenders/levels/getgallery_20.asp";
	userLevelDetails tLevel;

	
	/// <summary>
	/// The gallery request starts at once and runs alongside the fade-in; the pulsing OptFade loop
	/// starts only after the fade-in has finished.
	/// </summary>
	public IEnumerator Start ()
	{
		uid = PlayerPrefs.GetString("userid");
		if(GameManager.Demo)
			clickMessage = "Purchase Full Version to play User Levels";

		StartCoroutine(loadGallery());

		yield return StartCoroutine(doFader("IN"));

		StartCoroutine(OptFade());
	}

	
	
	/// <summary>
	/// Loops forever: ramps opt_fader up to 1 at 2 units per second, drops it to 0.8, ramps down
	/// past 0.2, then resets it to 0 and starts again.
	/// </summary>
	public IEnumerator OptFade() {
		while(true) {
			while(opt_fader < 1) {
				yield return null;
				opt_fader += Time.deltaTime*2;
			}
			opt_fader = 0.8f;
			
			while(opt_fader > 0.2f) {
				yield return null;
				opt_fader -= Time.deltaTime*2;
			}
			opt_fader = 0;
		}
	}
	
	
	
	/// <summary>
	/// The grid origin is recomputed at the start of every OnGUI pass, so these initial values only
	/// hold until the first frame with levels.
	/// </summary>
	int x = Screen.width/2 - 290, y = Screen.height/2 - 190, cntr = 0;
	userLevelDetails uLevel;
	string nm;
	public void OnGUI()
	{
		GUI.skin = mySkin;
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), menu_background);//gfx
		GUI.Box(new Rect(Screen.width/2 - 310,Screen.height/2-230,620,425), "User Level Gallery :: "+levelstext, "D_BOXFRAME_WHITE");//gfx
	
		// While a page is loading, every control drawn before the later GUI.enabled changes is
		// greyed out, including the level cards.
		if(readyPage)
			GUI.enabled = true;
		else
			GUI.enabled = false;
	
		// Cards are 131x180 and placed 150 px apart, four per row. After the fourth card x returns
		// to the left edge and y moves down 190, so eight cards fill two rows.
		if(userLevels.Count > 0) {
			x = (Screen.width/2 - 290);
			y = (Screen.height/2 - 190);
			cntr = 0;
			for(int a=0;a<userLevels.Count;a++) {
				uLevel = (userLevelDetails)userLevels[a];
				
				// The player's own levels get a green label with no button. Other players' levels
				// get a blue unload button if already a favourite, or a load button otherwise.
				if(uid != uLevel.lUserid) {
					if(uLevel.lFav) {
						if(GUI.Button (new Rect(x,y,131,180), new GUIContent("", "click to unload level and Remove From Favourites"), "galleryItemBlue") && canClick == true) {
							canClick = false;
							if(GameManager.instance.can_sfx())
								audio.Play();
							// In the demo the click still uses up canClick and plays the sound,
							// but no request is sent.
							if(!GameManager.Demo)
								StartCoroutine(unLoadUserLevel(uLevel.lID));
						}
					}
					else {
						if(GUI.Button (new Rect(x,y,131,180), new GUIContent("", clickMessage), "galleryItemBack") && canClick == true) {
							canClick = false;
							if(GameManager.instance.can_sfx())
								audio.Play();
							if(!GameManager.Demo)
								StartCoroutine(loadUserLevel(uLevel.lID));
						}
					}
				}
				else
					GUI.Label(new Rect(x,y,131,180), new GUIContent("", "Your Level"), "galleryItemGreen");
				
				GUILayout.BeginArea(new Rect(x,y,131,180));
				GUILayout.BeginVertical();
				GUILayout.BeginHorizontal();
				GUILayout.Space(5);
				GUILayout.Label(uLevel.lThumbnail, GUILayout.Width(131), GUILayout.Height(100));
				GUILayout.EndHorizontal();

				nm = uLevel.lName;
				// Names longer than 17 characters are cut to their first 17 characters so they fit
				// the 120 px label.
				if(nm.Length > 17)
					nm = uLevel.lName.Substring(0, 17);
				GUILayout.Label(nm.ToUpper(), "Gallery_11pt", GUILayout.Width(120));
				GUILayout.Label("By: "+uLevel.lOwner.ToUpper(), "Gallery_10pt", GUILayout.Width(120));
				GUILayout.Label("Downloaded: "+uLevel.lDownloads.ToString()+"x", "Gallery_10pt", GUILayout.Width(120));
				
				// lRating was rounded from the server's float in loadGallery and is used directly
				// as an index into rating.
				GUILayout.Label(rating[uLevel.lRating], "buttonEmpty");
				GUILayout.EndVertical();
				GUILayout.EndArea();
				
				cntr++;
				x += 150;
				
				if(cntr == 4) {
					x = (Screen.width/2 - 290);
					y += 190;
				}
			}
		}
	
		if(loadinglevels)
			GUI.Label(new Rect(Screen.width/2 - 290,Screen.height/2 - 30,580,20), loadinglevelsstatus, "labelC");

		
		GUILayout.BeginArea(new Rect(Screen.width/2 - 290, Screen.height/2 + 200, 580, 40));
		GUILayout.BeginHorizontal();

		// Paging moves eight entries at a time. Previous is enabled only past the first page, and
		// Next only while another entry exists beyond this page. For example, with recs 20 and
		// filterNumber 16, 24 < 20 is false, so Next is disabled.
		if(filterNumber > 0 && readyPage)
			GUI.enabled = true;
		else
			GUI.enabled = false;
	
		if(GUILayout.Button("Previous", GUILayout.Width(90), GUILayout.Height(30))) {
			if(GameManager.instance.can_sfx())
				audio.Play();
			filterNumber -= 8;
			StartCoroutine(loadGallery());
		}
		
		if((filterNumber+8) < recs && readyPage)
			GUI.enabled = true;
		else
			GUI.enabled = false;
	
		if(GUILayout.Button("Next", GUILayout.Width(90), GUILayout.Height(30))) {
			if(GameManager.instance.can_sfx())
				audio.Play();
			filterNumber += 8;
			StartCoroutine(loadGallery());
		}

		if(readyPage)
			GUI.enabled = true;

		GUILayout.FlexibleSpace();

		// In the demo the selection button stays disabled, so only "All Levels" can be shown.
		if(GameManager.Demo)
			GUI.enabled = false;

		if(GUILayout.Button(selectionList[GameManager.userGallerySelection], GUILayout.Width(140), GUILayout.Height(30))) {
			if(GameManager.instance.can_sfx())
				audio.Play();
			// Cycles All, Mine and Favourites, wraps back to 0, and jumps to the first page
			// because the result set changes.
			GameManager.userGallerySelection++;
			if(GameManager.userGallerySelection > (selectionList.Length-1))
				GameManager.userGallerySelection = 0;
			filterNumber = 0;
			StartCoroutine(loadGallery());
		}
		
		if(readyPage)
			GUI.enabled = true;

		GUILayout.FlexibleSpace();

		// With no levels the sort button is replaced by a Refresh, enabled once the page is ready,
		// so the player can retry after a server error.
		if(levels > 0) {
			if(GUILayout.Button(filterList[GameManager.userGalleryFilter], GUILayout.Width(140), GUILayout.Height(30))) {
				if(GameManager.instance.can_sfx())
					audio.Play();
				// Cycles through the five sort orders in filterList and returns to the first page.
				GameManager.userGalleryFilter++;
				if(GameManager.userGalleryFilter > (filterList.Length-1))
					GameManager.userGalleryFilter = 0;
				filterNumber = 0;
				StartCoroutine(loadGallery());
			}
		}
		else {
			GUI.enabled = readyPage;
			if(GUILayout.Button("Refresh", GUILayout.Width(140), GUILayout.Height(30))) {
				if(GameManager.instance.can_sfx())
					audio.Play();
				StartCoroutine(loadGallery());
			}
		}

	
		GUILayout.FlexibleSpace();

		// Main menu is always enabled, even while a page is still loading.
		GUI.enabled = true;

		if(GUILayout.Button("MAIN MENU", GUILayout.Width(90), GUILayout.Height(30))) {
			if(GameManager.instance.can_sfx())
				audio.Play();
			// The fade-out started here and the one inside gotoLevel both animate the same fader
			// field.
			StartCoroutine(doFader("OUT"));
			StartCoroutine(gotoLevel("menu"));
		}
		
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
		
		
		if(GUI.tooltip.Length > 0) {
			// Width is estimated at 7 px per character, so the 10-character "Your Level" gets a 70
			// px box.
			tooltipW = (7 * GUI.tooltip.Length);
			tooltipH = 20;
			// The box sits to the right of the cursor on the left half of the screen and to its
			// left on the right half, so it stays on screen.
			if(Input.mousePosition.x < Screen.width/2)
				tooltipX = (int)(Input.mousePosition.x + 5);
			else
				tooltipX = (int)(Input.mousePosition.x - tooltipW - 5);
			
			// Input.mousePosition counts y from the bottom while GUI counts from the top, hence
			// Screen.height minus y. The box goes below the cursor in the upper half and above it
			// in the lower half.
			if(Input.mousePosition.y > Screen.height/2)
				tooltipY = (int)(Screen.height - Input.mousePosition.y + 15);
			else
				tooltipY = (int)(Screen.height - Input.mousePosition.y - 30);

			Color c = GUI.color;
			c.a = 0.75f;
			GUI.color = c;
			GUI.Label(new Rect(tooltipX, tooltipY, tooltipW, tooltipH), GUI.tooltip, "tooltip");
		}
	
		// auto intro / outro fader switch
		if(fader > 0) {
			Color c2 = GUI.color;
			c2.a = fader;
			GUI.color = c2;
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), menu_background_glow);
		}
	}


	/// <summary>
	/// Sends the player id and level id and waits at most about 6 seconds. A response that arrives
	/// without error is handed to fileIO.wwwload. Success or failure, the gallery is then reloaded
	/// so the card's favourite state is refreshed.
	/// </summary>
	public IEnumerator loadUserLevel(int levelid) {
		string url = "http://games.example/circuitdefenders/levels/getuserlevel_22.asp";
		
		WWWForm form = new WWWForm();
		form.AddField("userid", PlayerPrefs.GetString("userid"));
		form.AddField("levelid", levelid);
		
		WWW www = new WWW(url, form);
		float wwwTimeout = 0;
		// wait for result
		while(!www.isDone && wwwTimeout < 6) {
			wwwTimeout += Time.deltaTime;
			yield return null;
		}
		if(www.isDone && www.error == null)
			fileIO.wwwload(www.data, "no");
		else
			print("Could not load gallery level");
		
		www = null;
		form = null;
		
		StartCoroutine(loadGallery());
	}
	
	/// <summary>
	/// Posts a "minus" action for this level. Only after a response without error does it remove
	/// entries with that id from GameManager.s3Levels. Either way it ends with a gallery reload.
	/// </summary>
	public IEnumerator unLoadUserLevel(int levelid) {
		string url = "http://games.example/circuitdefenders/levels/setfav_20.asp";
		
		WWWForm form = new WWWForm();
		form.AddField("userid", PlayerPrefs.GetString("userid"));
		form.AddField("levelid", levelid);
		form.AddField("action", "minus");
		
		WWW www = new WWW(url, form);
		float wwwTimeout = 0;
		// wait for result
		while(!www.isDone && wwwTimeout < 6) {
			wwwTimeout += Time.deltaTime;
			yield return null;
		}
		
		if(www.isDone && www.error == null) {
			LevelDetails lDetails;
			for(int i=0;i<GameManager.s3Levels.Count;i++) {
				lDetails = (LevelDetails)GameManager.s3Levels[i];
				if(lDetails.lID == levelid) {
					GameManager.s3Levels.RemoveAt(i);
				}
			}
		}
		else
			print("Could not clear gallery level");
		
		www = null;
		form = null;
		
		StartCoroutine(loadGallery());
	}

	
	/// <summary>
	/// Waiting for the end of the frame lets the current OnGUI pass finish before userLevels is
	/// cleared.
	/// </summary>
	public IEnumerator loadGallery() {
		yield return new WaitForEndOfFrame();
		debugText = "Loading gallery...\n";
		loadinglevels = true;
		// Disabling the page here greys out the cards and paging buttons until this reload
		// finishes.
		readyPage = false;
		loadinglevelsstatus = "ACCESSING QUAMELIN GAME SERVER";
		
		float get_level_count_timeout = 0;
		
		string url = check_level_count;
		userLevels.Clear();
		
		WWWForm form1 = new WWWForm();
		form1.AddField("userid", PlayerPrefs.GetString("userid"));
		form1.AddField("sortfilter", GameManager.userGalleryFilter);
		form1.AddField("selectionfilter", GameManager.userGallerySelection);
		form1.AddField("mine", "all");
		form1.AddField("levelversion", GameManager.levelversion);
		
		// get requested level number of files
		debugText += "Getting Level Count\n";
		WWW www = new WWW(url, form1);
		
		// wait for result
		while(!www.isDone && get_level_count_timeout < 10) {
			get_level_count_timeout += Time.deltaTime;
			yield return null;
		}
		
		// check for errors
		if(www.error == null && www.isDone) {
			if(www.data != null) {
				// A non-numeric body counts as no levels.
				int.TryParse(www.data, out levels);
				recs = levels;
				debugText += recs + " levels found\n";
			}
			else {
				debugText += "no levels found\n";
				levels = 0;
				loadinglevelsstatus = "NO LEVELS FOUND";
				yield return new WaitForSeconds(1);
			}
		}
		else {
			levels = 0;
			debugText += "Error getting to S3 server to get level count!\n";
			loadinglevelsstatus = "ERROR ACCESSING QUAMELIN GAME SERVER";
			
			yield return new WaitForSeconds(1);
		}
		www = null;
		form1 = null;
		

		// get the files
		if(levels > 0) {
			int maxnum = 0;
			
			// maxnum is the 1-based end of this page. For example, with 20 levels and filterNumber
			// 16 it is 20, giving "(17 - 20) of 20 Levels".
			if(levels > (filterNumber+8))
				maxnum = filterNumber+8;
			else
				maxnum = levels;

			loadinglevelsstatus = "LOADING THUMBNAILS " +(filterNumber+1) + " - "+maxnum;
			levelstext = "(" +(filterNumber+1) + " - "+maxnum+") of "+levels+" Levels";
			debugText += "going to grab: "+levelstext;
		
			WWWForm form = new WWWForm();
			form.AddField("userid", PlayerPrefs.GetString("userid"));
			form.AddField("levelversion", GameManager.levelversion);
			form.AddField("level_num", filterNumber);
			form.AddField("level_count", maxnum);
			form.AddField("sortfilter", GameManager.userGalleryFilter);
			form.AddField("selectionfilter", GameManager.userGallerySelection);
			
			www = new WWW(levelgallery, form);
			
			float wwwTimeout = 0;
			// wait for result
			while(!www.isDone && wwwTimeout < 10) {
				wwwTimeout += Time.deltaTime;
				yield return null;
			}
			if(www.error == null && www.isDone) {
				if(www.data != null) {
					debugText += "clearing user levels array\n";

					string[] newLevelRows = www.data.Split('\n');
					
					debugText += "have new level data\n";

					// The last piece after splitting is skipped, so a body ending in a newline
					// does not produce an empty row.
					for(int nl=0;nl<(newLevelRows.Length-1);nl++) {
						string[] newLevelDetails = newLevelRows[nl].Split('|');
						debugText += "splitting new level data\n";
						// A row with missing fields or non-numeric values is skipped.
						int id, downloads, fav; float rate;
						// Fields in order are id, name, owner, downloads, rating, favourite flag
						// and owner id. The rating is parsed with the invariant culture, so a
						// decimal point is accepted whatever the device locale.
						if(newLevelDetails.Length < 7 || !int.TryParse(newLevelDetails[0], out id) || !int.TryParse(newLevelDetails[3], out downloads) || !float.TryParse(newLevelDetails[4], NumberStyles.Float, CultureInfo.InvariantCulture, out rate) || !int.TryParse(newLevelDetails[5], out fav))
							continue;
						
						userLevelDetails lDtls = new userLevelDetails();
						lDtls.lID = id;
						lDtls.lName = newLevelDetails[1];
						lDtls.lOwner = newLevelDetails[2];
						lDtls.lDownloads = downloads;
						lDtls.lRating = Mathf.RoundToInt(rate);
						lDtls.lFav = (fav == 0) ? false : true;
						lDtls.lUserid = newLevelDetails[6];
						// Each card shows the loading texture until its thumbnail coroutine
						// replaces it.
						lDtls.lThumbnail = thumbnailLoading;

						userLevels.Add(lDtls);

						// The list index and level id are passed so the thumbnail can find its
						// card later and check it is still the same level.
						StartCoroutine(getThumbnail(userLevels.Count-1, lDtls.lID));
						
						debugText += "levelid "+newLevelDetails[0] + " done!\n";
					}

					System.GC.Collect();
				}
				else {
					levels = 0;
					loadinglevelsstatus = "NO LEVELS FOUND";
					yield return new WaitForSeconds(1);
				}
			}
			else {
				debugText += "error accessing S3 server to grab level data\n";
				loadinglevelsstatus = "ERROR ACCESSING QUAMELIN GAME SERVER";
				yield return new WaitForSeconds(2);
			}

			www = null;
			form = null;

			loadinglevels = false;
			readyPage = true;
		}
		else {
			levels = 0;
			loadinglevelsstatus = "NO NEW USER LEVELS FOUND";
			yield return new WaitForSeconds(1);
			readyPage = true;
		}
		
		canClick = true;
	}
	

	/// <summary>
	/// Waits up to 5 seconds for the thumbnail. If the download is not done, or the body contains
	/// "found", the card gets imageNA instead of the image.
	/// </summary>
	public IEnumerator getThumbnail(int s3level, int levelid) 
	{
		float timeout = 5.0f;
		string fileURL = "http://games.example/circuitdefenders/levels/thumbnails/jpg/level_"+levelid+".jpg";
		Texture2D screenshotTexture = new Texture2D(130,100);
		WWW screenshotWWW = new WWW (fileURL);
		while (!screenshotWWW.isDone && (timeout > 0)) 
		{
			timeout -= Time.deltaTime;
			yield return null;
		}
		if (screenshotWWW.isDone) 
		{
			// The list may have been cleared or refilled by a newer loadGallery. The index bound
			// and id match keep a late image off the wrong card.
			if(userLevels.Count > s3level) {
				tLevel = (userLevelDetails)userLevels[s3level];
				if(tLevel.lID == levelid) {
					if(screenshotWWW.data.IndexOf("found") == -1) {
						screenshotWWW.LoadImageIntoTexture(screenshotTexture);
						tLevel.lThumbnail = screenshotTexture;
					}
					else
						tLevel.lThumbnail = imageNA;
					
					// The changed entry is written back into the list so the next OnGUI pass shows
					// it.
					userLevels[s3level] = tLevel;
				}
			}
		}
		else {
			if(userLevels.Count > s3level) {
				tLevel = (userLevelDetails)userLevels[s3level];
				if(tLevel.lID == levelid) {
					tLevel.lThumbnail = imageNA;
					userLevels[s3level] = tLevel;
				}
			}
		}
		
		screenshotWWW = null;
		screenshotTexture = null;
	}


	/// <summary>
	/// The overlay moves at 2 units per second, so either direction takes about half a second. Any
	/// value other than "IN" or "OUT" does nothing.
	/// </summary>
	public IEnumerator doFader(string dir) {
		if(dir == "IN") {
			fader = 1;
			while(fader > 0) {
				fader -= Time.deltaTime*2;
				yield return null;
			}
		}
		else if(dir == "OUT") {
			fader = 0;
			while(fader < 1) {
				fader += Time.deltaTime*2;
				yield return null;
			}
		}
	}

	
	/// <summary>
	/// Scene cases load a new scene once the fade-out has finished. The option cases set
	/// GameManager flags and fade back in without changing scene.
	/// </summary>
	public IEnumerator gotoLevel(string level) {
		yield return StartCoroutine(doFader("OUT"));
	
		switch(level) {
			case "scores":
			Application.LoadLevel("_Scores");
			break;
			
			case "menu":
			Application.LoadLevel("_Title");
			break;
			
			case "levelbuilder":
			Application.LoadLevel("_LevelBuilder");
			break;
			
			case "sandbox":
			Application.LoadLevel("_Sandbox");
			break;
			
			case "gameoptions":
			GameManager.opt_gameoptions = true;
			yield return StartCoroutine(doFader("IN"));
			break;
			
			
			case "instructions":
			GameManager.opt_instructions = true;
			yield return StartCoroutine(doFader("IN"));
			break;
			
			
			case "revmenu":
			GameManager.opt_instructions = false;
			GameManager.opt_gameoptions = false;
			yield return StartCoroutine(doFader("IN"));
			break;
		}
	}
	
}
