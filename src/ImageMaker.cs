/*
 * Fetches user-made levels from a web gallery, rebuilds each one in the scene and saves a
 * screenshot of it as a PNG named after the level's id. Start runs loadGallery, which reads a
 * level count, then a newline-separated list of ids, and for each id with no image yet calls
 * uloadUserLevel, whose response uwwwloadlevel parses into a LevelDetails appended to userLevels.
 * Start then walks userLevels by setting selectedLevel, calling showLevel to rebuild roads,
 * scenery, the two end markers and the camera framing, and calling saveImage. showLevel replaces
 * its three parent objects on each call, so one level's objects are built at a time.
 */
using System;
using System.IO;
using UnityEngine;
using System.Collections;
using UnityScript.Lang;

[Serializable]
public class ImageMaker : MonoBehaviour
{
	/// <summary>
	/// Road prefabs: a circle is placed on each waypoint but the last, and a straight piece is
	/// stretched from each waypoint to the next.
	/// </summary>
	public Transform Gravel_Road_Straight;
	public Transform Gravel_Road_Circle;
	
	/// <summary>
	/// Scenery prefabs, matched by their name against the fourth field of each map element entry.
	/// </summary>
	public Transform[] style1_objects;

	/// <summary>
	/// Placed on the last waypoint, facing the one before it.
	/// </summary>
	public Transform cpu;
	/// <summary>
	/// Placed on the first waypoint, facing the second.
	/// </summary>
	public Transform bluetooth;
	
	/// <summary>
	/// Per-level parents, re-cloned from mapE and roadE on every showLevel call; roadElementParent
	/// holds the circles, roadElementParentC the straights, mapElementParent the scenery and
	/// markers.
	/// </summary>
	public Transform  mapElementParent;
	public Transform roadElementParent;
	public Transform roadElementParentC;
	public Transform mapE;
	public Transform roadE;
	/// <summary>
	/// Index into userLevels that showLevel reads; Start sets it before each call.
	/// </summary>
	public int selectedLevel = 0;

	public Camera myCamera;	

	/// <summary>
	/// Vector3 road points at y = 1, kept between levels and only refilled when a level has more
	/// than two waypoint entries.
	/// </summary>
	public UnityScript.Lang.Array wayPoints = new UnityScript.Lang.Array();
	public UnityScript.Lang.Array newWayPoints = new UnityScript.Lang.Array();

	public GameBoardHelp board;
	
	String[] wp;
	String[] mp;
	
	/// <summary>
	/// Holds the LevelDetails parsed by uwwwloadlevel, in download order.
	/// </summary>
	public System.Collections.ArrayList userLevels = new System.Collections.ArrayList();

	System.Collections.ArrayList roadArrayBits = new System.Collections.ArrayList();
	
	/// <summary>
	/// The download loops time out by summing Time.deltaTime, which stays 0 while timeScale is 0,
	/// so the scale is reset here.
	/// </summary>
	public void Awake()
	{ 
		Time.timeScale = 1f;
		Screen.showCursor = true;
	}
	
	/// <summary>
	/// Levels are shot one by one: the whole gallery downloads first, then each level is built and
	/// captured before the next replaces it.
	/// </summary>
	public IEnumerator Start()
	{
		yield return StartCoroutine(loadGallery());
		
		print("Level Count: " + userLevels.Count);
		
		for(int g = 0; g < userLevels.Count; g++)
		{
			selectedLevel = g;
			// showLevel runs synchronously; yielding its bool result just waits one frame.
			yield return showLevel();
			
			LevelDetails ld = (LevelDetails)userLevels[selectedLevel];
			
			print("Take SnapShot of level... " + ld.lID);
			// Objects removed with Destroy only disappear at the end of a frame, so this extra
			// frame lets the old level vanish and the new one render before the capture.
			yield return null;
			
			yield return StartCoroutine(saveImage(ld.lID.ToString()));
		}	
	}

	public bool exists(String filename)
	{
		if(System.IO.File.Exists(filename))return true;
		else return false;
	}
	
