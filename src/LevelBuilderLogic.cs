/*
 * Runs a track editor that loads a saved level into the scene, draws its path, checks the layout
 * every frame, and uploads it with two screenshots. Awake rebuilds map pieces and path points from
 * the selected saved level, and drawWP turns the points into numbered markers and road strips.
 * Update redraws whenever the point count changes and rebuilds the error list that blocks saving.
 * uploadlevel captures the view, encodes a large and a small JPEG, and posts the level data. Only
 * after the server returns an id does it start UploadPNG once per image. The fields numSaveStatus,
 * showGUI and showSaveStatus carry progress between these coroutines and Update.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang;

[Serializable()]
public class LevelBuilderLogic : MonoBehaviour
{
	public Texture2D pngImage;
	public string guiHover = String.Empty;
	
	public bool showGUI = true;
	public bool showSaveStatus = false;
	/// <summary>
	/// Save progress value: 1 once capture starts, 5 before the data post, 10 after it succeeds,
	/// then counted up to 100 by UploadPNG and reset to 0; negative values let Update switch the
	/// GUI on and off with the selection.
	/// </summary>
	public int numSaveStatus = 0;
	public string saveError = String.Empty;

	public Transform mySelectedItem;
	public Transform myNewItem;
	public Transform wpoint;

	public int newLevelStyle = 1;

	public bool help = false;
	public GameObject grid;
	public Material baseRoadMaterial;
	public GameObject roadRenderer;
	public Texture2D[] style1_images;
	public Texture2D[] style1_images_o;
	public Transform[] style1_objects;
	public string helpTextMessage = "Level Editor Help";

	/// <summary>
	/// Holds boxed Vector3 path points with y fixed at 1; index 0 is the start and the last entry
	/// is the end of the circuit.
	/// </summary>
	public ArrayList wayPoints = new ArrayList();
	/// <summary>
	/// Holds mapItem records; a spawned piece's mapElement.myNum is its 1-based position in this
	/// list.
	/// </summary>
	public ArrayList mapElements = new ArrayList();
	/// <summary>
	/// Point count at the last draw; starting at -1 means it differs from any real count, so Update
	/// redraws on its first frame when editing.
	/// </summary>
	public int numWP = -1;
	
	public Transform bluetooth;
	public Transform cpu;
	private Transform final_cpu;
	private Transform final_bt;
	public int num_issues = 0;
	public string issues = String.Empty;
	
	/// <summary>
	/// Layers tested against the path capsules in checkIntersecting; -1 selects every layer.
	/// </summary>
	public LayerMask intersectMark = -1;
	/// <summary>
	/// Layers tested against the trimmed segment lines in checkIntersectingWP.
	/// </summary>
	public LayerMask intersectMarkWP =-1;
	public int boardColour = 0;
	public GameBoardHelp board;
	
	public void Awake ()
	{
		help = false;
		
		// With -1 nothing is loaded and the editor starts with an empty path and no pieces.
		if(GameManager.levelToEdit != -1) // load level data if we have selected an already made level to edit..
		{
			LevelDetails l = (LevelDetails)GameManager.s3Levels[GameManager.levelToEdit];
			
			boardColour = l.lColor;
			board.swapMaterial(boardColour);
			
			// Entries are separated by '|'; each point is "x,z" and each piece is
			// "x,z,rotation,name".
			string[] waypoints = l.lWaypoints.Split('|');
			string[] l_mapElements = l.lMapElements.Split('|');
						
			if(l_mapElements.Length > 0) // spawn all the element objects into the scene
			{
				for(int i = 0; i < l_mapElements.Length; i++)
				{
					string[] thisElement = l_mapElements[i].Split(',');
					
					// Entries without exactly four fields are skipped. A piece is spawned only
					// when its name matches a prefab in style1_objects, so unknown names load
					// nothing.
					if(thisElement.Length == 4)
					{
						for(int j = 0; j < style1_objects.Length; j++)
						{
							if(thisElement[3] == style1_objects[j].name)
							{
								Vector3 p = new Vector3(UnityBuiltins.parseFloat(thisElement[0]), 0, UnityBuiltins.parseFloat(thisElement[1]));					
								Transform myItem = (Transform)GameObject.Instantiate(style1_objects[j], p,Quaternion.identity);
								
								mapItem n = new mapItem();
								n.mPosition = p;
								// Rotation is read as a whole number of degrees and applied only
								// to the y axis.
								n.mRotation = UnityBuiltins.parseInt(thisElement[2]);
								
								Vector3 angles = myItem.transform.localEulerAngles;
								angles.y = n.mRotation;
								myItem.transform.localEulerAngles = angles;
								n.mItemName = style1_objects[j].name;
								
								this.mapElements.Add(n);
								
								mapElement a = myItem.GetComponent("mapElement") as mapElement;
								// Read after the Add, so the first piece gets 1, the second 2, and
								// so on.
								a.myNum = this.mapElements.Count;
								myItem.gameObject.layer = 14;
							}
						}
					}
				}
			}
			
			// A string that splits into a single entry is ignored, so at least two entries are
			// needed before any point loads.
			if(waypoints.Length > 1) // draw all the waypoint locations
			{
				for(int i = 0; i < waypoints.Length; i++)
				{
					string[] thisPoint = waypoints[i].Split(',');
					
					if(thisPoint.Length == 2)
					{
					// y is forced to 1, the same height SpawnWP uses.
					Vector3 wp = new Vector3(UnityBuiltins.parseFloat(thisPoint[0]), 1, UnityBuiltins.parseFloat(thisPoint[1]));
					this.wayPoints.Add(wp);
					}
				}			
			}			
			
			drawWP();
		}
	}

	public void Update ()
	{
		// The GUI is tied to the selection only while numSaveStatus is negative, so a save in
		// progress keeps its own showGUI setting.
		if(numSaveStatus < 0) { if (mySelectedItem) { showGUI = false; } else { showGUI = true; }	}		
		
		// Only runs when editing a saved level. For example, after SpawnWP adds a fourth point,
		// the count is 4 and numWP is 3, so everything is destroyed and redrawn.
		if(this.wayPoints.Count != numWP && GameManager.levelToEdit != -1)  // remove waypoint labels and road object and redraw everything on change
		{
			killWP();
			drawWP();
		}
		
		// The list is rebuilt from scratch each frame, and a save should go ahead only while
		// num_issues stays 0.
		if(this.wayPoints.Count > 1) // show any errors with the layout - prevent saving until fixed
		{
			num_issues = 0;
			issues = "Error List\n----------";
			
			if(Vector3.Distance((Vector3)this.wayPoints[0],(Vector3)this.wayPoints[this.wayPoints.Count - 1]) < 12)
			{
				num_issues += 1;
				issues += "\nError: Start and End points of the circuit are too close together.";
			}
			
			if(checkIntersecting())
			{
				num_issues += 1;
				issues += "\nError: Component intersecting circuit path.";
			}
			
			if(checkIntersectingWP())
			{
				num_issues += 1;
				issues += "\nError: Circuit join intersecting circuit path.";
			}
			
			// component and waypoint start and end
			for(int i = 0; i < this.mapElements.Count; i++)
			{
				mapItem m = (mapItem)this.mapElements[i];
				
				// Each piece can add up to two errors, one per end, so three pieces near the start
				// give three entries.
				if(Vector3.Distance((Vector3)this.wayPoints[0],m.mPosition) < 5)
				{
					num_issues += 1;
					issues += "\nError: Component too close to path starting position";	
				}
				
				if(Vector3.Distance((Vector3)this.wayPoints[this.wayPoints.Count - 1],m.mPosition) < 5)
				{
					num_issues += 1;
					issues += "\nError: Component too close to path ending position";	
				}
			}
			
			// check waypoint vs. start position
			for(int i = 1; i < this.wayPoints.Count; i++)
			{
				if(Vector3.Distance((Vector3)this.wayPoints[0],(Vector3)this.wayPoints[i]) < 10)
				{
				num_issues += 1;
				issues += "\nError: Circuit join too close to path starting position";	
				// Setting i past the end stops the loop, so this check adds at most one error.
				i = 999;
				}
			}
			
			// check waypoint vs. end position
			for(int i = 0; i < this.wayPoints.Count - 1; i++)
			{
				if(Vector3.Distance((Vector3)this.wayPoints[this.wayPoints.Count - 1],(Vector3)this.wayPoints[i]) < 10)
				{
				num_issues += 1;
				issues += "\nError: Circuit join too close to path ending position";	
				i = 999;
				}
			}			
			
			if(num_issues > 0)
			{
				issues += "\n--------------------------------------------------------\nYou must fix these errors before you can save your level";
			}
		}
	}
	
	public bool checkIntersecting()
	{
		// Tests each pair of neighbouring points as a capsule of radius 1.5, so any collider
		// within 1.5 units of a segment counts.
		for(int i = 0; i < this.wayPoints.Count - 1; i++) // check a capsule for each waypoint segment
		{
			if(Physics.CheckCapsule((Vector3)this.wayPoints[i],(Vector3)this.wayPoints[i + 1],1.5f,intersectMark))
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Casts a line along each segment, trimmed at both ends so the markers at the joins are not
	/// hit by their own segment.
	/// </summary>
	public bool checkIntersectingWP()
	{
		for(int i = 0; i < this.wayPoints.Count - 1; i++) // cast a line for each waypoint segment
		{
			RaycastHit tempHit = new RaycastHit();
			Vector3 s = (Vector3)this.wayPoints[i];
			Vector3 e = (Vector3)this.wayPoints[i + 1];
			float dist = Vector3.Distance(s,e);
			// This is a vector of length 2 along the segment. For example, s at x 0 and e at x 10
			// gives dist 10 and factor (2,0,0), so the line runs from x 2 to x 8.
			Vector3 factor = (e - s) / (dist / 2);
			
			Vector3 newS = s + factor;
			Vector3 newE = e - factor;
			  		
			Debug.DrawLine(newS,newE,Color.white);
			
			if (Physics.Linecast(newS,newE,out tempHit,intersectMarkWP) ) {
		       return true;
		   }
		}
		
		return false;
	}
	
	public void killWP()
	{
		GameObject[] waypointObjects = GameObject.FindGameObjectsWithTag("waypoint");
  
		foreach (GameObject waypointObject in waypointObjects) 
		{
			GameObject.Destroy(waypointObject);
		}
		
		GameObject[] roadObjects = GameObject.FindGameObjectsWithTag("lb_road");
	
		foreach (GameObject roadObject in roadObjects) 
		{
			// Each road owns a material copied in drawWP, so the material is destroyed along with
			// the object.
			GameObject.Destroy(roadObject.renderer.material);
			GameObject.Destroy(roadObject);
		}
	}
	
	/// <summary>
	/// Rebuilds the visuals from wayPoints. It places one marker per point, numbered from 1, and
	/// one road strip between each pair of neighbours, so n points give n markers and n - 1 strips.
	/// </summary>
	public void drawWP()
	{
		killWP();
		// Setting numWP to 0 stops Update from redrawing an empty path every frame.
		if(this.wayPoints.Count == 0) { numWP = 0; return; }
		
		int i = 0;
		
		for(i = 0; i < (this.wayPoints.Count - 1); i++)
		{
			Transform n = (Transform)GameObject.Instantiate(this.wpoint, (Vector3)this.wayPoints[i], Quaternion.identity);
			Waypoint o = n.gameObject.GetComponent("Waypoint") as Waypoint;
			o.myNum = i + 1;
			n.name = "WayPoint_" + i;
			
			// For example, an 8 unit segment gives 4, so the texture repeats four times along it.
			float textureVar = Vector3.Distance((Vector3)this.wayPoints[i],(Vector3)this.wayPoints[i + 1]) / 2; // half the length - as the texture is 2 texture and has a 2 texture movement dest..
			GameObject road;
		
			road = (GameObject)GameObject.Instantiate(this.roadRenderer, Vector3.zero, Quaternion.identity);
			LineRenderer lineRenderer = (LineRenderer)road.GetComponent(typeof(LineRenderer));
			// Each strip gets its own material copy so its texture scale does not change the other
			// strips.
			lineRenderer.renderer.material = new Material(baseRoadMaterial);
			lineRenderer.renderer.material.mainTextureScale = new Vector2(textureVar,1);
			lineRenderer.SetVertexCount(2);
			lineRenderer.SetPosition(0, (Vector3)this.wayPoints[i]);
			lineRenderer.SetPosition(1, (Vector3)this.wayPoints[i + 1]);
		}
		
		// After the loop i equals Count - 1, so this places the marker for the last point, which
		// has no strip after it.
		Transform m = (Transform)GameObject.Instantiate(this.wpoint, (Vector3)this.wayPoints[i], Quaternion.identity);
		Waypoint k = m.gameObject.GetComponent("Waypoint") as Waypoint;
		k.myNum = i + 1;
		m.name = "WayPoint_" + i;
		
		// Matching numWP to the count stops Update from redrawing again until a point is added or
		// removed.
		numWP = this.wayPoints.Count;
	}
	
	/// <summary>
	/// Adds a point and its marker only. The strips appear when Update sees the changed count, and
	/// only while editing a saved level.
	/// </summary>
	public void SpawnWP(Vector3 where)
	{
		where.y = 1;
		wayPoints.Add(where);
		Transform n = (Transform)GameObject.Instantiate(this.wpoint, where, Quaternion.identity);
		Waypoint o = n.gameObject.GetComponent("Waypoint") as Waypoint;
		o.myNum = this.wayPoints.Count;
	}
	
	/// <summary>
	/// Needs at least two points in wp, because it reads wp[1] and wp[Count - 2]. wp and me are
	/// serialised into the upload, and levelNum picks the GameManager level record that receives
	/// the server id.
	/// </summary>
	public IEnumerator uploadlevel(int levelNum, ArrayList wp, ArrayList me)
	{ 
		this.showGUI = false;
		this.grid.active = false; // remove the grid lines - for screengrab
		
		this.numSaveStatus = 1;
		// Waits one frame so the scene renders without GUI and grid before the capture.
		yield return null;
		
		if(this.showGUI == false) // only capture a gui free shot
		{
			// Puts the cpu model at the end point facing the previous point, and the bluetooth
			// model at the start facing the second point, so both show in the screenshot.
			final_cpu = (Transform)GameObject.Instantiate(this.cpu,(Vector3)wp[wp.Count - 1],Quaternion.identity);
			final_cpu.transform.LookAt((Vector3)wp[wp.Count - 2]);
			final_bt = (Transform)GameObject.Instantiate(this.bluetooth,(Vector3)wp[0],Quaternion.identity);
			final_bt.transform.LookAt((Vector3)wp[1]);
			
			// ReadPixels must run after rendering finishes, or the grab could hold a part-drawn
			// frame.
			yield return new WaitForEndOfFrame();
			
			Texture2D pngScreenshotTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
			pngScreenshotTexture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
			pngScreenshotTexture.Apply();
			yield return null;
			
			Texture2D thumbnail = null;
			
			thumbnail = TextureResize(pngScreenshotTexture,640,480,true);
			
			int i = 0;
			int j = 0;
			
			// Paints a 1 pixel white frame on the outermost rows and columns.
			for(i = 0; i < thumbnail.height; i++) // add white border to the image
			{
				thumbnail.SetPixel(thumbnail.width - 1,i,Color.white);
				thumbnail.SetPixel(0,i,Color.white);	
			}	
			for(j = 0; j < thumbnail.width; j++)
			{
				thumbnail.SetPixel(j,thumbnail.height - 1,Color.white);	
				thumbnail.SetPixel(j,0,Color.white);	
			}			
			
			thumbnail.Apply();
		
			JPGEncoder highEncoder = new JPGEncoder(thumbnail, 75);
			// Encoding is polled once per frame instead of blocking until it is done.
			while (!highEncoder.isDone) { yield return null; }
			Destroy(thumbnail);
			
			// The small image is resized from the full screenshot again, not from the large one.
			thumbnail = TextureResize(pngScreenshotTexture,133,100,true);
			
			for(i = 0; i < thumbnail.height; i++)
			{
				thumbnail.SetPixel(thumbnail.width - 1,i,Color.white);
				thumbnail.SetPixel(0,i,Color.white);	
			}	
			for(j = 0; j < thumbnail.width; j++)
			{
				thumbnail.SetPixel(j,thumbnail.height - 1,Color.white);	
				thumbnail.SetPixel(j,0,Color.white);	
			}			
			
			thumbnail.Apply();
			
			JPGEncoder lowEncoder = new JPGEncoder(thumbnail, 75);
			while (!lowEncoder.isDone) { yield return null; }
			
			Destroy(pngScreenshotTexture);
			Destroy(thumbnail);
			
			showSaveStatus = true;	
			
			LevelDetails l = (LevelDetails)GameManager.s3Levels[levelNum];

			WWWForm form = new WWWForm();
			
			form.AddField("levelid",l.lID);		
			form.AddField("userid",l.lSerial);		
			form.AddField("username",l.lOwner);
			form.AddField("levelname",l.lName);
			form.AddField("levelshow",l.lUploaded);
			form.AddField("levelcolour",l.lColor);
			form.AddField("levelversion",l.lVersion);
			form.AddField("levelzoom",l.lZoom);

			// Download count and date are sent only when a temp date string is present.
			if (GameManager.temp_date.Length > 0)
			{
				form.AddField("downloads",GameManager.temp_downloads);
				form.AddField("leveldate",GameManager.temp_date);
			}
			
			string data = "\n";
			
			string temp_lData = string.Empty; // assemble lWaypoints data
			
			for (i = 0; i < wp.Count; i++) 
			{
				Vector3 thisVec3  = (Vector3)wp[i];
				// Each point becomes "x@z" plus a newline; y is dropped because it is always 1
				// here.
				temp_lData += thisVec3.x + "@" + thisVec3.z +data;
			}	
			temp_lData += "ENDWP";
			
			string temp_MapData = string.Empty; // assemble map element data
			
			for (i = 0; i < me.Count; i++) 
			{
				mapItem thisItem = (mapItem)me[i];
				// Each piece becomes "x@z@rotation@name" plus a newline.
				temp_MapData += thisItem.mPosition.x + "@" + thisItem.mPosition.z + "@" + thisItem.mRotation + "@" + thisItem.mItemName + data;			
			}				
			temp_MapData += "ENDMAP";
			
			this.numSaveStatus = 5;

			form.AddField("ldata",temp_lData);
			form.AddField("mdata",temp_MapData);

			WWW upload1 = new WWW("http://levels.example/circuitdefenders/levels/uploadlevel_15.asp",form);

			yield return upload1;
			
			if (upload1.error != null) 
			{
				print(upload1.error);
				this.saveError = "Problem Uploading Level Data";
			} 
			else 
			{		
				this.numSaveStatus = 10;
				
				// The response body is parsed as the level's id, and that id names both images.
				l.lID = UnityBuiltins.parseInt(upload1.data);
				GameManager.s3Levels[levelNum] = l;			
					
				this.StartCoroutine(UploadPNG( highEncoder.GetBytes(), l.lID.ToString(),"high" ));
				
				yield return null;
				
				this.StartCoroutine(UploadPNG( lowEncoder.GetBytes(), l.lID.ToString(),"low" )); // upload to server
				
				yield return null;
			}
			
			// Runs on both failure and success, so the placed models are removed and the grid
			// comes back either way.
			Destroy(final_cpu.gameObject);
			Destroy(final_bt.gameObject);
		
			this.grid.active = true; // add the grid lines back
		
			upload1 = null;				
		}
		else
		{
			print("Cannot remove gui for screen grab");
		}
	}
	
	/// <summary>
	/// Posts one JPEG as "level_&lt;id&gt;.jpg" with a size tag. It waits until progress reaches 1
	/// or about 15 seconds pass, raising numSaveStatus by one per frame up to 100.
	/// </summary>
	public IEnumerator UploadPNG (byte[] imagedata, string levelid,string isize) 
	{
		float tWait = 0;
		WWWForm form = new WWWForm();
						
		string fileVar = "level_" + levelid + ".jpg";
		
		form.AddField("action","Upload Image");
		form.AddField("size",isize);
		form.AddBinaryData("fileUpload",imagedata, fileVar,"image/jpeg");
		
		WWW upload = new WWW("http://levels.example/circuitDefenders/levels/uploadlevelimage_22.php",form);
		
		
		while (upload.progress < 1 && tWait < 15) 
		{ 
			yield return null; 
			tWait += Time.deltaTime;
			if(this.numSaveStatus < 100) { this.numSaveStatus += 1; }
		}
		
		// A timeout leaves isDone false, so it is reported as a failure like a network error.
		if ((upload.error == null) && (upload.isDone == true)) 
		{
			if(upload.data.Length > 2) { print(upload.data); }
			// Shows 100 briefly, then hides the status and brings back the GUI.
			this.numSaveStatus = 100;
			yield return new WaitForSeconds( 0.2f );
			this.showSaveStatus = false;
			this.showGUI = true;
			
			this.numSaveStatus = 0;
		} 
	else 
		{
			this.saveError = "Problem Uploading Level Thumbnail, Please try again!";
		}
	}
	
	/// <summary>
	/// Returns false if any listed substring appears in word, true otherwise. IndexOf is
	/// case-sensitive, and some entries carry spaces, so they only match next to word boundaries.
	/// </summary>
	public bool checkBadnames(string word)
	{
		UnityScript.Lang.Array badness = new UnityScript.Lang.Array();
		badness[0] = "fuck";
		badness[1] = "cunt";
		badness[2] = "asshole";
		badness[3] = "bitch";
		badness[4] = "shtoop";
		badness[5] = "slut";
		badness[6] = "whore"; 
		badness[7] = "cock";
		badness[8] = "pussylicker";
		badness[9] = "fart";
		badness[10] = "slag";
		badness[11] = "rooter";
		badness[12] = "suck";
		badness[13] = "tits";
		badness[14] = " bum";
		badness[15] = "shlong";
		badness[16] = "slag";
		badness[17] = " poo ";
		badness[18] = "shit";
		badness[19] = "piss";
		badness[20] = "urine";
		badness[21] = "diareaha";
		badness[22] = "turd";
		badness[23] = "gonads";
		badness[24] = "clitorous";
		badness[25] = "labia";
		badness[26] = "crap";
		badness[27] = "wanker";
		badness[28] = "arse ";
		badness[29] = "fanny";
		badness[30] = "sperm";
		badness[31] = "sprog";
		badness[32] = " cum ";
		badness[33] = "phuck";
		badness[34] = "phuk";
		badness[35] = " suk ";
		badness[36] = " suks ";
		badness[37] = "jism";
		badness[38] = "dick";
		badness[39] = "penis";
		badness[40] = "carnalingus";
		badness[41] = "cunilingus";
		badness[42] = "testicles";
		badness[43] = "rectum";
		badness[44] = "gooch";
		badness[45] = "poofter";
		badness[46] = " gay ";
		badness[47] = "lesbian";
		badness[48] = "homosexual";
		badness[49] = "pillowbiter";
		badness[50] = "donutpuncher";
		badness[51] = "urinate";
		badness[52] = "f u c k";
		badness[53] = "c u n t";
		badness[54] = " cock";
		badness[55] = "cock ";
		badness[56] = " cock";	
		badness[57] = " fuk";
		badness[58] = " fuc";
		badness[59] = "fuk ";
		badness[60] = "fuc ";
		badness[61] = "poobum";
		badness[62] = " arse";
		badness[63] = "FUCK";
		badness[64] = "FUCK BUSH";
		badness[65] = "Bitch";
		
		for(int x = 0; x < badness.length; x++)
		{
			int y = word.IndexOf((string)badness[x]);
			
			if(y > -1)
			{
				return false;
			}
		}
		
		return true; 
	}
	
	/// <summary>
	/// Resizes by bilinear sampling: each target pixel maps back to a fractional source position
	/// and blends the four surrounding source pixels.
	/// </summary>
	public static Texture2D TextureResize (Texture2D texture, int newWidth, int newHeight, bool apply) 
	{
   		Texture2D result = new Texture2D (newWidth, newHeight);
   		// Source pixels per target pixel. For example, a 1000 pixel wide source shrunk to 640
   		// gives 1.5625.
   		Vector2 textureScaleFactor = new Vector2 ((texture.width + 0f) / (newWidth + 0f), (texture.height + 0f) / (newHeight + 0f));
   		Vector2 currentPixelPosition = new Vector2(0, 0);
   		Vector2 point1 = new Vector2(0, 0);
   		Vector2 point2 = new Vector2(1, 1);
   		int x0; int y0;
   		int x1; int y1;
   		Color c00; Color c10;
   		Color c01; Color c11;
   		float top; float bottom;
   		float red; float green;
   		float blue; float alpha;
   		Color[] pixelMap = texture.GetPixels ();
   		// Fetched only to get an array of the right size, which the loop then overwrites in full.
   		Color[] newPixelMap = result.GetPixels ();
		for (int x = 0; x < newWidth; x++) 
		{
			for (int y = 0; y < newHeight; y++) 
			{
		       	x0 = (int)Mathf.Floor (x * textureScaleFactor.x); 
		       	y0 = (int)Mathf.Floor (y * textureScaleFactor.y);
		       	x1 = x0 + 1;
		       	// On the last column or row there is no next pixel, so that neighbour repeats the
		       	// current one.
		       	if(x1 >= texture.width) x1 = x0; // edge case
		       	y1 = y0 + 1;
		       	if (y1 >= texture.height) y1 = y0; // edge case
		       	// Fractional part of the source position. For example, x 3 times 1.5625 is 4.6875,
		       	// so x0 is 4 and the fraction is 0.6875.
		       	currentPixelPosition = new Vector2(x * textureScaleFactor.x - x0, y * textureScaleFactor.y - y0);
		       	// Weight of the lower neighbour. In that example column 4 gets 0.3125 and column 5
		       	// gets 0.6875.
		       	point1 = point2 - currentPixelPosition;
		       	// Pixel arrays are row-major, so a pixel's index is row times width plus column.
		       	c00 = pixelMap [y0 * texture.width + x0];
		       	c10 = pixelMap [y0 * texture.width + x1];
		       	c01 = pixelMap [y1 * texture.width + x0];
		       	c11 = pixelMap [y1 * texture.width + x1];
		       	top = point1.x * c00.b + currentPixelPosition.x * c10.b;
		       	bottom = point1.x * c01.b + currentPixelPosition.x * c11.b;
		       	blue = point1.y * top + currentPixelPosition.y * bottom;

		       	top = point1.x * c00.g + currentPixelPosition.x * c10.g;
		       	bottom = point1.x * c01.g + currentPixelPosition.x * c11.g;
		       	green = point1.y * top + currentPixelPosition.y * bottom;

		       	top = point1.x * c00.r + currentPixelPosition.x * c10.r;
		       	bottom = point1.x * c01.r + currentPixelPosition.x * c11.r;
		       	red = point1.y * top + currentPixelPosition.y * bottom;

		       	top = point1.x * c00.a + currentPixelPosition.x * c10.a;
		       	bottom = point1.x * c01.a + currentPixelPosition.x * c11.a;
		       	alpha = point1.y * top + currentPixelPosition.y * bottom;
				newPixelMap [y * result.width + x] = new Color (red, green, blue, alpha);
			}
		}
   		result.SetPixels (newPixelMap);
   		if (apply) result.Apply ();
   		
   		return result;
	}		
}
