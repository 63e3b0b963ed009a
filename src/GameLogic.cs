/*
 * Runs one level of a tower-defence match. Awake parses the chosen level's waypoint and
 * map-element strings, builds the road, the two end models and the left/right offset lanes, then
 * starts the countdown coroutine that sets gameStarted. Update then runs the clock, launches waves
 * through doNextWave when the wave timer lapses, checks the end conditions and handles speed,
 * zoom, retarget, pause and quit input. Other components change score, rank, money and power-up
 * counts through addScore, moneyAdd and usePowerup. saveGame writes a newline-separated state
 * string that loadSavedGame reads back by position, so the two must change together.
 */
using UnityEngine;
using UnityScript.Lang;
using System;
using System.Collections;
using System.Linq;

[System.Serializable]
public class GameLogic : MonoBehaviour {

	// System
	public static GameLogic instance;
	public GameGUI GameGUI;
	public voiceOvers gameVO;
	public LinkedSpriteManager SM;
	
	/// <summary>
	/// Counts up in normal play; in gameType 3 it starts at 900 seconds and counts down, and
	/// reaching below zero ends the game.
	/// </summary>
	public float gameTime = 0.0f;
	/// <summary>
	/// Mirrored into Time.timeScale and kept between 1 and 6 by input (2 in demo mode). Coroutines
	/// multiply their waits by it so the real-time length stays about the same: 0.5 * 3 = 1.5
	/// scaled seconds at timeScale 3 is 0.5 real seconds.
	/// </summary>
	public float gameTimeMultiplyer = 1.0f;
	
	public bool gameStarted = false;
	public bool gameOver = false;
	/// <summary>
	/// Set to 1 once the game is over, to 2 when posting the score fails and to 3 when the post
	/// succeeds; Escape-resume puts it back to 0.
	/// </summary>
	public int gameScore = 0;
	public bool gamePause = false;
	/// <summary>
	/// Set by doStageDisplay when opt_skiprank is on; while true, the main branch of Update does
	/// not run.
	/// </summary>
	public bool gameStage = false;
	
	public string guiHover = "";
	public string saveMessage = "";
	public bool dragging = false;
	public bool dragged = false;
	public string countdown = "";

	public Transform mySelectedItem;
	public Transform myNewItem;
	public bool amZooming = false;
	
	// player
	public string[] rankNames;
	public int myRank = 0;
	public int money = 0;
	public int spent = 0;
	public int score = 0;
	public int numTowers = 0;
	public int numTowersAll = 0;
	public int numTowersD = 0;

	public Material baseRoadMaterial;
	public Transform	Gravel_Road_Straight;
	public Transform	Gravel_Road_Circle;

	// enemy
	public float nextWaveTime = 5.0f; // next wave after 5 seconds
	/// <summary>
	/// Counts down in Update only while no wave is running; doNextWave starts a wave once it drops
	/// below zero and then reloads it from nextWaveTime.
	/// </summary>
	public float nextWaveCounter = 0.0f;
	public int waveNum = 0;
	public bool waveStarted = false;
	public bool retargeting = false;

	/// <summary>
	/// Seconds between enemies, copied into nextEnemyCounter each wave. doNextWave lowers it by
	/// 0.025 per wave down to a floor of 1.5, which takes (5 - 1.5) / 0.025 = 140 waves.
	/// </summary>
	public float nextEnemyTime = 5.0f;
	public float nextEnemyCounter = 0.0f;
	public int enemyCounter = 0;
	public int enemyNum = 0;
	public int enemyNumCountdown = 10;

	/// <summary>
	/// The game ends once this reaches 10.
	/// </summary>
	public int enemiesSucceded = 0;
	public int enemiesDestroyed = 0;
	/// <summary>
	/// Grows each wave by masterArmourMultiplier * waveNum. At the normal step of 0.025 it is 1.025
	/// after wave 1, 1.075 after wave 2 and 1.15 after wave 3.
	/// </summary>
	public float enemyArmourMultiplier = 1.0f;

	public Transform enemySpawner;
	public int numEnemySpawners = 0;
	public int numEnemies = 0;
	public int numEnemyCheck = 10;

	/// <summary>
	/// Awake always replaces this initial value with 0.03 or 0.025, depending on difficulty.
	/// </summary>
	private float masterArmourMultiplier = 0.035f;
	public GameObject[] enemyObjects;
	public Transform enemySpike;
	/// <summary>
	/// Alternates between spawnPos_1 and spawnPos_2 on every wave that doNextWave actually starts.
	/// </summary>
	private Vector3 spawnPos;
	private Vector3 spawnPos_1;
	private Vector3 spawnPos_2;
	public bool spawnLeft = false;
	
	// build
	public bool mini_options = false;
	public bool sel = true;
	public bool selDisabled = false;

	public Transform[] style1_objects;
	public Transform cpu;
	public Transform bluetooth;
	public Transform mapElementParent;
	public Transform roadElementParent;
	public Transform roadCElementParent;
	/// <summary>
	/// Path centre points as Vector3 values, all at height 1. Awake shifts them by -camCenter so
	/// they match the moved road and map models.
	/// </summary>
	public UnityScript.Lang.Array wayPoints = new UnityScript.Lang.Array();

	/// <summary>
	/// Offset lanes on each side of the path: one entry per waypoint, except that the final
	/// waypoint is shared by both lanes.
	/// </summary>
	public UnityScript.Lang.Array wayPointsL = new UnityScript.Lang.Array();
	public UnityScript.Lang.Array wayPointsR = new UnityScript.Lang.Array();
	public Transform wayPointDummy;
	public Transform wayPointArrow;
	private bool wayPointDummyDone = false;
	public GameBoardHelp board;
	
	// powerups
	public int numPU = 0;
	public int numPfreeze = 0;
	public int numPkill = 0;
	public int numPmega = 0;
	public int numPhealth = 0;
	public int numPmoney = 0;
	public int numPshield = 0;
	private float dropSpeedTimer = 0.0f;

	private LevelDetails levelStuff;
	
	public Transform povCamera;
	
	/// <summary>
	/// Maps each power-up name to its count. The order of powerUPlistnames fixes the order of the
	/// comma-separated counts in a save string.
	/// </summary>
	public Hashtable powerUPlist = new Hashtable();
	public string[] powerUPlistnames = {"pFreeze","pKill","pMegaUpgrade","pMoney","pShield","pHealth"};
	public string[] powerUPlistheadings = {"Freeze Enemies","Kill Enemies","Upgrade Towers","Money Bag","Shield Towers","Heal Towers"};
	