	/// <summary>
	/// Builds the level at selectedLevel and frames the orthographic camera on it; needs at least
	/// two parsed waypoints, since the markers index the last two and the first two.
	/// </summary>
	public bool showLevel()
	{
		LevelDetails ld = (LevelDetails)userLevels[selectedLevel];
		
		board.swapMaterial(ld.lColor);
		
		// Destroy is deferred, so old parents linger until the frame ends; the fields are pointed
		// at fresh clones straight away.
		if(roadElementParent)        GameObject.Destroy(roadElementParent.gameObject);
		if(roadElementParentC)        GameObject.Destroy(roadElementParentC.gameObject);
		if(mapElementParent)        GameObject.Destroy(mapElementParent.gameObject);
		
		roadElementParent = GameObject.Instantiate(roadE, Vector3.zero, Quaternion.identity) as Transform;
		roadElementParentC = GameObject.Instantiate(roadE, Vector3.zero, Quaternion.identity) as Transform;
		mapElementParent = GameObject.Instantiate(mapE, Vector3.zero, Quaternion.identity) as Transform;
		
		//path to build
		if(ld.lWaypoints.Length > 0)wp = ld.lWaypoints.Split("|"[0]); 
		else wp = new String[] { String.Empty };
		
		// map element string
		if(ld.lMapElements.Length > 0)mp = ld.lMapElements.Split("|"[0]);
		else mp = new String[] { String.Empty };
		
		//place scenery objects
		if(mp.Length > 0)
		{
			// Entries have the form "x,z,angle,name"; the name is compared against every scenery
			// prefab and the first match is used.
			float objectCount = style1_objects.Length;
			
			for(int i = 0; i < mp.Length; i++)
			{
				String[] objParms = mp[i].Split(","[0]);
				
				//must have exactly 4 parts
				if(objParms.Length != 4)continue;
				
				//not a blank line
				if(objParms.Length == 4)
				{
					Vector3 objPosition = Vector3.zero;
					
					// Drops a trailing carriage return (character 13) left by CRLF data so the
					// name can match a prefab name.
					String lastChar = objParms[3].Substring(objParms[3].Length - 1, 1);
					Int32 charAsInt = Convert.ToInt32(lastChar[0]);
					
					//is the last char a new line char
					if(charAsInt == 13)objParms[3] = objParms[3].Substring(0, objParms[3].Length - 1);
					
					for(int t = 0; t < objectCount; t++)
					{
						if(objParms[3] == style1_objects[t].name)
						{
							objPosition = new Vector3(UnityBuiltins.parseFloat(objParms[0]),0,UnityBuiltins.parseFloat(objParms[1]));
							
							Transform objRef = GameObject.Instantiate(style1_objects[t], objPosition, Quaternion.identity) as Transform;
							
							// The placement indicators, the mapElement component and the collider
							// are removed so only the visible model stays in the shot.
							objRef.transform.Find("placementBad").renderer.enabled = false;
							objRef.transform.Find("placementGood").renderer.enabled = false;
							
							GameObject.Destroy(objRef.GetComponent("mapElement"));
							GameObject.Destroy(objRef.transform.Find("placementBad").gameObject);
							GameObject.Destroy(objRef.transform.Find("placementGood").gameObject);
						
							GameObject.Destroy(objRef.collider);
							
							// The third field is the yaw in degrees, parsed as an integer.
							Int32 turnAmount = UnityBuiltins.parseInt(objParms[2]);
							
							Vector3  tmp = objRef.transform.localEulerAngles;
							tmp.y = turnAmount;
						
							objRef.transform.localEulerAngles = tmp;
							
							// Parenting makes the object go with its parent on the next rebuild
							// and move with it during centering.
							objRef.parent = mapElementParent;
							break;
						}
					}
						
				}
			}
		}
		
		// Waypoint strings from uwwwloadlevel end with '|', so "1,2|3,4|" splits into three
		// entries, passes this check and yields two points; the empty last entry splits into one
		// part and is skipped below.
		if(wp.Length > 2)
		{
			wayPoints.Clear();
			
			for(int i = 0; i < wp.Length; i++)
			{
				String[] xy = wp[i].Split(","[0]);
		
				//check for crappy data 
				if(xy.Length == 2)
				{
					Vector3 tmp = new Vector3(UnityBuiltins.parseFloat(xy[0]), 1, UnityBuiltins.parseFloat(xy[1]));
					wayPoints.Add(tmp);
				}
			}
		}
		
		// Each straight sits 0.0005 higher than the one before, so overlapping pieces never share
		// a height.
		float roadHeight = 0.001f;
		
		//place map layout circles and straits
		for(int i = 0; i < wayPoints.Count-1; i++)
		{
			Transform circPartRef = GameObject.Instantiate(Gravel_Road_Circle,     (Vector3)wayPoints[i],    Quaternion.identity)         as Transform;
			Vector3 circlePosition = circPartRef.transform.position;
			circlePosition.y = 0.02f;
			circPartRef.transform.position = circlePosition;
			
			GameObject.Destroy(circPartRef.collider);
			circPartRef.parent = roadElementParent;
		
			// Segment length in world units divided by 10; a gap of 20 gives 2, and the z scale
			// below becomes 2 × 0.314 = 0.628.
			float dist = Vector3.Distance((Vector3)wayPoints[i], (Vector3)wayPoints[i+1 ]) / 10;
			
			Transform partRef = GameObject.Instantiate(Gravel_Road_Straight,     (Vector3)wayPoints[i],     Quaternion.identity)     as Transform;
			GameObject.Destroy(partRef.collider);
			
			Vector3 partPosition = partRef.transform.position;
			partPosition.y = roadHeight;
			partRef.transform.position = partPosition;
			
			
			Vector3 scl = partRef.transform.localScale;
			scl.z = dist * 0.314f;
			partRef.transform.localScale = scl;
			

			Vector3 lk = (Vector3)wayPoints[i+1];
			lk.y = 0.01f;
		    // LookAt turns the straight's z axis toward the next waypoint, which is why the length
		    // goes into the z scale.
		    partRef.transform.LookAt(lk);
		
			roadHeight += 0.0005f;
			
			partRef.parent = roadElementParentC;
		}
	
		//place command point
		Transform CommandPoint = GameObject.Instantiate(cpu, (Vector3)wayPoints[(wayPoints.Count - 1)], Quaternion.identity)    as Transform;
 		// Zeroing the x angle afterwards removes any pitch from LookAt and keeps only the turn.
 		CommandPoint.transform.LookAt((Vector3)wayPoints[(wayPoints.Count - 2)]);
		
		int CommandPointTurnAmount = 0;
		Vector3  commandPointAngles = CommandPoint.transform.localEulerAngles;
		commandPointAngles.x = CommandPointTurnAmount;
		CommandPoint.transform.localEulerAngles = commandPointAngles;
		CommandPoint.parent = mapElementParent;
		
		//place bluetooth transponder
		Transform ops = GameObject.Instantiate(bluetooth,     (Vector3)wayPoints[0],     Quaternion.identity)     as Transform;
		ops.transform.LookAt((Vector3)wayPoints[1]);
		
		int bluetoothTurnAmount = 0;
		Vector3  bluetoothAngles = ops.transform.localEulerAngles;
		bluetoothAngles.x = bluetoothTurnAmount;
		ops.transform.localEulerAngles = bluetoothAngles;
		ops.parent = mapElementParent;
		
		// The extent and center GameManager holds after the road bounds are saved; after the map
		// bounds the larger extent is kept and the two centers are averaged, so road center
		// (10,20) and map center (0,10) give (5,15).
		boundsMaker roadBounds = ((boundsMaker)roadElementParentC.GetComponent("boundsMaker"));
		if(roadBounds)roadBounds.makeBounds();
		
		// grab the highest extend between the two
		float ext = GameManager.camBounds;
		
		Vector3 def = GameManager.camCenter;

		roadBounds = null;
		roadBounds = ((boundsMaker)mapElementParent.GetComponent("boundsMaker"));
		if(roadBounds)roadBounds.makeBounds();

		if(ext > GameManager.camBounds) GameManager.camBounds = ext;

		GameManager.camCenter.z = (GameManager.camCenter.z + def.z) / 2;
		GameManager.camCenter.x = (GameManager.camCenter.x + def.x) / 2;

		// No level is framed tighter than an orthographic half-height of 35.
		if(GameManager.camBounds < 35)GameManager.camBounds = 35;
		
		// move to center 
	 	Vector3 newPos = roadElementParent.position;
		// Each parent is shifted by minus the combined center in x and z, which puts the level's
		// center at the world origin.
		newPos.z = (roadElementParent.position.z) - GameManager.camCenter.z;
		roadElementParent.position = newPos;
		
		newPos = roadElementParent.position;
		newPos.x = (roadElementParent.position.x) - GameManager.camCenter.x;
		roadElementParent.position = newPos;

		newPos = roadElementParentC.position;
		newPos.z = (roadElementParentC.position.z) - GameManager.camCenter.z;
		roadElementParentC.position = newPos;

		newPos = roadElementParentC.position;
		newPos.x = (roadElementParentC.position.x) - GameManager.camCenter.x;
		roadElementParentC.position = newPos;
		
		newPos = mapElementParent.position;
		newPos.z = (mapElementParent.position.z) - GameManager.camCenter.z;
		mapElementParent.position = newPos;

		newPos = mapElementParent.position;
		newPos.x = (mapElementParent.position.x) - GameManager.camCenter.x;
		mapElementParent.position = newPos;
		

		// For an orthographic camera this is half the visible height, so the largest extent fits
		// vertically.
		myCamera.orthographicSize = GameManager.camBounds;

		// snap to center
		newPos =myCamera.transform.position;
		// Only the camera's x is moved, to the origin where the level now sits. Its y and z stay as
		// set in the scene.
		newPos.x = 0;
		myCamera.transform.position = newPos;
	
		return true;
	}
	
