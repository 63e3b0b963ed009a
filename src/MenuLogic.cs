/*
 * Rebuilds a level preview whenever GameManager.levelToPlay changes. It destroys and recreates the
 * road and map containers, then parses the level's pipe-separated waypoint and map-element
 * strings. It places decorations, road pieces and endpoint models, then shifts everything by
 * GameManager.camCenter and sizes the orthographic camera. Awake clamps a too-large index to the
 * last level, while Update reacts only to in-range indices.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityScript.Lang;

[System.Serializable]
public class MenuLogic : MonoBehaviour
{
	public Transform Gravel_Road_Straight; // the same gravel road from game logic
	public Transform Gravel_Road_Circle; // the same gravel road from game logic
	public Transform[] style1_objects; // array of the same objects in the environment prefab
	public Transform cpu; // model of cpu
	public Transform bluetooth; // the bluetooth prefab
	
	public Transform mapElementParent;
	public Transform roadElementParent;
	public Transform roadElementParentC;
	public Transform mapE;
	public Transform roadE;
	
	public int selectedLevel = 0;
	
	public UnityScript.Lang.Array wayPoints = new UnityScript.Lang.Array();
	public UnityScript.Lang.Array newWayPoints = new UnityScript.Lang.Array();
	
	public Camera myCamera;
	public GameBoardHelp board;
	private string[] wp,mp;
	
	private ArrayList roadArrayBits = new ArrayList();
	
	public void Awake() {
		Time.timeScale = 1.0f;
		Screen.showCursor = true;
		GameManager.temp_date = "";
		// Both branches need at least one level, so with none loaded nothing is shown. For
		// example, with 5 levels and levelToPlay 7, level 4 is selected and written back.
		if (GameManager.levelToPlay < GameManager.s3Levels.Count && GameManager.s3Levels.Count > 0) {
			selectedLevel = GameManager.levelToPlay;
			showLevel();
		} else if (GameManager.levelToPlay > (GameManager.s3Levels.Count - 1) && GameManager.s3Levels.Count > 0) {
			selectedLevel = GameManager.s3Levels.Count - 1;
			GameManager.levelToPlay = selectedLevel;
			showLevel();			
		}
	}
	
	public void Update() {
		// Comparing against selectedLevel rebuilds the preview only once per change.
		if (GameManager.levelToPlay < GameManager.s3Levels.Count && GameManager.s3Levels.Count > 0 && GameManager.levelToPlay != selectedLevel) {
			selectedLevel = GameManager.levelToPlay;
			showLevel();
		}
	}
	
	public void showLevel() {
		
		LevelDetails a = (LevelDetails) GameManager.s3Levels[selectedLevel];
		board.swapMaterial(a.lColor);
		
		// All three containers are destroyed and recreated, so no pieces from the previous level
		// remain.
		if (roadElementParent)
			Destroy(roadElementParent.gameObject);
		
		if (roadElementParentC)
			Destroy(roadElementParentC.gameObject);
		
		if (mapElementParent)
			Destroy(mapElementParent.gameObject);
		
		roadElementParent = (Transform) Instantiate(roadE,Vector3.zero,Quaternion.identity);
		roadElementParentC = (Transform) Instantiate(roadE,Vector3.zero,Quaternion.identity);
		mapElementParent = (Transform) Instantiate(mapE,Vector3.zero,Quaternion.identity);
		
		// An empty string becomes a single empty entry, which the map parser skips because it
		// lacks four fields.
		if (a.lWaypoints.Length > 0)
			wp = a.lWaypoints.Split("|"[0]); // get all the waypoints in the array!!			
		else
			wp = new string[]{""};
		
		if (a.lMapElements.Length > 0)
			mp = a.lMapElements.Split("|"[0]); // get all the map elements in the array
		else
			mp = new string[]{""};
		
		int elementsLength = style1_objects.Length;
		
		if (mp.Length > 0) {
		for (int l = 0; l < mp.Length; l++) { 
			// Each map element is x,z,rotation,name; for example "12.5,-3,90,name" places that
			// prefab at (12.5,0,-3), turned 90 degrees about y.
			string[] t = mp[l].Split(',');
				if (t.Length != 4) {
					} else {
				if (t.Length == 4) {
					// A trailing character with code 13 (carriage return) is cut from the name so
					// it can equal a prefab name.
					string q = t[3].Substring(t[3].Length -1,1);
					  
					int c = System.Convert.ToInt32(q[0]);  
					if (c == 13)
						t[3] = t[3].Substring(0,t[3].Length -1);				
					
					// The first prefab whose name matches is cloned; unmatched names place
					// nothing.
					for (int e = 0; e < elementsLength; ++e) {
						if (t[3] == style1_objects[e].name) {
						
							Vector3 p1 = new Vector3(UnityBuiltins.parseFloat(t[0]) , 0, UnityBuiltins.parseFloat(t[1]));
							Transform k = (Transform) Instantiate(style1_objects[e],p1,Quaternion.identity);
							// The copy is stripped of both placement markers, its mapElement
							// component and its collider, leaving a static decoration.
							k.transform.Find("placementBad").renderer.enabled = false;
							k.transform.Find("placementGood").renderer.enabled = false;
							Destroy (k.GetComponent("mapElement"));
							Destroy (k.transform.Find("placementBad").gameObject);
						    Destroy (k.transform.Find("placementGood").gameObject);
							Destroy (k.collider);
							int r = UnityBuiltins.parseInt(t[2]);
							Vector3 angles = k.transform.localEulerAngles;
							angles.y = r;
							k.transform.localEulerAngles = angles;
							
							k.parent = mapElementParent;
							break;
						}
					}
				}
			}
		}
		}
		
		// Waypoints are rebuilt only when there are more than two entries; otherwise wayPoints
		// keeps its previous contents. Each valid entry is x,z at height 1, and entries without
		// exactly two fields are skipped.
		if (wp.Length > 2) {
			wayPoints.Clear();
			for (int i = 0; i < wp.Length; i++) { 
				string[] b = wp[i].Split(',');
				if (b.Length == 2) {
					Vector3 p = new Vector3(UnityBuiltins.parseFloat(b[0]) , 1, UnityBuiltins.parseFloat(b[1]));
					wayPoints.Add(p);
				}
			}
		}
		
		float y1 = 0.001f;
		// Each consecutive pair of waypoints gets a circular joint at the first point and a
		// straight piece stretched toward the next.
		for (int i = 0; i < (wayPoints.Count - 1); i++) {
			Transform gravel = (Transform) Instantiate(Gravel_Road_Circle, (Vector3) wayPoints[i], Quaternion.identity);
			Vector3 gravelPos = gravel.transform.position;
			gravelPos.y = 0.02f;
			gravel.transform.position = gravelPos;
			Destroy(gravel.collider);
			gravel.parent = roadElementParent;
			// t is the segment length over 10, and the z scale becomes t*0.314, so a 20-unit
			// segment gets a scale of 0.628.
			float t = Vector3.Distance((Vector3)wayPoints[i],(Vector3)wayPoints[i+1])/10;
			Transform newGravel = (Transform) Instantiate(Gravel_Road_Straight, (Vector3) wayPoints[i], Quaternion.identity);
			Destroy(newGravel.collider);
			Vector3 newGravelPos = newGravel.transform.position;
			newGravelPos.y = y1;
			newGravel.transform.position = newGravelPos;
			Vector3 newGravelScale = newGravel.transform.localScale;
			newGravelScale.z = t * 0.314f;
			newGravel.transform.localScale = newGravelScale;
			Vector3 gravelLookAt = (Vector3) wayPoints[i+1];
			gravelLookAt.y = 0.01f;
			newGravel.transform.LookAt(gravelLookAt);	
			// Each straight piece sits 0.0005 higher than the one before, so overlapping pieces
			// never share the same height.
			y1 = y1 + 0.0005f;
			newGravel.parent = roadElementParentC;
		}
		
		// The cpu model sits on the last waypoint facing the one before it, and the bluetooth
		// model on the first facing the second, so both need at least two waypoints.
		Transform cpuT = (Transform) Instantiate(cpu, (Vector3) wayPoints[wayPoints.Count -1], Quaternion.identity);
		cpuT.transform.LookAt((Vector3) wayPoints[wayPoints.Count -2]);
		
		Vector3 cpuAngles = cpuT.transform.localEulerAngles;
		// Zeroing the x angle keeps only the turn about y from LookAt.
		cpuAngles.x = 0;
		cpuT.transform.localEulerAngles = cpuAngles;
		
		cpuT.parent = mapElementParent;
		
		Transform bluetoothT = (Transform) Instantiate(bluetooth, (Vector3) wayPoints[0], Quaternion.identity);
		bluetoothT.transform.LookAt((Vector3) wayPoints[1]);
		
		Vector3 bluetoothAngles = bluetoothT.transform.localEulerAngles;
		bluetoothAngles.x = 0;
		bluetoothT.transform.localEulerAngles = bluetoothAngles;
		
		bluetoothT.parent = mapElementParent;
		
		var g = (boundsMaker)roadElementParentC.GetComponent("boundsMaker");
		g.makeBounds();
		
		
		// The camera size below is floored at 30.
		if (GameManager.camBounds < 30)
			GameManager.camBounds = 30;
		
		// Each container is shifted by minus camCenter on x and z, so that point lands at the
		// world origin; with camCenter (40,0,10), a container at the origin moves to (-40,0,-10).
		Vector3 roadPos = roadElementParent.position;
		roadPos.z = roadElementParent.position.z - GameManager.camCenter.z;
		roadPos.x = roadElementParent.position.x - GameManager.camCenter.x;
		roadElementParent.position = roadPos;
		
		Vector3 roadPosC = roadElementParentC.position;
		roadPosC.z = roadElementParentC.position.z - GameManager.camCenter.z;
		roadPosC.x = roadElementParentC.position.x - GameManager.camCenter.x;
		roadElementParentC.position = roadPosC;
		
		Vector3 mapPos = mapElementParent.position;
		mapPos.z = mapElementParent.position.z - GameManager.camCenter.z;
		mapPos.x = mapElementParent.position.x - GameManager.camCenter.x;
		mapElementParent.position = mapPos;
		
		// Orthographic size is half the view height, so camBounds is the vertical half-extent
		// shown.
		myCamera.orthographicSize = GameManager.camBounds;
	}
}