	// navigation
	public bool enemyFreeze = false;
	public int checkCount = 0;

	public bool issueFlasher = false;
	public Transform DropShip;
	
	public Transform final_cpu;

	/// <summary>
	/// Static, so they belong to the type rather than to an instance and are not reset when a new
	/// GameLogic is created; loadSavedGame appends to towerList and enemyList.
	/// </summary>
	public static ArrayList enemyList = new ArrayList();
	public static ArrayList towerList = new ArrayList();
	public static ArrayList tmissileList = new ArrayList();
	public static ArrayList emissileList = new ArrayList();
	public static ArrayList dropshipList = new ArrayList();
	
	/// <summary>
	/// twm holds the map_element objects found at the end of Awake; loadSavedGame rebuilds tws from
	/// the towers plus the map elements.
	/// </summary>
	public static GameObject[] tws;
	public static GameObject[] twm;
	
	private int old_num = 0;



	
	private ArrayList roadArrayBits = new ArrayList();
	
	// Use this for initialization
	public void Awake() {
		// Casting -0.5 to int truncates toward zero, so zO below starts at 0 for each lane point.
		float aay = 0.5f;
		// All setup, including the countdown that starts play, runs only when a level index has
		// been chosen; with -1 the component stays idle.
		if (GameManager.levelToPlay > -1) {
			levelStuff = (LevelDetails)GameManager.s3Levels[GameManager.levelToPlay];

			// sort out variable objects
			GameManager.wanttoquit = false;
			instance = this;
			
			rankNames = new string[10] {"Strike Ensign",
										"Strike Trooper",
										"Strike Leader",
										"Unit Commander",
										"Delta Commander",
										"Force General",
										"Sky Marshal",
										"Supreme Commander",
										"Uber Supreme Commander",
										"Haxor l33t"};
			// set start money / powerups by difficulty
			if (GameManager.Demo) {
				// Demo mode forces the lowest difficulty and stores it in PlayerPrefs, so the next
				// read gets the same value.
				GameManager.gameDifficulty = 0;
				PlayerPrefs.SetInt("gameDifficulty",GameManager.gameDifficulty);
			}
			// Difficulty 2: objects may not pass through map elements or towers, only freeze, kill
			// and mega-upgrade are given at 1, starting money is 26 and the per-wave armour step
			// is 0.03. Lower difficulties get all six power-ups, 34 money and a step of 0.025.
			if (GameManager.gameDifficulty > 1) {
				// wint challenge
				GameManager.opt_passthrough_map_elements = false;
				GameManager.opt_passthrough_towers = false;
				powerUPlist.Add("pFreeze",1);
				powerUPlist.Add("pKill",1);
				powerUPlist.Add("pMegaUpgrade",1);
				powerUPlist.Add("pMoney",0);
				powerUPlist.Add("pShield",0);
				powerUPlist.Add("pHealth",0);
				money = 26; // cost for upgrade
				masterArmourMultiplier = 0.03f; // harder
			} else {
				// easy / normal
				GameManager.opt_passthrough_map_elements = true;
				GameManager.opt_passthrough_towers = true;
				powerUPlist.Add("pFreeze",1);
				powerUPlist.Add("pKill",1);
				powerUPlist.Add("pMegaUpgrade",1);
				powerUPlist.Add("pMoney",1);
				powerUPlist.Add("pShield",1);
				powerUPlist.Add("pHealth",1);
				money = 34;
				masterArmourMultiplier = 0.025f;
			}
	
			board.swapMaterial(levelStuff.lColor);
	
			// Both level strings are '|'-separated lists: waypoints are "x,z" and map elements are
			// "x,z,rotationY,prefabName". The "|"[0] form takes the single character to split on.
			string[] wps = levelStuff.lWaypoints.Split(new char[] {"|"[0]} );
			string[] mes = levelStuff.lMapElements.Split(new char[] {"|"[0]} );
	
			if (mes.Length > 0) {
	
				int numOST = style1_objects.Length;
				Vector3 pos = new Vector3(0,0,0);
				Transform obj = null;
				string[] oi;
				string o;
				int ot;
				for (int m=0; m < mes.Length; m++) {
					oi = mes[m].Split(new char[] {","[0]} );
					// Entries with any other field count are skipped.
					if (oi.Length == 4) {
						// find correct object to use
						o = oi[3].Substring( oi[3].Length-1 , 1 );
						ot = System.Convert.ToInt32(o[0]);
						if (ot == 13) {
							oi[3] = oi[3].Substring( 0, oi[3].Length-1 );
						}
						// Every style1_objects prefab whose name matches is instantiated, at
						// ground height 0, with fields 0 and 1 as x and z.
						for (int o_=0; o_ < numOST; o_++) {
							if (oi[3] == style1_objects[ o_ ].name)  {
								pos = new Vector3 ( UnityBuiltins.parseFloat(oi[0]), 0, UnityBuiltins.parseFloat(oi[1]) );
								obj = (Transform)Instantiate(style1_objects[o_],pos,Quaternion.identity);
								// disable child cubes
								obj.transform.Find("placementBad").renderer.enabled = false;
								obj.transform.Find("placementGood").renderer.enabled = false;
								// destroy scripts
								Destroy(obj.GetComponent("mapElement"));
								Destroy( obj.transform.Find("placementBad").gameObject);
								Destroy( obj.transform.Find("placementGood").gameObject);
								// set rotation ..
								int rr = UnityBuiltins.parseInt(oi[2]);
								Vector3 eAngle = obj.transform.localEulerAngles;
								eAngle.y = rr;
								obj.transform.localEulerAngles = eAngle;
								obj.parent = mapElementParent;
							}
						}
					}
				}
			}
			
			// With two or fewer entries no waypoint is added.
			if (wps.Length > 2) {
	
				Vector3 pos;
				for (var w=0; w < wps.Length ; w++) {
					var ps = wps[w].Split(new char[] {","[0]} );
					if (ps.Length == 2) {
						pos = new Vector3(UnityBuiltins.parseFloat(ps[0]),1.0f,UnityBuiltins.parseFloat(ps[1]));
						wayPoints.Add(pos);
					}
				}
	
			}
	
			// Both timers start full, so the first wave comes nextWaveTime seconds after play
			// begins.
			nextWaveCounter = nextWaveTime;
			nextEnemyCounter = nextEnemyTime;
			
			float roadHeight = 0.001f;
			Transform roadElement = null;
			Transform roadElement2 = null;
			float distance;
			Vector3 midPoint2;
			// For each segment this places a circle at its start point and a straight piece
			// stretched toward the next point; the last waypoint gets no circle because the cpu
			// model stands there. For a 20-unit segment, distance is 20 / 10 = 2, so the z scale
			// is 2 * 0.314 = 0.628.
			for (int w = 0; w < wayPoints.Count -1; w++) {
				//road circle
				roadElement = (Transform)Instantiate(Gravel_Road_Circle,(Vector3)wayPoints[w],Quaternion.identity);
				Vector3 circlePos = roadElement.transform.position;
				circlePos.y = 0.02f;
				roadElement.transform.position = circlePos;
				roadElement.parent = roadElementParent;
				roadElement = null;
				
				// road straight
				distance = (Vector3.Distance((Vector3)wayPoints[w],(Vector3)wayPoints[w+1])) / 10;
				roadElement2 = (Transform)Instantiate(Gravel_Road_Straight,(Vector3)wayPoints[w],Quaternion.identity);
				Vector3 straightPos = roadElement2.transform.position;
				straightPos.y = roadHeight;
				roadElement2.transform.position = straightPos;
				Vector3 straightScale = roadElement2.transform.localScale;
				straightScale.z = distance * 0.314f;
				roadElement2.transform.localScale = straightScale;
				midPoint2 = (Vector3)wayPoints[w+1];
				midPoint2.y = 0.01f;
				roadElement2.transform.LookAt(midPoint2);
				// Each straight piece sits 0.0005 higher than the one before, so overlapping
				// pieces are at distinct heights; circles are kept at 0.02.
				roadHeight += 0.0005f;
				roadElement2.parent = roadElementParent;
				roadElement2 = null;
			}
			
			// cpu
			final_cpu = (Transform)Instantiate(cpu,(Vector3)wayPoints[wayPoints.Count-1],Quaternion.identity);
			final_cpu.transform.LookAt((Vector3)wayPoints[wayPoints.Count-2]);
			Vector3 cpuAngles = final_cpu.transform.localEulerAngles;
			cpuAngles.x = 0;
			final_cpu.transform.localEulerAngles = cpuAngles;
			final_cpu.parent = mapElementParent;
	
			//bluetooth
			Transform blue = null;
			// The start model is placed on the first waypoint and faces the second, also kept
			// level.
			blue = (Transform)Instantiate(bluetooth,(Vector3)wayPoints[0],Quaternion.identity);
			blue.transform.LookAt((Vector3)wayPoints[1]);
			Vector3 blueAngles = blue.transform.localEulerAngles;
			blueAngles.x = 0;
			blue.transform.localEulerAngles = blueAngles;
			blue.parent = mapElementParent;
	
			boundsMaker bMaker = (boundsMaker)roadElementParent.GetComponent("boundsMaker");
			// Bounds are built before the parents are shifted below, so they are computed from the
			// unshifted positions.
			bMaker.makeBounds();
	
			// The road and map parents move by -camCenter in x and z to centre the level on the
			// camera. The road-C parent copies the result, and the waypoints are shifted the same
			// way next so they line up with the models.
			Vector3 roadParentPos = roadElementParent.position;
			roadParentPos.z -= GameManager.camCenter.z;
			roadParentPos.x -= GameManager.camCenter.x;
			roadElementParent.position = roadParentPos;
			
			Vector3 mapParentPos = mapElementParent.position;
			mapParentPos.z -= GameManager.camCenter.z;
			mapParentPos.x -= GameManager.camCenter.x;
			mapElementParent.position = mapParentPos;
	
			roadCElementParent.position = roadElementParent.position;
	
			Vector3 wpP = Vector3.zero;
			for (var i=0; i < wayPoints.length ; i++) {
				wpP = (Vector3)wayPoints[i];
				wpP.x -= GameManager.camCenter.x;
				wpP.z -= GameManager.camCenter.z;
				wayPoints[i] = wpP;
			}
	
			int zO = (int)(aay*-1);	
			Vector3 v1 = Vector3.zero;
			Vector3 v2 = Vector3.zero;
			Vector3 avg = Vector3.zero;
			float relAngl = 0.0f;
			// Builds the two lanes. wayPointDummy's forward still points along the incoming
			// segment from the previous step's LookAt, so v1 + v2 is the bisector of the outgoing
			// and incoming directions. zO becomes -1 when the turn is more than 20 degrees away
			// from a right angle: a straight continuation (0 degrees, |90-0| = 90) offsets each
			// lane by 1 unit sideways along the bisector, while a 90-degree turn keeps zO at 0, so
			// both lanes pass through the waypoint itself.
			for (int wp=0; wp < wayPoints.Count - 1; wp++) {
	
				zO = (int)(aay*-1);
	
				
				if (wp > 0) {
					if (wp < wayPoints.Count-1) {
						wayPointDummy.position = (Vector3)wayPoints[wp];
						v1 = (Vector3)(wayPoints[wp+1]);
						v1 -= wayPointDummy.position;
						v1.Normalize();
						v2 = wayPointDummy.forward;
						v2.Normalize();
						avg = v1 + v2;
						avg.Normalize();
						relAngl = Vector3.Angle(v1,v2);
						if (Mathf.Abs(90-relAngl) > 20) {
							zO = -1;
						}
						wayPointDummy.rotation = Quaternion.LookRotation(avg);
						wayPointDummy.Translate(zO,0,0);
						wayPointsR.Add(wayPointDummy.position);
						wayPointDummy.Translate(-2*zO,0,0);
						wayPointsL.Add(wayPointDummy.position);
						wayPointDummy.position = (Vector3)wayPoints[wp];
						wayPointDummy.LookAt((Vector3)wayPoints[wp+1],Vector3.up);
					}
				} else {
					// The first point uses a fixed 2-unit offset on each side, measured along the
					// dummy's current local x axis, before it is turned toward the second
					// waypoint.
					wayPointDummy.position = (Vector3)wayPoints[wp];
					wayPointDummy.Translate(-2,0,0);
					wayPointsL.Add(wayPointDummy.position);
					wayPointDummy.Translate(4,0,0);
					wayPointsR.Add(wayPointDummy.position);
					wayPointDummy.position = (Vector3)wayPoints[wp];
					wayPointDummy.LookAt((Vector3)wayPoints[wp+1],Vector3.up);
				}
			}
			// Both lanes end exactly on the final waypoint.
			wayPointsL.Add(wayPoints[wayPoints.length-1]);
			wayPointsR.Add(wayPoints[wayPoints.length-1]);
			
	
			wayPointDummyDone = true;
			
			// Scene objects named spawn_1 and spawn_2 must exist; Find returns null otherwise and
			// reading its transform throws.
			spawnPos_1 = GameObject.Find ("spawn_1").transform.position;
			spawnPos_2 = GameObject.Find ("spawn_2").transform.position;
			
			// doNextWave switches the position before spawning, so wave 1 comes from spawn_2.
			spawnPos = spawnPos_1;

			GameManager.instance.playMusicTrack("slow");

			sel = true;
			// loadSavedGame first waits 0.5 seconds, so its saved values (money, game type)
			// overwrite these game-type defaults rather than being overwritten by them.
			if (GameManager.gameType == 1) { // money
				money = 10000;
			}
			if (GameManager.gameType == 3) { // timed
				gameTime = (15 * 60); // 15 minutes
			}
			if (GameManager.loadSavedGame) {
				StartCoroutine(loadSavedGame());
			}
			if (GameManager.gameType == 5) {// Cheater payday
				money = 1000000000; // $ 1 bil
			}
			
			twm = GameObject.FindGameObjectsWithTag("map_element"); 
			
			GameManager.instance.tweetGamestart(levelStuff.lName);
			
			// Loads the stored best score and wave for this level id, under the same keys the
			// game-over and save code write.
			if (PlayerPrefs.HasKey("score_"+levelStuff.lID)) {
				GameManager.levelLastScore = PlayerPrefs.GetInt("score_"+levelStuff.lID);
				GameManager.levelLastWave = PlayerPrefs.GetInt("wave_"+levelStuff.lID);
			}
			
			StartCoroutine(doIssueFlasher());
			StartCoroutine(doGameCountdown());		

		}
	}
	