	/// <summary>
	/// Posts the id, waits up to about ten seconds of game time, then parses the response; on error
	/// or timeout nothing is added to userLevels.
	/// </summary>
	public IEnumerator uloadUserLevel(int levelid)
	{
		String url = "http://games.example/circuitdefenders/levels/getuserlevel_15_all.asp";
		
		WWWForm form = new WWWForm();
		form.AddField("levelid",levelid);
			
		WWW www = new WWW(url, form);
		
		float tt = 0;
		
		while (!www.isDone && tt < 10)
		{
			tt += Time.deltaTime;
			yield return null;
		}

		if (www.error != null || !www.isDone)
		{
			print("Could not load gallery level");
		}
		else yield return uwwwloadlevel(www.data);
		
		//clear the memory!
		www = null;
		form = null;

		yield break;
	}
	
	/// <summary>
	/// Turns "true" or "false" (any case, spaces trimmed) into 1 or 0 and parses anything else as
	/// an integer, so " True " gives 1 and "2" gives 2; non-numeric text throws FormatException.
	/// </summary>
	static Int32 parseFlag(String value)
	{
		Boolean flag;
		if(Boolean.TryParse(value.Trim(), out flag)) return flag ? 1 : 0;
		return Int32.Parse(value.Trim());
	}
	
	/// <summary>
	/// Expects lines: id, uploaded, version, owner, serial, name, ban, zoom, color, then "x@z"
	/// waypoint lines up to one containing ENDWP, then map lines up to one containing ENDMAP;
	/// returns true after appending to userLevels, null otherwise.
	/// </summary>
	public object uwwwloadlevel(String data)
	{
		try
		{
			LevelDetails tmp = new LevelDetails();

			String[] sr = null;
			
			//break it up by new line chars  as level details are first with a trailing new line char
			sr = data.Split("\n"[0]);
			
			if(sr.Length == 0)MonoBehaviour.print("No data in string");
			else
			{
				if(data.Length > 0)
				{
					String line = null;
					
					tmp.lFilename = "web";
					   
					line =sr[0];
					if(line != null)tmp.lID =UnityBuiltins.parseInt(line);
					
					line =sr[1];
					if(line != null)tmp.lUploaded =parseFlag(line);
					
					line =sr[2];
					if(line != null)tmp.lVersion = line;
					
					line =sr[3];
					if(line != null)tmp.lOwner = line;
					
					line =sr[4];
					if(line != null)tmp.lSerial = line; 
					
					line =sr[5];
					if(line != null)tmp.lName = line;
					
					line =sr[6];
					if(line != null)tmp.lBan = parseFlag(line) != 0;
					
					line =sr[7];
					if(line != null)tmp.lZoom = UnityBuiltins.parseInt(line);
					
					line =sr[8];
					if(line != null)tmp.lColor =UnityBuiltins.parseInt(line);
					
					//way points
					String way = String.Empty;
					Int32 cntr = 0;
					
					// line still holds the color line, so the loop runs at least once; cntr counts
					// waypoint lines, putting ENDWP at index 9 + cntr.
					while(line.IndexOf("ENDWP") == -1)
					{
						line =sr[9 + cntr];
						
						if(line.IndexOf("ENDWP") == -1)
						{
							String[] temp_way = line.Split("@"[0]);
							// "3@4" becomes "3,4|", keeping the trailing separator that
							// showLevel's waypoint check counts on.
							way = way + temp_way[0] + "," + temp_way[1] + "|";		
							cntr++;
						}
					}
					
					tmp.lWaypoints = way;
					
					//map elements like trees and city
					String map = String.Empty;
					Int32 mcntr = 0;
					while(line.IndexOf("ENDMAP") == -1)
					{
						// Map lines start right after ENDWP: with two waypoints at indexes 9 and
						// 10 and ENDWP at 11, cntr is 2 and the first map line is index 12.
						line =sr[10 + cntr + mcntr];
						
						if(line.IndexOf("ENDMAP") == -1)
						{
							String[] temp_map = line.Split("@"[0]);
							
							// "x@z@angle@name" is kept as is; a three-part "x@z@name" gets the
							// angle "0 " inserted, which parseInt reads as 0.
							if(temp_map.Length == 4)map = map + temp_map[0] + "," + temp_map[1] + "," + temp_map[2] + "," + temp_map[3] + "|";		
							else map = map + temp_map[0] + "," + temp_map[1] + ",0 ," + temp_map[2] + "|";
							
							mcntr++;
						}
					}
					
					if(map.Length > 0 && (map.Substring(map.Length - 1 , 1) == "|"))
						map = map.Substring(0, map.Length-1);
					
					tmp.lMapElements = map;
					
					tmp.lFav = 0;
					userLevels.Insert(userLevels.Count, tmp);
		
					return true;
				}
				else
				{
					MonoBehaviour.print("No data found in www.data");
					return null;
				}
			}
		}
		catch(Exception)       
		{
			Debug.Log("internal error!");
			GameManager.debugtext += "internal error!\n";
			return null;
		}
		