	/// <summary>
	/// Flips issueFlasher about every 0.5 real seconds, whatever the game speed.
	/// </summary>
	public IEnumerator doIssueFlasher() {
		while (true) {
			issueFlasher = !issueFlasher;
			yield return new WaitForSeconds(0.5f * gameTimeMultiplyer);
		}
	}
	
	/// <summary>
	/// Play does not start until GameManager.firstPlay is false. The countdown text then steps
	/// through four one-second waits, and setting gameStarted at the end enables the main branch of
	/// Update.
	/// </summary>
	public IEnumerator doGameCountdown() {
		GameManager.instance.StartCoroutine(GameManager.instance.doFader("OUT"));
		gameOver = false;
		gameStarted = false;
		while (GameManager.firstPlay) yield return null;

		countdown = "get ready...";
		yield return new WaitForSeconds(1);
		countdown = "start in 3";
		yield return new WaitForSeconds(1.0f);
		countdown = "start in 2";
		yield return new WaitForSeconds(1.0f);
		countdown = "start in 1";
		yield return new WaitForSeconds(1.0f);
		countdown = "go!";
		
		gameVO.playVO("commencing");
		gameStarted = true;
	}

	public void Update() {

		// The clock, waves, end check and input below only run after the countdown and before game
		// over or a stage display.
		if (gameStarted && !gameOver && !gameStage) {
			if (!gamePause) {

				if (GameManager.gameType == 3) { // Countdown
					gameTime -= Time.deltaTime;
				} else {
					gameTime += Time.deltaTime;
				}

				// The wave timer only runs between waves. waveStarted is cleared whenever
				// numEnemySpawners is 0, and that check comes after doNextWave, which has just
				// raised the count, so a new wave is not cancelled in the same frame.
				if (!waveStarted) {
					nextWaveCounter -= Time.deltaTime;
					if (nextWaveCounter < 0) {
						doNextWave();
					}
				}
				
				if (numEnemySpawners == 0) waveStarted = false;
	
				// Because && binds tighter than ||, this reads as (not over and at least 10
				// enemies through) or (timed mode with the clock below zero).
				if (!gameOver && enemiesSucceded >= 10 || (GameManager.gameType == 3 && gameTime < 0)) { // GAMEOVER!!!!!
					gameOver = true;
					GameGUI.canSave = false;
					retargeting = false;
					myNewItem = null;
					Time.timeScale = 1;
					if (gameTime < 0) gameTime = 0;
					// The best score and its wave are stored only when this game beat the previous
					// best.
					if (score > GameManager.levelLastScore) {
						GameManager.levelLastScore = score;
						PlayerPrefs.SetInt("score_"+levelStuff.lID, score);
						PlayerPrefs.SetInt("wave_"+levelStuff.lID, waveNum);
						GameManager.instance.tweetHighscore(score,levelStuff.lName,waveNum);
					}
				}
				
				// automated slowdown
				if (GameManager.opt_dropspeed && gameTimeMultiplyer > 1) {
					dropSpeedTimer += Time.deltaTime;
					if (dropSpeedTimer > 5 && GameManager.instance.fps < GameManager.fps_threshold) {
						dropSpeedTimer = 0;
						gameTimeMultiplyer--;
						Time.timeScale = gameTimeMultiplyer;
					}
				}

				
				if (!GameManager.wanttoquit) {

					// ZOOM
					if (Input.GetButtonDown("Zoom") && !gamePause) amZooming = !amZooming;
					// GAME SPEED
					if (Input.GetButtonDown("Game Speed Down") && gameTimeMultiplyer > 1) {
						gameTimeMultiplyer--;
						Time.timeScale = gameTimeMultiplyer;
						GameGUI.playSound("change");
					}
					if (Input.GetButtonDown("Game Speed Up") && gameTimeMultiplyer < 6) {
						gameTimeMultiplyer++;
						if (GameManager.Demo && gameTimeMultiplyer > 2) gameTimeMultiplyer = 2;
						Time.timeScale = gameTimeMultiplyer;
						GameGUI.playSound("change");
					}
	
					// Retargeting toggles only for a selected tower whose name contains none of
					// Radar, Health or Lightning. While retargeting is on, each press sends
					// targetOff to the selected object, even when the toggle itself was skipped.
					if (Input.GetButtonDown("Tower ReTarget") && mySelectedItem) {
						if (mySelectedItem.tag == "tower" && mySelectedItem.name.IndexOf("Radar") == -1  && mySelectedItem.name.IndexOf("Health") == -1 && mySelectedItem.name.IndexOf("Lightning") == -1) {
							retargeting = !retargeting;
							GameGUI.playSound("click");
						}
						if (retargeting) mySelectedItem.gameObject.SendMessage("targetOff", SendMessageOptions.DontRequireReceiver);
					}
	
				}

			// end of !pause
			}

			// PAUSE

			if (Input.GetKeyDown(KeyCode.P)) {
				gamePause = !gamePause;
				GameGUI.playSound("click");
				if (gamePause && !Screen.showCursor) Screen.showCursor = true;
			}

		} else if (gameStarted && gameOver && gameScore == 0) {
			gameScore = 1;
		}
		
		// Escape toggles the quit prompt. Before the countdown ends it loads the title scene at
		// once. During play it pauses and reuses the game-over state, and toggling it back
		// restores the speed, clears game over and gameScore, and allows saving again.
		if (Input.GetKeyDown(KeyCode.Escape)) {
			GameGUI.playSound("change");
			GameManager.wanttoquit = !GameManager.wanttoquit;
			if (GameManager.wanttoquit) {
				if (!Screen.showCursor) Screen.showCursor = true;
				if (!gameStarted) {
					Time.timeScale = 1;
					mySelectedItem = null;
					GameManager.instance.playMusicTrack("menu");
					Application.LoadLevel("_Title");
				} else {
					gamePause = true;
					mySelectedItem = null;
					gameOver = true;
				}
			} else {
				Time.timeScale = gameTimeMultiplyer;
				gamePause = false;
				gameOver = false;
				gameScore = 0;
				GameGUI.canSave = true;
			}
		}
		
	}
	