		return null;
	}
	
	/// <summary>
	/// Clears userLevels, then fetches the count and the id list one after the other, each with a
	/// ten-second timeout; the id list is only requested when the count is positive.
	/// </summary>
	public IEnumerator loadGallery()
	{
		MonoBehaviour.print("Loading gallery");
	
		float tt = 0;
		userLevels.Clear();
		
		// fetch the number of levels
		String url = "http://games.example/circuitdefenders/levels/getlevelcount_15_all.asp";

		MonoBehaviour.print("Getting Level Count");
		WWW www = new WWW(url);

		while (!www.isDone && tt < 10)
		{
			tt += Time.deltaTime;
			yield return null;
		}
			
		Int32 levelcount = 0;
			
		if (www.error != null || !www.isDone)
		{
			levelcount = 0;
			MonoBehaviour.print("Error getting to S3 server to get level count!");
		
		}else if(www.isDone)
		{
			if(www.data != null)
			{
					levelcount = UnityBuiltins.parseInt(www.data);
					MonoBehaviour.print(levelcount + " levels found");
			}
			else
			{
				MonoBehaviour.print("no levels found");
				levelcount = 0;
			}
		}
			
		www = null;
		
		if(levelcount > 0)
		{
			url = "http://games.example/circuitdefenders/levels/getgallery_15_all.asp";

			WWW www2 = new WWW(url);
			
			tt = 0;
			
			while (!www2.isDone && tt < 10)
			{
				tt += Time.deltaTime;
				yield return null;
			}

			if (www2.error != null || !www2.isDone)
			{
				MonoBehaviour.print("error accessing S3 server to grab level data");
			}else if(www2.data != null)
			{
				String[] sr = www2.data.Split("\n"[0]);
				// The last element is skipped, which is the empty entry a trailing newline leaves.
				for(int i = 0; i < sr.Length - 1; i++)
				{
					//only load the level  if the thumbnail arn't already loaded
					if(!exists("/users/levelbuilder/desktop/level_images/high/level_" + sr[i] + ".png"))
					{
						MonoBehaviour.print("Loading level data for id: " + sr[i]);
						yield return StartCoroutine(uloadUserLevel(UnityBuiltins.parseInt(sr[i])));						
					}
					else MonoBehaviour.print("Thumbnail already exists for id: " + sr[i]);
				}
			}
			
			www2 = null;
		 }
		
		yield break;
	}
	