	/// <summary>
	/// Money is capped at 1,000,000 except in gameType 5; negative amounts are added with no lower
	/// bound.
	/// </summary>
	public void moneyAdd(int amt) {
		money += amt;
		if (money > 1000000 && GameManager.gameType != 5) {
			money = 1000000;
		}
	}

	/// <summary>
	/// A new wave starts only while fewer than two spawners are active. The interest check below
	/// runs on every call, whether or not a wave was started.
	/// </summary>
	public void doNextWave() {
		if (numEnemySpawners < 2) {
			if (spawnPos == spawnPos_1) {
				spawnLeft = true;
				spawnPos = spawnPos_2;
			} else {
				spawnLeft = false;
				spawnPos = spawnPos_1;
			}
			nextWaveCounter = nextWaveTime;
			waveNum += 1;
			if (nextEnemyTime > 1.5f)
				nextEnemyTime -= 0.025f; // spawn faster
			else
				nextEnemyTime = 1.5f;
			enemyNum = 0;
			nextEnemyCounter = nextEnemyTime;
			// The armour step grows with the wave number, so armour rises faster each wave.
			enemyArmourMultiplier += (masterArmourMultiplier * waveNum);
			waveStarted = true;
			UnityEngine.Object oo = Instantiate(enemySpawner,spawnPos,Quaternion.identity);
			oo.name = "Spawn_"+ waveNum;
			numEnemySpawners += 1;
		}

		// INTEREST PAYMENT / BONUSES
		if (waveNum % 10 == 0 && waveNum > 1 && GameManager.gameType != 5) { // every 10 waves - but not in game type 5
			int n = GameObject.FindGameObjectsWithTag("tower").Length;
			int moneyM = Mathf.RoundToInt ( ((float)money) * ((float)n / 100) );
			moneyAdd(moneyM);
			if (GameManager.opt_interest) StartCoroutine(showMessage("You have earned $"+moneyM+" in interest!"));
		}
	}
	