	/// <summary>
	/// Bilinear resampling: each target pixel maps back to a fractional source position and blends
	/// the four surrounding source pixels by their distance.
	/// </summary>
	public static Texture2D TextureResize (Texture2D texture, Int32 newWidth, Int32 newHeight, Boolean apply)
	{
		// copy Texture2D without attributes
		Texture2D result = new Texture2D(newWidth, newHeight); 
		
		Vector2 textureScaleFactor = new Vector2((texture.width + 0f) / (newWidth + 0f), (texture.height + 0f) / (newHeight + 0f));
		
		Vector2 NewXY	= new Vector2(0f,0f);
		Vector2 t_passXY = new Vector2(0,0);
		Vector2 v_passXY = new Vector2(1,1);
		
		Int32 t = 0;
		Int32 v = 0;
		Int32 r = 0;
		Int32 s = 0;
		
		Color PXA	= new Color();
		Color PXB   = PXA;
		Color PXC = PXA;
		Color PXD = PXA;
		
		float red   = 0;
		float green = 0;
		float blue  = 0;
		float alpha = 0;
		
		float B1 = 0;
		float B2 = 0;
		
		Color[] textureColors = texture.GetPixels();
		Color[]	resultArray   = result.GetPixels();
		
		for (int x = 0; x < newWidth; x++) 
		{
			for (int y = 0; y < newHeight; y++) 
			{
				// t and v are the source pixel below the mapped position; r and s are its right
				// and upper neighbours, clamped to t and v at the last column or row.
				t = (Int32)Mathf.Floor((x * textureScaleFactor.x));
				v = (Int32)Mathf.Floor((y * textureScaleFactor.y));
				r = t+1; if(r >= texture.width) r = t;
				s = v+1; if(s >= texture.height) s = v;
				// Fractional weights: shrinking width 4 to 2 gives factor 2, and x = 1 maps to
				// 2.0, copying source column 2; growing width 2 to 4 gives 0.5, and x = 1 maps to
				// 0.5, an even mix of columns 0 and 1.
				NewXY			= new Vector2((x * textureScaleFactor.x) - t, (y * textureScaleFactor.y) - v);
				t_passXY		= v_passXY - NewXY;
				
				PXA				= textureColors[v * texture.width + t];
				PXB				= textureColors[v * texture.width + r];
				PXC				= textureColors[s * texture.width + t];
				PXD				= textureColors[s * texture.width + r];
				
				B1 = (t_passXY.x * PXA.b) + (NewXY.x  * PXB.b);
				B2 = (t_passXY.x * PXC.b) + (NewXY.x  * PXD.b);
				blue = (t_passXY.y * (B1 + 0)) + (NewXY.y  * (B2 + 0));
				
				B1 = (t_passXY.x * PXA.g) + (NewXY.x  * PXB.g);
				B2 = (t_passXY.x * PXC.g) + (NewXY.x  * PXD.g);
				green = (t_passXY.y * (B1 + 0)) + (NewXY.y  * (B2 + 0));
				
				B1 = (t_passXY.x * PXA.r) + (NewXY.x  * PXB.r);
				B2 = (t_passXY.x * PXC.r) + (NewXY.x  * PXD.r);
				red = (t_passXY.y * (B1 + 0)) + (NewXY.y  * (B2 + 0));
				
				B1 = (t_passXY.x * PXA.a) + (NewXY.x  * PXB.a);
				B2 = (t_passXY.x * PXC.a) + (NewXY.x  * PXD.a);
				alpha = (t_passXY.y * (B1 + 0)) + (NewXY.y  * (B2 + 0));
				
				resultArray[y * result.width + x] = new Color(red, green, blue, alpha);
			}
		}
		
		result.SetPixels(resultArray);
		
		// When apply is false the pixels stay on the CPU side until the caller applies them.
		if (apply) result.Apply();
		
		return result;
	}
	
	public IEnumerator saveImage(String id)
	{
		// ReadPixels reads the current render target, which is only complete after the frame has
		// rendered.
		yield return new WaitForEndOfFrame();
		   
		Int32 width = Screen.width;
		Int32 height = Screen.height;
		
		// RGB24 has no alpha channel, so the PNG stores only color.
		Texture2D image = new Texture2D(width, height, TextureFormat.RGB24, false);
		
		// get the screen shot
		image.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		image.Apply();
	   
	   //  encode to png
		Byte[] pngShot = null;
		pngShot = image.EncodeToPNG();
		
		// clean up memory
		GameObject.Destroy(image);
	   
		// save out the file
		System.IO.File.WriteAllBytes("/users/levelbuilder/desktop/level_images/high/level_" + id + ".png", pngShot);
		
		yield break;
	}
}