	/// <summary>
	/// Shows the text for 5 * multiplier scaled seconds, about 5 real seconds at any game speed.
	/// </summary>
	public IEnumerator showMessage(string txt) {
		GameGUI.specialMessage = txt;
		yield return new WaitForSeconds(5*gameTimeMultiplyer);
		GameGUI.specialMessage = string.Empty;
	}
	
	/// <summary>
	/// Called from addScore at each rank threshold. With opt_skiprank, time freezes and gameStage
	/// stops the main Update branch.
	/// </summary>
	public void doStageDisplay() { // next wave
		// do stuff when promoting
		amZooming = false;
		gameVO.playVO("promoted");
		if (GameManager.opt_skiprank) {
			gameStage = true;
			Time.timeScale = 0; 
		}
	}
	
	/// <summary>
	/// GameManager.savingGame is true for the whole coroutine. The post is sent only when
	/// checkBadnames returns true; otherwise the player is asked to change the name and gameScore
	/// returns to 1.
	/// </summary>
	public IEnumerator saveScore() {
		
		GameManager.savingGame = true;
			
		WWW www;

		saveMessage = "";

		if (GameManager.instance.checkBadnames(GameManager.uname)) {
		
		string URL = "http://games.example/CircuitDefenders/postscore_22.asp";
	 
	    // name of the player submitting the scores
		WWWForm form = new WWWForm();
		// On the web player the user id is the IP; standalone builds use the userid stored in
		// PlayerPrefs.
		if (GameManager.iWoz == "WebPlayer") { // web player only single user per IP
			form.AddField("userid",GameManager.myIP); // IP address
		} else { // stand alone player - allow multiple users
			form.AddField("userid",PlayerPrefs.GetString("userid"));
		}

		LevelDetails lStuff = (LevelDetails)GameManager.s3Levels[GameManager.levelToPlay];
		form.AddField("levelid",lStuff.lID);
		form.AddField("levelname",lStuff.lName);
		form.AddField("levelowner",lStuff.lOwner);
		form.AddField("gametime",(int)gameTime);
		form.AddField("wavenum",waveNum.ToString());
		form.AddField("name",GameManager.uname);
		// myRank reaches at most 9 through addScore's nine thresholds, which is the last index of
		// rankNames.
		form.AddField("rank",rankNames[myRank].ToString());
	    form.AddField("towers",numTowers.ToString());
	    form.AddField("enemies",enemiesDestroyed.ToString());
	    form.AddField("bank",money.ToString());
	    form.AddField("spent",spent.ToString());
	    form.AddField("score",score.ToString());
		form.AddField("diff",GameManager.gameDifficulty.ToString());
		form.AddField("gametype",GameManager.gameType.ToString());
		
		www = new WWW(URL, form);
	 
		// Success needs a response body of exactly "ok". The local save for this level and
		// difficulty is then deleted and the scores scene is loaded; a network error or any other
		// reply sets gameScore to 2.
		yield return www;
	 
		if (www.error != null) {
			gameScore = 2;
		} else if (www.data.ToString() == "ok") {
			Time.timeScale = 1;
			gameScore = 3;
			GameManager.instance.playMusicTrack("menu");
			form = null;
			www = null;
		
			fileIO.deleteGameState(GameManager.levelToPlay,GameManager.gameDifficulty);
			Application.LoadLevel("_Scores");
		} else {
			print("ISSUE: "+www.data);
			gameScore = 2;
			form = null;
			www = null;
		}
		
		} else {
			saveMessage = "You need to change your High Score name.";
			gameScore = 1;
		}

		GameManager.savingGame = false;
		
	}

	/// <summary>
	/// Convert.ToInt32 of a missing key's null gives 0, so an unknown name is created with a count
	/// of 1.
	/// </summary>
	public void addPowerup(string pu) {
		int c = System.Convert.ToInt32(powerUPlist[pu]);
		c++;
		powerUPlist[pu] = c;
	}

	
	/// <summary>
	/// A power-up is used only when its count is above zero, and the count is lowered before the
	/// effect runs.
	/// </summary>
	public void usePowerup(string pu) {
		int c = System.Convert.ToInt32(powerUPlist[pu]);
		if (c > 0) {
			c--;
			powerUPlist[pu] = c;
			switch (pu) {
				case "pFreeze":
					StartCoroutine(do_pFreeze());
					break;
				case "pHealth":
					do_pHealth();
					break;
				case "pKill":
					do_pKill();
					break;
				case "pMegaUpgrade":
					do_pMega();
					break;
				case "pMoney":
					do_pMoney(5000);
					break;
				case "pShield":
					do_pShield();
					break;
			}
		}
	}

	/// <summary>
	/// The wait is in scaled time, so at speed 2 the freeze lasts 5 real seconds.
	/// </summary>
	public IEnumerator do_pFreeze() {
		enemyFreeze = true;
		yield return new WaitForSeconds(10);
		enemyFreeze = false;
	}

	/// <summary>
	/// Heals each tower by its missing health, bringing _health back to _starthealth.
	/// </summary>
	public void do_pHealth() {
		GameObject[] objs = GameObject.FindGameObjectsWithTag("tower");
		TowerLogic tLogic;
		tLogic = null;
		if (objs.Length > 0) {
			foreach (GameObject obj in objs) {
				tLogic = (TowerLogic)obj.GetComponent("TowerLogic");
				if (tLogic) tLogic.addHealthRadar(tLogic._starthealth - tLogic._health);
			}
		}
	}

	/// <summary>
	/// 500000 damage is used to destroy every enemy and bomber. The enemy's ApplyDamage runs as a
	/// coroutine and the bomber's as a plain call.
	/// </summary>
	public void do_pKill() {
		GameObject[] objs = GameObject.FindGameObjectsWithTag("enemy").Concat(GameObject.FindGameObjectsWithTag("bomber")).ToArray();
		EnemyLogic eLogic;
		EnemyBomberLogic eBLogic;
		eLogic = null;
		eBLogic = null;
		if (objs.Length > 0) {
			foreach (GameObject obj in objs) {
				if (obj.CompareTag("enemy")) {
					eLogic = (EnemyLogic)obj.GetComponent("EnemyLogic");
					eLogic.StartCoroutine( eLogic.ApplyDamage(500000, null) );
				} else if (obj.CompareTag("bomber")) {
					eBLogic = (EnemyBomberLogic)obj.GetComponent("EnemyBomberLogic");
					eBLogic.ApplyDamage(500000, null );
				}
			}
		}
	}

	/// <summary>
	/// Gives each tower one step on every upgrade track that still has steps left, adding that
	/// step's cost to _value. The range indicator scale is _radius / 5.9, so a radius of 11.8 gives
	/// a scale of 2.
	/// </summary>
	public void do_pMega() {
		GameObject[] objs = GameObject.FindGameObjectsWithTag("tower");
		TowerLogic tLogic;
		tLogic = null;
		if (objs.Length > 0) {
			foreach (GameObject obj in objs) {
				tLogic = (TowerLogic)obj.GetComponent("TowerLogic");
				if (tLogic) {
					if (tLogic.rateCosts.Length > 0 && tLogic.ratePointer < tLogic.rateCosts.Length) {
						tLogic._value += tLogic.rateCosts[tLogic.ratePointer];
						tLogic.ratePointer++;
						tLogic._rate -= tLogic.rateInc;
					}
					if (tLogic.radiusCosts.Length > 0 && tLogic.radiusPointer < tLogic.radiusCosts.Length) {
						tLogic._value += tLogic.radiusCosts[tLogic.radiusPointer];
						tLogic.radiusPointer++;
						tLogic._radius += tLogic.radiusInc;
						tLogic.radius_object.localScale = new Vector3(tLogic._radius/5.9f,tLogic._radius/5.9f,tLogic._radius/5.9f);
					}
					if (tLogic.damageCosts.Length > 0 && tLogic.damagePointer < tLogic.damageCosts.Length) {
						tLogic._value += tLogic.damageCosts[tLogic.damagePointer];
						tLogic.damagePointer++;
						tLogic._damage += tLogic.damageInc;
					}
				}
			}
		}
	}

	/// <summary>
	/// Adds Random.Range(10, 50) * waveNum; the integer range excludes 50, so on wave 8 this adds
	/// 80 to 392, through moneyAdd's cap.
	/// </summary>
	public void do_pMoney(int amt) {
		moneyAdd(UnityEngine.Random.Range(10,50)*waveNum);
	}

	/// <summary>
	/// Shield time is 20 seconds on difficulty 0, 15 on difficulty 1 and 10 on difficulty 2.
	/// </summary>
	public void do_pShield() {
		GameObject[] objs = GameObject.FindGameObjectsWithTag("tower");
		TowerLogic tLogic;
		float shield; // seconds
		tLogic = null;
		if (objs.Length > 0) {
			foreach (GameObject obj in objs) {
				tLogic = (TowerLogic)obj.GetComponent("TowerLogic");
				if (tLogic) {
					shield = 20.0f;
					if (GameManager.gameDifficulty == 1) shield = 15.0f;
					if (GameManager.gameDifficulty == 2) shield = 10.0f;
					tLogic.doShields(shield);
				}
			}
		}
	}

	/// <summary>
	/// Points come from the enemy name and are doubled on difficulty 1 or quadrupled on difficulty
	/// 2, so a tank on difficulty 2 scores 120. An unknown name scores 0 but still counts as a
	/// kill. The rank rises at kill counts of 100 through 4000, nine steps in all, and the method
	/// always returns true.
	/// </summary>
	public bool addScore(string nm) {
		// store total - kills to get final score
		int s = 0;
		if (nm == "Enemy Scout" || nm == "Enemy Truck") {
			s = 10;
		} else if (nm == "Enemy APC") {
			s = 20;
		} else if (nm == "Enemy Tank") {
			s = 30;
		} else if (nm == "Enemy Mech") {
			s = 40;
		} else if (nm == "Enemy Radar") {
			s = 25;
		} else if (nm == "Enemy Mortar") {
			s = 50;
		} else if (nm == "Enemy Lightning Spike") {
			s = 25;
		} else if (nm == "Enemy Laser") {
			s = 75;
		} else if (nm == "Enemy Mega Truck") {
			s = 250;
		} else if (nm == "Enemy Bomber") {
			s = 1000;
		} else {
			print ("No score given cause cant find " + nm);
		}

		if (GameManager.gameDifficulty == 1) {
			s = (s * 2);
		} else if (GameManager.gameDifficulty == 2) {
			s = (s * 4);
		}
		
		score += s;
		enemiesDestroyed += 1;
		switch (enemiesDestroyed) {
			case 100:
				myRank += 1;
				doStageDisplay();
				break;
			case 200:
				myRank += 1;
				doStageDisplay();
				break;
			case 300:
				myRank += 1;
				doStageDisplay();
				break;
			case 500:
				myRank += 1;
				doStageDisplay();
				break;
			case 1000:
				myRank += 1;
				doStageDisplay();
				break;
			case 1500:
				myRank += 1;
				doStageDisplay();
				break;
			case 2000:
				myRank += 1;
				doStageDisplay();
				break;
			case 3000:
				myRank += 1;
				doStageDisplay();
				break;
			case 4000:
				myRank += 1;
				doStageDisplay();
				break;
		}
		return true;
		
	}
	
	/// <summary>
	/// The 0.5-second wait lets Awake's defaults and the GUI set up first. The save is used only if
	/// version, user id, level and difficulty all match; the editor skips the version and user
	/// checks.
	/// </summary>
	public IEnumerator loadSavedGame() {
		yield return new WaitForSeconds(0.5f);
		if (fileIO.checkSavedGame()) {
			string gameState = fileIO.loadGameState(GameManager.levelToPlay,GameManager.gameDifficulty);
			string[] data = gameState.Split ( new char[]{"\n"[0]} );
			if (data[0] == GameManager.version || Application.isEditor) {
				if (data[1] == GameManager.userid || Application.isEditor) {
					if (UnityBuiltins.parseInt(data[3]) == GameManager.levelToPlay && UnityBuiltins.parseInt(data[4]) == GameManager.gameDifficulty) {
						
						GameManager.gameType = UnityBuiltins.parseInt(data[2]);
						waveNum = UnityBuiltins.parseInt(data[5]);
						money = UnityBuiltins.parseInt(data[6]);
						score = UnityBuiltins.parseInt(data[7]);
						gameTime = UnityBuiltins.parseFloat(data[8]);
						enemiesDestroyed = UnityBuiltins.parseInt(data[9]);
						enemiesSucceded = UnityBuiltins.parseInt(data[10]);
						string[] towerNums = data[11].Split( new char[]{"," [0]} );
						numTowers = UnityBuiltins.parseInt(towerNums[0]);
						numTowersAll = UnityBuiltins.parseInt(towerNums[1]);
						myRank = UnityBuiltins.parseInt(data[12]);
						enemyArmourMultiplier = UnityBuiltins.parseFloat(data[13]);
						nextEnemyTime = UnityBuiltins.parseFloat(data[14]);
						
						string[] pups = data[15].Split( new char[]{"," [0]} );
						// Counts are matched to names by position in powerUPlistnames, the same
						// order saveGame writes them.
						for (int p = 0; p < powerUPlist.Count; p++) {
							powerUPlist [ powerUPlistnames[p] ] = UnityBuiltins.parseInt(pups[p]);
						}
						
						int t = UnityBuiltins.parseInt(data[16]);
						GameGUI GG;
						if (t>0) {
							GG  = (GameGUI)GameObject.Find("_GameGUI").GetComponent("GameGUI");
							if (GG) {
								while (GG.towerObjects.Length < 8) yield return null; // wait
								for (int tt = 17 ; tt < (17 + t); tt++) {
									string[] td = data[tt].Split ( new char[]{","[0]} );
									if (td.Length == 20) {
										Transform OBJ = (Transform)Instantiate(GG.towerObjects[UnityBuiltins.parseInt(td[12])],new Vector3(UnityBuiltins.parseFloat(td[0]),UnityBuiltins.parseFloat(td[1]),UnityBuiltins.parseFloat(td[2])),Quaternion.identity);
										OBJ.name = GG.towerObjects[UnityBuiltins.parseInt(td[12])].name;
										TowerLogic tLogic = (TowerLogic)OBJ.gameObject.GetComponent("TowerLogic");
										if (UnityBuiltins.parseInt(td[3]) > 0) {
											tLogic.radiusPointer = UnityBuiltins.parseInt(td[4]);
											tLogic.radiusInc = UnityBuiltins.parseInt(td[5]);
										}
										if (UnityBuiltins.parseInt(td[6]) > 0) {
											tLogic.damagePointer = UnityBuiltins.parseInt(td[7]);
											tLogic.damageInc = UnityBuiltins.parseInt(td[8]);
										}
										if (UnityBuiltins.parseInt(td[9]) > 0) {
											tLogic.ratePointer = UnityBuiltins.parseInt(td[10]);
											tLogic.rateInc = UnityBuiltins.parseFloat(td[11]);
										}
										tLogic._value = UnityBuiltins.parseInt(td[13]);
										tLogic._health = UnityBuiltins.parseInt(td[14]);
										tLogic._radius = UnityBuiltins.parseInt(td[15]);
										tLogic._rate = UnityBuiltins.parseFloat(td[16]);
										tLogic._damage = UnityBuiltins.parseFloat(td[17]);
										tLogic._kills = UnityBuiltins.parseInt(td[18]);
										tLogic._shots = UnityBuiltins.parseInt(td[19]);
										// The health bar runs from 0 to 10. For example 47 of 100
										// health gives 4.7, which rounds to 5.
										tLogic.myHealthValue = (int)Mathf.Clamp( Mathf.Round( ((float)tLogic._health/(float)tLogic._starthealth)*10) ,0,10); // health bar
										tLogic.updateHealthUV();
										var tt_ = new tower();
										tt_.tLogic = tLogic;
										towerList.Add(tt_);
									} else {
										print("Wrong number count : " + td.Length);
									}
								}
							}
						}
						// The enemy count sits on the line right after the t tower lines.
						int e = UnityBuiltins.parseInt(data[17+t]);
						if (e > 0) {
							Transform p = GameObject.Find ("_EnemySaveList").transform;
							for (int ee = (18 + t); ee < (18 + t + e); ee++) {
								string[] ed = data[ee].Split ( new char[]{","[0]} );
								if (ed.Length == 6) {
									// Every restored enemy is an enemySpike placed under
									// _EnemySaveList, the same parent saveGame reads enemies from.
									Transform OBJ = (Transform)Instantiate(enemySpike,new Vector3(UnityBuiltins.parseFloat(ed[0]),UnityBuiltins.parseFloat(ed[1]),UnityBuiltins.parseFloat(ed[2])),Quaternion.identity);
									OBJ.name = enemySpike.name;
									OBJ.parent = p;
									EnemyLogic eLogic = (EnemyLogic)OBJ.gameObject.GetComponent("EnemyLogic");
									eLogic.myHealthMultiplier = 1; // h allready calc'd in t
									eLogic.myHealth = UnityBuiltins.parseInt(ed[4]);
									eLogic._myValue = UnityBuiltins.parseInt(ed[5]);
									enemy ee_ = new enemy();
									ee_.eLogic = eLogic;
									enemyList.Add(ee_);
								} else {
									print("Wrong number count : " + ed.Length);
								}
							}
						}
					} else {
						print ("Wrong level and difficulty!");
					}
				} else {
					print ("This game was not saved by you!");
				}
			} else {
				print ("This game data is from the wrong version");
			}
		}
		
		// After a further 5 seconds the tws array is rebuilt and the load flag is cleared, even
		// when no save was found.
		yield return new WaitForSeconds(5);
		
		//redo tws
		tws = GameObject.FindGameObjectsWithTag("tower").Concat(GameObject.FindGameObjectsWithTag("map_element")).ToArray();
		GameManager.loadSavedGame = false; // reset flag
	}
	
	/// <summary>
	/// The line order written here must match the indices in loadSavedGame. The tower counts line
	/// is "numTowers, numTowersAll".
	/// </summary>
	public void saveGame() {
		GameManager.savingGame = true;
		string gameSave = string.Empty;
		gameSave += GameManager.version + "\n";
		gameSave += GameManager.userid + "\n";
		gameSave += GameManager.gameType + "\n";
		gameSave += GameManager.levelToPlay + "\n";
		gameSave += GameManager.gameDifficulty + "\n";
		gameSave += waveNum + "\n";
		gameSave += money + "\n";
		gameSave += score + "\n";
		gameSave += gameTime + "\n";
		gameSave += enemiesDestroyed + "\n";
		gameSave += enemiesSucceded + "\n";
		gameSave += numTowers + ", " + numTowersAll + "\n";
		gameSave += myRank + "\n";
		gameSave += enemyArmourMultiplier + "\n";
		gameSave += nextEnemyTime + "\n";
		for (var t = 0 ; t < powerUPlist.Count ; t++) {
			gameSave += powerUPlist[powerUPlistnames[t]];
			if (t < powerUPlist.Count -1  ) gameSave += ",";
		}
		gameSave += "\n";
		// Each tower line has 20 fields in the order loadSavedGame expects, with field 12 being
		// the prefab index from getTowerNum. With no towers a single 0 is written.
		GameObject[] towers = GameObject.FindGameObjectsWithTag("tower");
		TowerLogic tLogic;
		if (towers.Length > 0) {
			gameSave += towers.Length + "\n";
			foreach (GameObject obj in towers) {
				tLogic = (TowerLogic)obj.GetComponent("TowerLogic");
				gameSave += obj.transform.position.x + ", " + obj.transform.position.y + ", " + obj.transform.position.z + ", " + tLogic.radiusCosts.Length + ", " + tLogic.radiusPointer + ", " + tLogic.radiusInc + ", " + tLogic.damageCosts.Length + ", " + tLogic.damagePointer + ", " + tLogic.damageInc + ", " + tLogic.rateCosts.Length + ", " + tLogic.ratePointer + ", " + tLogic.rateInc + ", " + getTowerNum(obj.transform.name) + ", " + tLogic._value + ", " + tLogic._health + ", " + tLogic._radius + ", " + tLogic._rate + ", " + tLogic._damage + ", " + tLogic._kills + ", " + tLogic._shots + "\n";
			}
		} else {
			gameSave += "0\n";
		}
		// The enemy count is the child count of _EnemySaveList, and only enemy-tagged objects
		// under that parent are written.
		Transform savedSpikesParent = GameObject.Find("_EnemySaveList").transform;
		GameObject[] enemies = GameObject.FindGameObjectsWithTag("enemy");
		EnemyLogic eLogic;
		if (savedSpikesParent.childCount > 0) {
			gameSave += savedSpikesParent.childCount + "\n";
			foreach (GameObject obj in enemies) {
				if (obj.transform.IsChildOf(savedSpikesParent)) {
					eLogic = (EnemyLogic)obj.GetComponent("EnemyLogic");
					gameSave += obj.transform.position.x + ", " + obj.transform.position.y + ", " + obj.transform.position.z + ", " + eLogic.myHealthMultiplier + ", " + eLogic.myHealth + ", " + eLogic._myValue + "\n";
				}
			}
		} else {
			gameSave += "0\n";
		}
		
		// The old file is deleted before the new one is written, and the best score is updated
		// locally as well.
		fileIO.deleteGameState(GameManager.levelToPlay,GameManager.gameDifficulty);
		fileIO.saveGameState(GameManager.levelToPlay,GameManager.gameDifficulty,gameSave);
		
		// update high score display
		if (score > GameManager.levelLastScore) {
			GameManager.levelLastScore = score;
			PlayerPrefs.SetInt("score_"+levelStuff.lID, score);
			PlayerPrefs.SetInt("wave_"+levelStuff.lID, waveNum);
		}
		
		GameManager.savingGame = false;
	}

	/// <summary>
	/// Returns the index of the GUI tower prefab with this name, or 99 when there is no GUI or no
	/// name matches.
	/// </summary>
	public int getTowerNum(string t) {
		if (GameGUI) {
			for (var i = 0; i < GameGUI.towerObjects.Length; i++) {
				if (GameGUI.towerObjects[i].name == t) return i;
			}
		} else {
			return 99;
		}
		return 99;
	}

	
}
