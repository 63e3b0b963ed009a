/*
 * Draws and animates the in-game heads-up display of a tower defence game with Unity's
 * immediate-mode GUI. Update runs on each frame that is neither paused nor over and advances the
 * state that OnGUI later reads: it slides panels with Mathf.Lerp, caches the TowerLogic or
 * EnemyLogic of the selected object, and computes the clock, wave countdown image and tower stat
 * strings. OnGUI then picks screens from flags read through GameLogic and GameManager: a promotion
 * dialog, a pre-start countdown, a game-over or quit menu, the play HUD, or a pause help sheet.
 * The play HUD hands the selected item to the GUI.Window callbacks enemyWindow and towerWindow,
 * which use the cached logic components and the sizes Update animated. Several choices are written
 * to PlayerPrefs as soon as the player changes them.
 */
using System;
using System.Collections;
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;

/// <summary>
/// playSound reaches the AudioSource through the legacy audio property, so this component needs an
/// AudioSource on the same object; the inspector fills the scene references, skin and texture
/// arrays below.
/// </summary>
[Serializable]
public class GameGUI : MonoBehaviour
{

	/// <summary>
	/// Shared game state that is read and written every frame: pause and game-over flags,
	/// selection, money, wave counters, and the flags that decide which screen OnGUI draws.
	/// </summary>
	public GameLogic	GameLogic;
	/// <summary>
	/// Supplies the crosshair textures, the crosshair screen position (sWidthC, sHeightC) and the
	/// mouse offsets mX and mY that are used while zooming.
	/// </summary>
	public CameraMover myCamera;
	public LinkedSpriteManager SM;
	/// <summary>
	/// Assigned to GUI.skin at the start of every OnGUI call, so that the named styles such as
	/// "TOWER_CENTER_W" or "upgrade" resolve against it.
	/// </summary>
	public GUISkin 	mySkin;
	/// <summary>
	/// Full-screen overlay drawn last in OnGUI with alpha fader, so it covers every other control
	/// while fading.
	/// </summary>
	public Texture2D 	menu_background_glow;
	/// <summary>
	/// Shown as one large button while GameManager.firstPlay is set; a click clears the flag and
	/// stores opt_firstPlay as 0.
	/// </summary>
	public Texture2D 	FirstPlayScreen;
	/// <summary>
	/// options_plus is drawn at guiFader alpha and options_minus is drawn over it at
	/// mini_options_fader alpha, so the open-panel art fades in over the closed art.
	/// </summary>
	public Texture2D	options_minus;
	public Texture2D	options_plus;

	/// <summary>
	/// Alpha of the overlay; it starts at 1 (fully covered) and doFader("IN"), started from Awake,
	/// lowers it to 0.
	/// </summary>
	float fader = 1;

	// display towers
	public TowerLogic	tLogic;
	/// <summary>
	/// Cached components of the selected enemy or tower; Update fills at most one of them by tag
	/// and clears both when the selection changes or disappears.
	/// </summary>
	public EnemyLogic	eLogic;
	/// <summary>
	/// Tower prefabs in shop order; the same index selects the matching entry in towerImages, the
	/// 128 px variants and towerPrices, and currentItemNum indexes all of them.
	/// </summary>
	public Transform[] towerObjects;
	/// <summary>
	/// 48 px icons for the bar-style panel; their Length sets the loop count and the upper bound of
	/// currentItemNum in both panel styles.
	/// </summary>
	public Texture2D[]	towerImages;
	/// <summary>
	/// Hover version of each small icon, drawn over it when its slot is under the mouse.
	/// </summary>
	public Texture2D[]	towerImages_o;
	/// <summary>
	/// 128 px tower image for the large panel and for the tower window; towerImages128o is the
	/// selected version and towerImages128r the unaffordable one.
	/// </summary>
	public Texture2D[]	towerImages128;
	public Texture2D[]	towerImages128o;
	public Texture2D[]	towerImages128r;
	/// <summary>
	/// Compared with GameLogic.money to grey out or lock a slot; a price above the current money
	/// blocks selection.
	/// </summary>
	public int[] towerPrices;
	/// <summary>
	/// Labels for the bar panel hover text, indexed by slot; each label is 7 px wide per character,
	/// and the array needs an entry for every slot in towerImages.
	/// </summary>
	string[]	towerNames = new string[] { "Gunner", "Artilery", "Flame Thrower", "Missile Launcher", "Laser", "Freezer", "Lightning", "Health", "Radar", "AntiFreeze", "Mega Bosster", "Nuclear Power" };

	// enemys
	public Texture2D[] enemyImages;
	/// <summary>
	/// Dim power-up icons indexed by currentPU, drawn when none of that power-up are left or while
	/// retargeting.
	/// </summary>
	public Texture2D[]	pImages;

	/// <summary>
	/// Background strips for the tower window; towerWindow picks one by the tower's _name.
	/// </summary>
	public Texture2D	strip_all_health;
	public Texture2D	strip_all_radar;
	public Texture2D	strip_all_booster;
	public Texture2D	strip_all_freezer;
	public Texture2D 	strip_all;
	/// <summary>
	/// Health strip drawn in the enemy window.
	/// </summary>
	public Texture2D 	strip_health;
	/// <summary>
	/// Drawn in place of the target button for the "Lightning" tower, which gets no manual
	/// targeting.
	/// </summary>
	public Texture2D	target_off;
	public Texture2D	target_on;
	/// <summary>
	/// When non-empty, shown centred over a half-transparent box during play.
	/// </summary>
	public string	specialMessage = string.Empty;
	public Texture2D	info_all;
	public Texture2D	info_half;
	public Texture2D	info_less;

	/// <summary>
	/// tooltipY is set in Update from the mouse; tooltipX, tooltipW and tooltipH are computed in
	/// OnGUI just before the floating tooltip is drawn.
	/// </summary>
	int tooltipX = 0;
	int tooltipY = 0;
	int tooltipW = 0;
	int tooltipH = 0;

	public Texture2D	indicator_off;
	public Texture2D	indicator_dull;
	public Texture2D	indicator_bright;

	/// <summary>
	/// Indexed by myHealthValue/1.25+1, truncated; for example 10 gives index 9 and 0 gives index
	/// 1, so the array must be longer than the largest health value divided by 1.25, plus 1.
	/// </summary>
	public Texture2D[] 	healthImages;
	/// <summary>
	/// Indexed by an upgrade pointer that runs from 0 up to the length of its cost table, so it
	/// needs one more entry than the longest cost table.
	/// </summary>
	public Texture2D[] 	powerImages;

	/// <summary>
	/// Tower_Bottom and Tower_Bottom_Plus belong to the large panel (interfaceLevel 0), the Dragger
	/// pair to the bar panel; each pair crossfades like the options art.
	/// </summary>
	public Texture2D	Tower_Bottom;
	public Texture2D	Tower_Bottom_Plus;
	public Texture2D	Tower_Bottom_Dragger;
	public Texture2D	Tower_Bottom_Dragger_Plus;
	public Texture2D	top_background;
	public Texture2D	top_pu_background;

	/// <summary>
	/// wave_graphic is indexed by gt_graphicnum (0 to 10) and enemy_win by
	/// GameLogic.enemiesSucceded.
	/// </summary>
	public Texture2D[]	wave_graphic;
	public Texture2D[]	enemy_win;
	/// <summary>
	/// Drawn at 0.5 alpha to dim the screen behind dialogs and message boxes.
	/// </summary>
	public Texture2D	black_background;

	/// <summary>
	/// Last selected transform seen by Update; a change resets the cached logic and the sell
	/// confirmation.
	/// </summary>
	Transform myItem;

	/// <summary>
	/// Slot shown in the large panel; currentItem and currentLogic hold that slot's prefab and its
	/// TowerLogic and are refreshed only when the slot changes.
	/// </summary>
	int currentItemNum;
	Transform currentItem;
	public TowerLogic currentLogic;
	/// <summary>
	/// Index into GameLogic.powerUPlistnames and powerUPlistheadings for the power-up carousel.
	/// </summary>
	int	currentPU = 0;
	/// <summary>
	/// Heal price of the selected tower, recomputed every Update; 0 means full health and shows
	/// "MAX".
	/// </summary>
	int health_cost = 0;
	/// <summary>
	/// Stat ranges of the large panel's slot, built in Update from the prefab's start values and
	/// upgrade tables.
	/// </summary>
	string rateString = string.Empty;
	string radiusString = string.Empty;
	string damageString = string.Empty;
	/// <summary>
	/// gt_mins and gt_secs split GameLogic.gameTime for the clock; gt_graphicnum picks the wave
	/// countdown image.
	/// </summary>
	int gt_mins = 0;
	int gt_secs = 0;
	public int gt_graphicnum = 10;

	/// <summary>
	/// guiFader rises from 0 to 1 once the game starts and fades in the HUD; firstPlayFader and
	/// firstPlayFlasher are not read by the code here.
	/// </summary>
	float guiFader = 0; 
	float firstPlayFader = 0; 
	float firstPlayFlasher = 0;

	/// <summary>
	/// Sell button clicks on the selected tower: 0 shows the price, 1 shows "Sure?", and the second
	/// click sells and resets to 0.
	/// </summary>
	int slaughterClicker = 0;
	string slaughterMessage = string.Empty;

	/// <summary>
	/// Window rects whose x comes from the screen width when the component is created; GUI.Window
	/// returns the dragged rect, which is stored back every OnGUI.
	/// </summary>
	Rect propertyWindowRectEnemy = new Rect(Screen.width-225, 10, 215, 245);
	Rect propertyWindowRectTower = new Rect(Screen.width-225, 10, 215, 400);
	/// <summary>
	/// Running y of the current row inside the property windows; each window sets a start value and
	/// adds 24 per row.
	/// </summary>
	public int posY=140;
	/// <summary>
	/// Top of the bar panel; Update slides it between Screen.height-94 (shown) and Screen.height+10
	/// (hidden).
	/// </summary>
	float bottomTowerPanelY = Screen.height-94;

	/// <summary>
	/// Starts true; when false, OnGUI skips the whole play HUD and pause screen.
	/// </summary>
	bool showGUI = true;
	/// <summary>
	/// Alpha and position of the mini options panel; it slides between the corner at (width-25,
	/// height-25) and (width-155, height-100).
	/// </summary>
	float mini_options_fader = 0;
	float mini_options_x=Screen.width-25;
	float mini_options_y=Screen.height-25;

	/// <summary>
	/// Alpha and position of the tower panel, animated in Update by GameLogic.sel and the interface
	/// level.
	/// </summary>
	public float sel_fader = 1;
	float sel_x=5;
	float sel_y=Screen.height-60;

	/// <summary>
	/// Promotion dialog toggle; when checked, Continue turns off opt_skiprank and saves it.
	/// </summary>
	bool show = false;

	/// <summary>
	/// Image of the point-of-view camera, drawn at the bottom of the tower window.
	/// </summary>
	public RenderTexture povTexture;


	/// <summary>
	/// Animated tower-window layout: towerPropFader is the alpha of the tower image,
	/// towerPropFaderCam the alpha of the camera view, towerPropMover the window height and
	/// towerPropY the top of the stat strip (48 minimised, 160 full).
	/// </summary>
	float towerPropFader=1f;
	float towerPropFaderCam=1f;
	float towerPropMover=0;
	float towerPropY=0;

	// power-ups
	string namep;
	int nump;

	/// <summary>
	/// p holds the bar panel slot parsed from the tooltip; 99 marks no slot hovered.
	/// </summary>
	string[] tt_temp;
	int p = 99;

	/// <summary>
	/// Sets starting state before the first Update: clears selection, starts the fade-in, applies
	/// the saved minimised layout and computes the window clamp bounds.
	/// </summary>
	public void Awake()
	{
		currentItem = null;
		myItem = null;

		sel_fader = 1;
		// Runs alongside Update and lowers fader by the frame time, so the overlay clears over
		// about one second of game time.
		this.StartCoroutine(doFader("IN"));

		// Starts directly at the minimised targets so the window does not animate down on the
		// first selection.
		if(GameManager.tower_property_min)
		{
			towerPropY=48;
			towerPropFaderCam=0;
			towerPropMover=236;
			towerPropFader=0;
		}

		// Clamp bounds for both property windows, taken from the tower rect; for example on a
		// 1024x768 screen with a 215x400 rect, swMinX is 807, swMaxX 799, swMinY 366 and swMaxY
		// 358, and a window past the Min value is put back at the Max value, 8 px further in.
		swMinX =  Screen.width - propertyWindowRectTower.width -2;
		swMaxX =  Screen.width - propertyWindowRectTower.width -10;

		swMinY = Screen.height - propertyWindowRectTower.height - 2;
		swMaxY = Screen.height - propertyWindowRectTower.height - 10;

		// Shown x of the tower panel: 5 for the large panel and 0 for the bar panel, matching the
		// targets Update eases toward.
		if(GameManager.interfaceLevel == 0)sel_x = 5;else sel_x = 0;
	}


	/// <summary>
	/// Lerp factor for the tower window animation, fixed once at creation from that frame's
	/// deltaTime times 20; it does not follow later frame times.
	/// </summary>
	float deltaT=Time.deltaTime*20;

	/// <summary>
	/// Large panel image for the current slot, set in Update to the highlighted version when that
	/// slot is the pending placement.
	/// </summary>
	Texture2D	tImage;


	/// <summary>
	/// Bounds computed in Awake and used by both window callbacks to pull a window back on screen.
	/// </summary>
	float swMinX;
	float swMaxX;
	float swMinY;
	float swMaxY;

	/// <summary>
	/// Cleared after Save Game State so the button greys out; set again by the other end-screen
	/// buttons.
	/// </summary>
	public bool	canSave=true;

	// sounds
	public AudioClip	soundClick;
	public AudioClip	soundChange;
	public AudioClip	soundSelect;
	public AudioClip	soundPlace;

	/// <summary>
	/// Advances per-frame HUD state that OnGUI reads.
	/// </summary>
	public void Update()
	{
		// Nothing here runs while the game is over or paused, so panel slides, cached logic and
		// the clock display freeze on those frames.
		if(!GameLogic.gameOver && !GameLogic.gamePause)
		{
			// Keeps Unity's runInBackground in step with the option toggled in the mini options
			// panel.
			if(Application.runInBackground != GameManager.opt_playBackground)Application.runInBackground = GameManager.opt_playBackground;
			// check if camerastart needs to parent a new object
			if(GameLogic.povCamera && GameLogic.mySelectedItem == transform.root && GameLogic.povCamera.parent != transform)
			{
				// When this object's root is the selection, the point-of-view camera is moved
				// under this transform and raised 5 units; the parent check makes this happen once
				// per selection.
				GameLogic.povCamera.parent = transform;
				Vector3 povPosition = GameLogic.povCamera.localPosition;
				povPosition.y+=5;
				GameLogic.povCamera.localPosition = povPosition;
			}

			// Mouse y counts from the bottom and GUI y from the top: with the mouse in the upper
			// half the tooltip sits 15 px below the cursor, otherwise 30 px above it.
			if(GameManager.opt_tooltips)
				if(Input.mousePosition.y > (Screen.height/2))tooltipY =(int)(Screen.height - Input.mousePosition.y+15);else tooltipY =(int)(Screen.height - Input.mousePosition.y-30);

			// Counts down each frame and recounts "enemy" plus "bomber" tagged objects only when
			// it reaches 0, then waits 10 frames again, which keeps the scene search off most
			// frames.
			GameLogic.numEnemyCheck--;
			if(GameLogic.numEnemyCheck == 0)
			{
				GameLogic.numEnemies = GameObject.FindGameObjectsWithTag("enemy").Length + GameObject.FindGameObjectsWithTag("bomber").Length;
				GameLogic.numEnemyCheck = 10;
			}

			// In game type 2 more than five towers disables selection and clears the pending
			// placement; back at five or fewer, selection is enabled again.
			if(GameManager.gameType == 2)
			{
				if(GameLogic.numTowers > 5 && !GameLogic.selDisabled)
				{
					GameLogic.myNewItem = null;
					GameLogic.selDisabled = true;

				}
				else if(GameLogic.numTowers < 6 && GameLogic.selDisabled)
				{
					GameLogic.selDisabled = false;
				}
			}

			// Hides the active panel while dragging or while selection is off; dividing deltaTime
			// by timeScale keeps the slide speed the same in real time at any game speed.
			if(GameLogic.dragging || GameLogic.selDisabled)
			{
				if(bottomTowerPanelY < Screen.height+10 || sel_y < Screen.height+128)
				{
					if(GameManager.interfaceLevel == 1)
						bottomTowerPanelY= Mathf.Lerp(bottomTowerPanelY, Screen.height+10, (Time.deltaTime*5)/Time.timeScale);
					else
						sel_y = Mathf.Lerp(sel_y, Screen.height+128, (Time.deltaTime*5)/Time.timeScale);
				}
			}
			else if(!GameLogic.dragging && !GameLogic.selDisabled)
			{
				if(bottomTowerPanelY > (Screen.height-94) || sel_y > Screen.height-60)
				{
					if(GameManager.interfaceLevel == 1)
						bottomTowerPanelY= Mathf.Lerp(bottomTowerPanelY, Screen.height-94, (Time.deltaTime*5)/Time.timeScale);
					else
						sel_y = Mathf.Lerp(sel_y, Screen.height-60, (Time.deltaTime*5)/Time.timeScale);
				}
			}


		
			// Marks the bar panel as off screen once its y, rounded to two decimals, passes the
			// screen bottom.
			if(upScale(bottomTowerPanelY) > Screen.height)GameLogic.dragged = true;else GameLogic.dragged = false;

			// fader
			if(GameLogic.gameStarted && guiFader < 1)guiFader+=Time.deltaTime;

			// graphic countdown
			if(GameLogic.nextWaveCounter < 10)
			{
				// Counts the wave image from 0 to 10 as the counter drops; for example a counter
				// of 3.456 rounds to 3.46 and gives int(6.54) = 6, and 0 gives 10.
				gt_graphicnum = (int)(10 - (Mathf.Round(GameLogic.nextWaveCounter*100)/100));
				GameLogic.enemyNumCountdown = 10;
			}
			else gt_graphicnum = GameLogic.enemyNumCountdown;

			// Fetches the component once per selection, by tag, so later frames reuse the cache; a
			// selection with another tag leaves both empty.
			if(GameLogic.mySelectedItem && !tLogic && !eLogic)
			{
				if(GameLogic.mySelectedItem.tag == "enemy")eLogic = GameLogic.mySelectedItem.GetComponent("EnemyLogic") as EnemyLogic;
				else if(GameLogic.mySelectedItem.tag == "tower")tLogic = GameLogic.mySelectedItem.GetComponent("TowerLogic") as TowerLogic;
			}
			else if(!GameLogic.mySelectedItem)
			{
				if(tLogic || eLogic)
				{
					tLogic = null;
					eLogic = null;

					slaughterClicker = 0;
					slaughterMessage = string.Empty;
				}
			}
			if(tLogic)
			{
				// get cost for healing
				if(tLogic._health < tLogic._starthealth)health_cost = ((tLogic._starthealth - tLogic._health)/10 * GameLogic.waveNum);
				else health_cost = 0;

				// Test to see if window should be open or close, depending on tower type
				if(Mathf.Round(tLogic.freezeAmount)==0)
				{
					if(GameManager.tower_property_min && tLogic._name == "Radar")
					{
						if(upScale(towerPropFader)>0)towerPropFader =Mathf.Lerp(towerPropFader, 0, deltaT);
						if(upScale(towerPropFaderCam)>0)towerPropFaderCam =Mathf.Lerp(towerPropFaderCam, 0, deltaT);
						if(Mathf.Round(towerPropMover)!=140)towerPropMover =Mathf.Lerp(towerPropMover, 140, deltaT);
						if(Mathf.Round(towerPropY)>48)towerPropY =Mathf.Lerp(towerPropY, 48, deltaT);
					}
					else if(!GameManager.tower_property_min && tLogic._name == "Radar")
					{
						if(upScale(towerPropFader)<1)towerPropFader =Mathf.Lerp(towerPropFader, 1, deltaT);
						if(upScale(towerPropFaderCam)>0)towerPropFaderCam =Mathf.Lerp(towerPropFaderCam, 0, deltaT);
						if(Mathf.Round(towerPropMover)!=252)towerPropMover =Mathf.Lerp(towerPropMover, 252, deltaT);
						if(Mathf.Round(towerPropY)<160)towerPropY =Mathf.Lerp(towerPropY, 160, deltaT);
					}

					else if(GameManager.tower_property_min && tLogic._name == "Booster")
					{
						if(upScale(towerPropFader)>0)towerPropFader =Mathf.Lerp(towerPropFader, 0, deltaT);
						if(upScale(towerPropFaderCam)>0)towerPropFaderCam =Mathf.Lerp(towerPropFaderCam, 0, deltaT);
						if(Mathf.Round(towerPropMover)!=188)towerPropMover =Mathf.Lerp(towerPropMover, 188, deltaT);
						if(Mathf.Round(towerPropY)>48)towerPropY =Mathf.Lerp(towerPropY, 48, deltaT);
					}
					else if(!GameManager.tower_property_min && tLogic._name == "Booster")
					{
						if(upScale(towerPropFader)<1)towerPropFader =Mathf.Lerp(towerPropFader, 1, deltaT);
						if(upScale(towerPropFaderCam)>0)towerPropFaderCam =Mathf.Lerp(towerPropFaderCam, 0, deltaT);
						if(Mathf.Round(towerPropMover)!=298)towerPropMover =Mathf.Lerp(towerPropMover, 298, deltaT);
						if(Mathf.Round(towerPropY)<160)towerPropY =Mathf.Lerp(towerPropY, 160, deltaT);
					}
					else if(GameManager.tower_property_min && tLogic._name == "Freezer")
					{
						if(upScale(towerPropFader)>0)towerPropFader =Mathf.Lerp(towerPropFader, 0, deltaT);
						if(upScale(towerPropFaderCam)>0)towerPropFaderCam =Mathf.Lerp(towerPropFaderCam, 0, deltaT);
						if(Mathf.Round(towerPropMover)!=210)towerPropMover =Mathf.Lerp(towerPropMover, 210, deltaT);
						if(Mathf.Round(towerPropY)>48)towerPropY =Mathf.Lerp(towerPropY, 48, deltaT);
					}
					else if(!GameManager.tower_property_min && tLogic._name == "Freezer")
					{
						if(upScale(towerPropFader)<1)towerPropFader =Mathf.Lerp(towerPropFader, 1, deltaT);
						if(upScale(towerPropFaderCam)<1)towerPropFaderCam =Mathf.Lerp(towerPropFaderCam, 1, deltaT);
						if(Mathf.Round(towerPropMover)!=428)towerPropMover =Mathf.Lerp(towerPropMover, 428, deltaT);
						if(Mathf.Round(towerPropY)<160)towerPropY =Mathf.Lerp(towerPropY, 160, deltaT);
					}
					else
					{
						if(GameManager.tower_property_min && (tLogic._name == "Health" || tLogic._name == "Anti Freeze" || tLogic._name == "Nuclear Energy"))
						{
							if(upScale(towerPropFader)>0)towerPropFader =Mathf.Lerp(towerPropFader, 0, deltaT);
							if(upScale(towerPropFaderCam)>0)towerPropFaderCam =Mathf.Lerp(towerPropFaderCam, 0, deltaT);
							if(Mathf.Round(towerPropMover)!=164)towerPropMover =Mathf.Lerp(towerPropMover, 164, deltaT);
							if(Mathf.Round(towerPropY)>48)towerPropY =Mathf.Lerp(towerPropY, 48, deltaT);
						}
						else if(!GameManager.tower_property_min && (tLogic._name == "Health" || tLogic._name == "Anti Freeze" || tLogic._name == "Nuclear Energy"))
						{
							if(upScale(towerPropFader)<1)towerPropFader =Mathf.Lerp(towerPropFader, 1, deltaT);
							if(upScale(towerPropFaderCam)>0)towerPropFaderCam =Mathf.Lerp(towerPropFaderCam, 0, deltaT);
							if(Mathf.Round(towerPropMover)!=275)towerPropMover =Mathf.Lerp(towerPropMover, 275, deltaT);
							if(Mathf.Round(towerPropY)<160)towerPropY =Mathf.Lerp(towerPropY, 160, deltaT);
						}
						else if(GameManager.tower_property_min)
						{
							if(towerPropFader>0 || Mathf.Round(towerPropMover)!=236 || Mathf.Round(towerPropY)>48)
							{
								towerPropMover =Mathf.Lerp(towerPropMover, 236, deltaT*2);
								// Easing toward -0.01 rather than 0 lets towerPropFader actually
								// fall below 0, so its >0 test can end.
								towerPropFader =Mathf.Lerp(towerPropFader, 0.01f*-1, deltaT);
								towerPropFaderCam =Mathf.Lerp(towerPropFaderCam, 0, deltaT);
								towerPropY =Mathf.Lerp(towerPropY, 48, deltaT);
							}
						}
						else if(!GameManager.tower_property_min)
						{
							// Full layout for other towers: height 451 with the tower image and
							// the camera view both faded in.
							if(towerPropFader<1 || Mathf.Round(towerPropMover)!=451 || Mathf.Round(towerPropY)<160)
							{
								towerPropMover =Mathf.Lerp(towerPropMover, 451, deltaT*2);
								towerPropFader =Mathf.Lerp(towerPropFader, 1, deltaT);
								towerPropFaderCam =Mathf.Lerp(towerPropFaderCam, 1, deltaT);
								towerPropY =Mathf.Lerp(towerPropY, 160, deltaT);
							}
						}
					}
				}
				else
				{
					// A frozen tower collapses the window to height 60, which leaves room only for
					// the frozen message.
					if(towerPropFader>0 || Mathf.Round(towerPropMover)!=60 || Mathf.Round(towerPropY)>48)
					{
						towerPropMover =Mathf.Lerp(towerPropMover, 60, deltaT*2);
						towerPropFader =Mathf.Lerp(towerPropFader, 0.01f*-1, deltaT);
						towerPropFaderCam =Mathf.Lerp(towerPropFaderCam, 0, deltaT);
						towerPropY =Mathf.Lerp(towerPropY, 48, deltaT);
					}
				}

				// The camera object is active only for towers whose full layout shows the camera
				// view; support towers and the minimised layout turn it off.
				if(tLogic._name == "Health" || tLogic._name == "Anti Freeze" || tLogic._name == "Nuclear Energy" || tLogic._name == "Radar" || tLogic._name == "Booster" || GameManager.tower_property_min)
				{
					if(GameLogic.povCamera.gameObject.active)GameLogic.povCamera.gameObject.active = false;
				}
				else
				{
					if(!GameLogic.povCamera.gameObject.active)GameLogic.povCamera.gameObject.active = true;
				}


			}


			// min options
			if(GameLogic.mini_options && mini_options_fader  < 1)
			{
				mini_options_fader+=Time.deltaTime;
				mini_options_x =Mathf.Lerp(mini_options_x, Screen.width-155, Time.deltaTime*5);
				mini_options_y =Mathf.Lerp(mini_options_y, Screen.height-100, Time.deltaTime*5);
			}
			else if(!GameLogic.mini_options && mini_options_fader  > 0)
			{
				mini_options_fader-=Time.deltaTime;
				mini_options_x =Mathf.Lerp(mini_options_x, Screen.width-25, Time.deltaTime*5);
				mini_options_y =Mathf.Lerp(mini_options_y, Screen.height-25, Time.deltaTime*5);
			}


			// min main gun panel
			if(GameManager.interfaceLevel == 0)
			{
				if(GameLogic.sel && sel_fader < 1)
				{
					sel_fader+=Time.deltaTime;
					sel_x =Mathf.Lerp(sel_x, 5, Time.deltaTime*5);
					sel_y =Mathf.Lerp(sel_y, Screen.height-60, Time.deltaTime*5);
				}
				else if(!GameLogic.sel && sel_fader  > 0)
				{
					sel_fader-=Time.deltaTime;
					sel_x =Mathf.Lerp(sel_x, -375, Time.deltaTime*5);
					sel_y =Mathf.Lerp(sel_y, Screen.height-25, Time.deltaTime*5);	
				}
			}
			else
			{
				if(GameLogic.sel && sel_fader < 1)
				{
					sel_fader+=Time.deltaTime;
					sel_x =Mathf.Lerp(sel_x, 0, Time.deltaTime*5);
				}
				else if(!GameLogic.sel && sel_fader  > 0)
				{
					sel_fader-=Time.deltaTime;
					sel_x =Mathf.Lerp(sel_x, -615, Time.deltaTime*5);
				}
				if(GameLogic.sel && sel_fader > .99f)
				{
					if(sel_x!=0)sel_x = 0;
				}
			}

			// For example 125.7 seconds gives 2 minutes and 5 seconds.
			if(GameLogic.gameTime > 60)gt_mins = (int)(GameLogic.gameTime/60);else gt_mins = 0;
			gt_secs =  (int)(GameLogic.gameTime-(gt_mins*60));
			// Clears the cached logic on a new selection; the lookup above has already run this
			// frame, so the new item's component is fetched on the next frame.
			if(myItem !=	GameLogic.mySelectedItem && GameLogic.mySelectedItem)
			{
				myItem =  GameLogic.mySelectedItem;
				tLogic = null;
				eLogic = null;

				slaughterClicker = 0;
				slaughterMessage = string.Empty;
			}
		
			// make sure the right image is displayed (not the one highlighted)
			if(GameManager.interfaceLevel == 0)
			{
				// Shows the highlighted image while the current slot is the pending placement in
				// GameLogic.myNewItem.
				if(GameLogic.myNewItem != towerObjects[currentItemNum])tImage = towerImages128[currentItemNum];
				else tImage = towerImages128o[currentItemNum];

				// Stat strings are rebuilt only when the slot changes, since they come from the
				// prefab's start values.
				if(currentItem != towerObjects[currentItemNum])
				{
					currentItem = towerObjects[currentItemNum];
					currentLogic = currentItem.GetComponent("TowerLogic") as TowerLogic;

					if(currentLogic._name == "Radar")
					{
						// Rate is shots per minute, 60 divided by the interval; for example start
						// 2, three rate upgrades and an increment of 0.5 give "30.0p/m..120.0p/m".
						rateString = ((60/currentLogic._startrate).ToString("#.0") + "p/m.."+ (((60/(currentLogic._startrate-(currentLogic.rateCosts.Length*currentLogic.rateInc))))).ToString("#.0")+"p/m");
						radiusString = string.Empty;
						damageString = string.Empty;
					}
					else if(currentLogic._name == "Health" || currentLogic._name == "Anti Freeze" || currentLogic._name == "Booster" || currentLogic._name == "Nuclear Energy")
					{
						rateString = ((60/currentLogic._startrate).ToString("#.0") + "p/m.."+ (((60/(currentLogic._startrate-(currentLogic.rateCosts.Length*currentLogic.rateInc))))).ToString("#.0")+"p/m");
						// Radius range runs from the start radius to start plus one increment per
						// radius upgrade; damage works the same way below.
						radiusString = (currentLogic._startradius +"u.." + (currentLogic._startradius + (currentLogic.radiusCosts.Length*currentLogic.radiusInc))) +"u";
						damageString = string.Empty;
					}
					else
					{
						rateString = ((60/currentLogic._startrate).ToString("#.0") + "p/m.."+ (((60/(currentLogic._startrate-(currentLogic.rateCosts.Length*currentLogic.rateInc))))).ToString("#.0")+"p/m");
						radiusString = (currentLogic._startradius +"u.." + (currentLogic._startradius + (currentLogic.radiusCosts.Length*currentLogic.radiusInc))) +"u";
						damageString = (currentLogic._startdamage + "hp..")+ (currentLogic._startdamage + (currentLogic.damageCosts.Length*currentLogic.damageInc))+"hp";
					}
				}
			}
		}
	}

	/// <summary>
	/// Called by Unity for each GUI event, so layout and input tests here run several times per
	/// frame; draws one set of screens chosen by the GameLogic and GameManager flags.
	/// </summary>
	public void OnGUI()
	{
		// Later named styles are looked up in this skin.
		GUI.skin = mySkin;	// inport the skin

		// Promotion dialog, drawn in addition to whatever screen the flags below choose.
		if(GameLogic.gameStage)
		{
			GUI.Box(new Rect(Screen.width/2-170,Screen.height/2-90,340,180), string.Empty, "D_BOXFRAME_WHITE");

			GUILayout.BeginArea(new Rect(Screen.width/2-170,Screen.height/2-90,340,180), "Congratulations!", "D_BOXFRAME_WHITE");
			GUILayout.Space(25);


			GUILayout.FlexibleSpace();

			GUILayout.Label("You Have killed "+GameLogic.enemiesDestroyed + " enemies !!", "TOWER_CENTER_W", GUILayout.Width(330));

			GUILayout.Space(5);
			GUILayout.Label("You have been promoted to","TOWER_CENTER_W", GUILayout.Width(300));
			GUILayout.Space(10);
			// rankNames is indexed by myRank, so myRank must stay inside that list.
			GUILayout.Label(GameLogic.rankNames[GameLogic.myRank].ToString(), "TOWER_CENTER",  GUILayout.Width(300));

			GUILayout.Space(10);

			GUILayout.BeginHorizontal();
			GUILayout.FlexibleSpace();

			if(GUILayout.Button("Continue",  GUILayout.Width(100),GUILayout.Height(22)))
			{
				playSound("click");
				GameLogic.gameStage = false;
				// Restores game speed from the chosen multiplier.
				Time.timeScale = GameLogic.gameTimeMultiplyer;

				if(show)
				{
					
					GameManager.opt_skiprank = false;
					// Stored as 1 or 0 because PlayerPrefs has no boolean type.
					PlayerPrefs.SetInt("opt_skiprank",  GameManager.opt_skiprank ? 1 : 0);
				}
			}
			
			GUILayout.FlexibleSpace();
			
			GUILayout.EndHorizontal();
		
			GUILayout.BeginHorizontal();

			GUILayout.FlexibleSpace();

			show = GUILayout.Toggle(show, "Dont show in this game", "D_TOGGLE", GUILayout.Width(140));

			GUILayout.FlexibleSpace();
		
			GUILayout.EndHorizontal();

			GUILayout.FlexibleSpace();

			GUILayout.EndArea();
		}

		// crosshair
		if(GameLogic.amZooming && !GameLogic.gamePause && GameLogic.gameStarted && !GameLogic.gamePause)

		{
			GUI.DrawTexture(new Rect(myCamera.sWidthC, myCamera.sHeightC, 128, 128), myCamera.crosshair);

			if(!GameLogic.mySelectedItem)	// but not if tooltip shown 
			{
				if(myCamera.mX > 0.3f) GUI.DrawTexture(new Rect(myCamera.sWidthC, myCamera.sHeightC, 128, 128), myCamera.crosshair_R);
				if(myCamera.mX < 0.3f*-1) GUI.DrawTexture(new Rect(myCamera.sWidthC, myCamera.sHeightC, 128, 128), myCamera.crosshair_L);
				if(myCamera.mY > 0.3f) GUI.DrawTexture(new Rect(myCamera.sWidthC, myCamera.sHeightC, 128, 128), myCamera.crosshair_U);
				if(myCamera.mY < 0.3f*-1) GUI.DrawTexture(new Rect(myCamera.sWidthC, myCamera.sHeightC, 128, 128), myCamera.crosshair_D);
			}
		}

		// Before the game starts only the countdown text is shown; otherwise a positive gameScore
		// selects the end screen.
		if(!GameLogic.gameStarted && !GameManager.firstPlay)
		{
			if(!GameLogic.gameOver)
			{
				// faded box
				
				GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 0.5f);
				GUI.DrawTexture(new Rect(Screen.width/2-100,Screen.height/2-20,200,40), black_background);
			
				GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 1);
				GUI.Label(new Rect(Screen.width/2-100,Screen.height/2-10,200,20), GameLogic.countdown, "TOWER_CENTER_W");
			}
		}
		else if(GameLogic.gameScore > 0)
		{
			// faded box
			
			GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 0.5f);
			GUI.DrawTexture(new Rect(0,0, Screen.width, Screen.height), black_background);	
			GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 1);

			// The same panel serves the quit request and game over; only the title differs.
			if(GameManager.wanttoquit)
				GUI.Box(new Rect(Screen.width/2-150,Screen.height/2-210,300,440), new GUIContent("W A N T  T O  Q U I T ?", "Dont Click!"), "D_BOXFRAME_WHITE");
			else
				GUI.Box(new Rect(Screen.width/2-150,Screen.height/2-210,300,440), new GUIContent("G A M E  O V E R !", "Dont Click!"), "D_BOXFRAME_WHITE");

			GUI.BeginGroup(new Rect(Screen.width/2-140,Screen.height/2-205,280,430));

				// Only gameScore 1 draws the panel contents; any other positive value shows the
				// dimmed frame alone.
				if(GameLogic.gameScore == 1)
				{
					GUI.Label(new Rect(10,30, 90, 32), "SCORE", "game_mode_label");
					GUI.Label(new Rect(93,30, 180, 32), GameLogic.score.ToString(), "game_mode_info");
					GUI.Label(new Rect(10,70, 90, 32), "RANK", "game_mode_label");
					GUI.Label(new Rect(93,70, 180, 32), GameLogic.rankNames[GameLogic.myRank], "game_mode_info");
					GUI.Label(new Rect(10,110, 90, 32), "WAVE", "game_mode_label");
					GUI.Label(new Rect(93,110, 180, 32), GameLogic.waveNum.ToString(), "game_mode_info");
					GUI.Label(new Rect(10,150, 90, 32), "BANK", "game_mode_label");
					// Game type 5 has unlimited money, so the bank shows text instead of an
					// amount.
					if(GameManager.gameType == 5)GUI.Label(new Rect(93,150, 180, 32), "unlimited $", "game_mode_info");
					else GUI.Label(new Rect(93,150, 180, 32), "$"+GameLogic.money.ToString(), "game_mode_info");

					GUI.Label(new Rect(10,190, 90, 32), "SCORE NAME", "game_mode_label");
					// The name is editable (up to 16 characters) only after at least one wave and
					// outside game type 5.
					if(GameLogic.waveNum > 0 && GameManager.gameType != 5)GameManager.uname = GUI.TextField(new Rect(93,190, 180, 32), GameManager.uname, 16, "game_mode_text");
					else GUI.Label(new Rect(93,190, 180, 32), GameManager.uname, "game_mode_info");


					// Save Game State is offered only after at least one wave and while fewer than
					// 10 enemies have got through; one press disables it through canSave.
					if(GameLogic.waveNum > 0 && GameLogic.enemiesSucceded < 10)
					{
						// save games
						if(!GameManager.Demo)
						{
							if(!canSave)GUI.enabled = false;
							
							if(GUI.Button(new Rect(50,250,180, 32), "Save Game State"))
							{
								playSound("click");
								canSave = false;
								GameLogic.saveGame();
							}
							GUI.enabled = true;
						}
						else GUI.Label(new Rect(50,250,180, 32), "Game Saving Disabled in demo", "game_mode_label_small");
					}
					if(GameLogic.score > 0)
					{
						// save score
						if(!GameManager.Demo && GameManager.gameType != 5)
						{

							// Score saving stays disabled while the name is still the placeholder
							// text.
							if(GameManager.uname == "Enter your name here")GUI.enabled = false;
							
							if(GUI.Button(new Rect(50,290,180, 32), "Save Score & Exit"))
							{
								playSound("click");
								PlayerPrefs.SetString("uname", GameManager.uname);
								canSave = true;
								// make sure it wont start trying to save score again
								GameLogic.gameScore = 5;
								GameLogic.StartCoroutine(GameLogic.saveScore());
							}
							GUI.enabled = true;
						}
						else if(GameManager.gameType == 5)GUI.Label(new Rect(50,290,180, 32), "Score Saving Disabled in Unlimited Money Mode", "game_mode_label_small");
						else GUI.Label(new Rect(50,290,180, 32), "Score Saving Disabled in demo", "game_mode_label_small");
					}
					// need a next button to resume game, so times have to be reset.
					if(GameManager.wanttoquit)
					{
						// Resuming clears the end-screen and pause flags and restores game speed
						// from the multiplier.
						if(GUI.Button(new Rect(50,330, 180, 32), "Continue Game"))
						{
							playSound("click");

							canSave = true;
							GameLogic.gameScore = 0;
							GameLogic.gameOver = false;
							GameManager.wanttoquit = false;
							GameLogic.gamePause = false;

							Time.timeScale = GameLogic.gameTimeMultiplyer;
						}
					}

					if(GUI.Button(new Rect(50,370, 180, 32), "EXIT TO MAIN MENU"))
					{
						playSound("click");
						canSave = true;
						GameLogic.gameScore = 3;
						// Clears waypoints before loading the title scene.
						GameLogic.wayPoints.Clear();
						
						GameManager.instance.playMusicTrack("menu");
						Application.LoadLevel("_Title");
					}
				}
			GUI.EndGroup();
		}
		else if((GameLogic.gameStarted && !GameLogic.gameOver) || GameManager.firstPlay)
		{
			// Play HUD and windows, or the pause sheet when paused.
			if(showGUI)
			{
				if(!GameLogic.gamePause)
				{
					if(!GameLogic.gameStage)
					{
						if(GameManager.firstPlay)
						{
							if(GUI.Button(new Rect(Screen.width/2-240,Screen.height/2-128,480,256), FirstPlayScreen, "buttonEmpty"))
							{
								GameManager.firstPlay = false;
								playSound("click");
								PlayerPrefs.SetInt("opt_firstPlay", 0);
							}
						}
						else
						{
							// specialMessage appears on every frame while it is non-empty;
							// clearing it removes the box.
							if(specialMessage.Length > 0)
							{
								// faded box
								GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 0.5f);
								GUI.DrawTexture(new Rect(Screen.width/2-150,Screen.height/2-25,300,50), black_background);
								GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 1);
								GUI.Label(new Rect(Screen.width/2-140,Screen.height/2-20,280,40), specialMessage, "TOWER_CENTER_W");
							}

							// mini options panel
							GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, guiFader);
							GUI.DrawTexture(new Rect(mini_options_x, mini_options_y, 150, 100), options_plus);
							GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, mini_options_fader);
							GUI.DrawTexture(new Rect(mini_options_x, mini_options_y, 150, 100), options_minus);
							GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, guiFader);

							// Corner button that opens and closes the options panel; closing
							// stores the voiceover and background options, and both paths clear
							// the pending tower.
							if(GUI.Button(new Rect(mini_options_x, mini_options_y, 20, 20), new GUIContent(string.Empty, "Left Click top open/close panel"), "boxEmpty"))
							{
								playSound("click");
								if(GameLogic.mini_options)
								{
									PlayerPrefs.SetInt("opt_voiceover",  GameManager.opt_voiceover ? 1 : 0);
									PlayerPrefs.SetInt("opt_playBackground",  GameManager.opt_playBackground ? 1 : 0);
									GameLogic.myNewItem = null;
								}
								else GameLogic.myNewItem = null;

								GameLogic.mini_options = !GameLogic.mini_options;
							}

							if(GameLogic.mini_options)
							{
								GUI.BeginGroup(new Rect(mini_options_x, mini_options_y, 150, 100), string.Empty);

								GUI.Label(new Rect(80,5,60,18), "FPS :: "+GameManager.instance.fps_string, "labelR");

								// Options are hidden while a tower is in manual retarget mode.
								if(!GameLogic.retargeting)
								{
									if(GUI.Button(new Rect(5,27,14,14), string.Empty, "D_ARROW_L"))
									{
										// Sound mode cycles 0..3 with wraparound, so left from 0
										// gives 3; each change is saved and applied at once.
										GameManager.opt_sound--;
										if(GameManager.opt_sound < 0)GameManager.opt_sound = 3;
										PlayerPrefs.SetInt("opt_sound", GameManager.opt_sound);
										GameManager.instance.setSound();
										playSound("click");
									}

									switch(GameManager.opt_sound)
									{
										case 0: GUI.Label(new Rect(21,25,112,20), "Sound Off", "labelC"); break;
										case 1: GUI.Label(new Rect(21,25,112,20), "Just SFX", "labelC"); break;
										case 2: GUI.Label(new Rect(21,25,112,20), "Just Music", "labelC"); break;
										case 3: GUI.Label(new Rect(21,25,112,20), "Music & SFX", "labelC"); break;
									}

									if(GUI.Button(new Rect(131,27,14,14), string.Empty, "D_ARROW_R"))
									{
										GameManager.opt_sound++;
										if(GameManager.opt_sound > 3)GameManager.opt_sound = 0;
										PlayerPrefs.SetInt("opt_sound", GameManager.opt_sound);
										GameManager.instance.setSound();
										playSound("click");
									}

									// Fullscreen takes effect immediately through
									// Screen.fullScreen; the voiceover and background toggles are
									// saved when the panel is closed.
									GameManager.opt_voiceover = GUI.Toggle(new Rect(1,46,70,20), GameManager.opt_voiceover, "play v/o", "D_TOGGLE");
									Screen.fullScreen = GUI.Toggle(new Rect(75,46,70,20), Screen.fullScreen, "Fullscrn", "D_TOGGLE");
									GameManager.opt_playBackground = GUI.Toggle(new Rect(1,70,145,20), GameManager.opt_playBackground, "Play In Background", "D_TOGGLE");
								}

								GUI.EndGroup();
							}

							// Passes the current tooltip string to GameLogic.guiHover.
							GameLogic.guiHover = GUI.tooltip;

							// top panel
							GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, guiFader);
							GUI.DrawTexture(new Rect(5,5,333,70), top_background);

							GUI.Label(new Rect(9,25,60,26), GameLogic.waveNum.ToString(), "TOWER_CENTER_W");
							GUI.Label(new Rect(74,0,130,26), GameLogic.score.ToString(), "TOP_TEXT");

							if(GameManager.gameType == 5)GUI.Label(new Rect(150,0,100,26), "Unlimited", "TOP_TEXT");
							else GUI.Label(new Rect(150,0,100,26), "$"+GameLogic.money.ToString(), "TOP_TEXT");

							// Game speed cycles 1..6 (1..2 in the demo) and is applied to
							// Time.timeScale straight away.
							if(GUI.Button(new Rect(110,48,50,30), new GUIContent(string.Empty, "Left Click to change game speed\nShortcut: [ and ]"), "buttonEmpty"))
							{
								playSound("change");
								if(!GameManager.Demo)
								{
									if(GameLogic.gameTimeMultiplyer < 6)GameLogic.gameTimeMultiplyer += 1;
									else GameLogic.gameTimeMultiplyer = 1;
								}
								else
								{
									if(GameLogic.gameTimeMultiplyer < 2)GameLogic.gameTimeMultiplyer += 1;
									else GameLogic.gameTimeMultiplyer = 1;
								}
								Time.timeScale = GameLogic.gameTimeMultiplyer;
							}

							// Flipping gamePause swaps this HUD for the pause sheet on the next
							// GUI pass.
							if(GUI.Button(new Rect(160,48,80,30), new GUIContent(string.Empty, "Left Click to pause game\nShortcut: P"), "buttonEmpty"))
							{
								GameLogic.gamePause = !GameLogic.gamePause;
								playSound("click");
							}

							GUI.Label(new Rect(126,50,40,26), Time.timeScale.ToString("f1"), "TOP_TEXT_SM");

							// flash the clock when time is running out
							if(GameManager.gameType == 3 && GameLogic.gameTime < 120 && Mathf.Round(GameLogic.gameTime) % 2 == 0)GUI.color = new Color(1, 0, 0);
							// Zero-pads minutes to three digits and seconds to two; 2 minutes 5
							// seconds shows "002:05".
							GUI.Label(new Rect(180,50,80,26), string.Format("{0,3:000}:{1,2:00}", gt_mins, gt_secs), "TOP_TEXT");
							GUI.color = new Color(1, 1, 1);

							GUI.Label(new Rect(74,25,100,26), GameLogic.rankNames[GameLogic.myRank].ToString(), "TOP_TEXT_SM");
							GUI.Label(new Rect(242,0,30,26), GameLogic.numTowers.ToString()+"/"+GameLogic.numTowersAll.ToString(), "TOP_TEXT_SM");
							GUI.Label(new Rect(289,0,30,26), GameLogic.enemiesDestroyed.ToString(), "TOP_TEXT_SM");

							GUI.DrawTexture(new Rect(5,5,68,68), wave_graphic[gt_graphicnum]);
							// One image per number of enemies that got through, so enemy_win needs
							// an entry for every count reached.
							GUI.DrawTexture(new Rect(5,75,70,142), enemy_win[GameLogic.enemiesSucceded]);

							// next wave
							if(GameLogic.numEnemySpawners < 2 && !GameLogic.gameStage)
							{
								// The W key, seen as a KeyDown event in this pass, has the same
								// effect as the button; both require fewer than two active
								// spawners.
								if(GUI.Button(new Rect(66,55,18,18), new GUIContent(string.Empty, "Left Click to send in next wave or Press W"), "NEXT_WAVE") || ((Event.current.type == EventType.KeyDown) && (Event.current.character == char.Parse("W") || Event.current.character == char.Parse("w"))))
								{
									if(!GameManager.firstPlay)
									{
										GameLogic.enemyNumCountdown = 10;
										GameLogic.doNextWave();
										playSound("change");
									}
								}
							}

							// power-ups
							if(GameLogic.powerUPlist.Count > 0)
							{
								GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 0.7f);
								GUI.DrawTexture(new Rect(340,5,128,64), top_pu_background);

								if(!GameLogic.retargeting)
								{
									if(currentPU > 0 && GUI.Button(new Rect(414,29,20,26), new GUIContent(string.Empty, "Left Click to go to previous power-up"), "TOWER_BUTTON_LEFT"))
									{
										playSound("click");
										currentPU--;
										if(currentPU < 0)currentPU = 0;
									}
									if(currentPU < GameLogic.powerUPlist.Count-1 && GUI.Button(new Rect(448,29,20,26), new GUIContent(string.Empty, "Left Click to go to next power-up"), "TOWER_BUTTON_RIGHT"))
									{
										playSound("click");
										currentPU++;
										if(currentPU > GameLogic.powerUPlist.Count-1)currentPU = GameLogic.powerUPlist.Count-1;
									}
								}

								namep = GameLogic.powerUPlistnames[currentPU];
								// The count comes from the list keyed by name and is converted,
								// since the stored value is an object.
								nump = Convert.ToInt32(GameLogic.powerUPlist[namep]);

								if(nump > 0 && !GameLogic.retargeting)
								{
									GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 1);
									// The button style is the power-up's own name, so the skin
									// needs a style for each power-up.
									if(GUI.Button(new Rect(338,2,45,45), new GUIContent(string.Empty, "Left Click to use "+namep+" power-up"), namep))
									{
										playSound("change");
										GameLogic.usePowerup(namep);
									}
									GUI.Label(new Rect(381,10,84,20), GameLogic.powerUPlistheadings[currentPU].ToString(), "TOP_TEXT_SM_R");
								}
								else
								{
									GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 0.5f);
									GUI.DrawTexture(new Rect(338,2,45,45), pImages[currentPU]);
									GUI.Label(new Rect(381,10,84,20), GameLogic.powerUPlistheadings[currentPU].ToString(), "TOP_TEXT_SM_R");
								}

								GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 1);
								GUI.Label(new Rect(439,29,24,26), new GUIContent(nump.ToString(), "Number of "+namep+" power-ups left"), "TOP_TEXT_SM");
							}

							// tower selection
							if(GameManager.interfaceLevel == 0)
							{
								if(towerObjects.Length > 0 && towerImages.Length > 0)
								{
									GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, guiFader);
									GUI.DrawTexture(new Rect(sel_x, sel_y, 400, 100), Tower_Bottom_Plus);
									GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, sel_fader);
									GUI.DrawTexture(new Rect(sel_x, sel_y, 400, 100), Tower_Bottom);
									GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, guiFader);

									if(!GameLogic.retargeting && GUI.Button(new Rect(sel_x+370, sel_y, 25, 25), new GUIContent(string.Empty, "Left Click to open/close panel"), "buttonEmpty"))
									{
										playSound("click");
										GameLogic.sel = !GameLogic.sel;
									}

									if(GameLogic.sel)
									{
										// Unaffordable towers show the red image and get no
										// button.
										if(towerPrices[currentItemNum] > GameLogic.money)
										{
											GUI.DrawTexture(new Rect(sel_x+20, sel_y-68, 128, 128), towerImages128r[currentItemNum]);
										}
										else if(GUI.Button(new Rect(sel_x+20, sel_y-68, 128, 128), new GUIContent(tImage, "Left Click to select tower\nShortcut: up/down arrow"), "TOWER_BUTTON") || ((Event.current.keyCode == KeyCode.UpArrow || Event.current.keyCode == KeyCode.DownArrow) && Event.current.type == EventType.KeyDown))
										{
											if(!GameLogic.retargeting)
											{
												playSound("click");
												if(GameLogic.myNewItem != towerObjects[currentItemNum])GameLogic.myNewItem = towerObjects[currentItemNum];
												else GameLogic.myNewItem = null;
											}
										}

										if(!GameLogic.retargeting && GUI.Button(new Rect(sel_x+350, sel_y, 25, 25), new GUIContent(string.Empty, "Left Click to swap selection system"), "icon_cycle"))
										{
											playSound("click");
											// Switches between the large panel and the bar panel
											// and saves the choice.
											if(GameManager.interfaceLevel == 0)GameManager.interfaceLevel = 1;else GameManager.interfaceLevel = 0;
											PlayerPrefs.SetInt("interfaceLevel", GameManager.interfaceLevel);
										}

										GUI.BeginGroup(new Rect(sel_x, sel_y-28, 400, 128));

										if(!GameLogic.retargeting)
										{
											if(currentItemNum > 0)
											{
												if(GUI.Button(new Rect(0,28,20,26), new GUIContent(string.Empty, "Left Click to go to previous tower\nShortcut: left arrow"), "TOWER_BUTTON_LEFT"))
												{
													playSound("click");
													// Changing slot clears the pending placement, so a
													// tower cannot be placed from a slot that is no
													// longer shown.
													GameLogic.myNewItem = null;
													currentItemNum--;
													if(currentItemNum < 0)currentItemNum = 0;
												}
											}
											if(currentItemNum < towerImages.Length-1)
											{
												if(GUI.Button(new Rect(148,28,20,26), new GUIContent(string.Empty, "Left Click to go to next tower\nShortcut: right arrow"), "TOWER_BUTTON_RIGHT"))
												{
													playSound("click");
													GameLogic.myNewItem = null;
													currentItemNum++;
													if(currentItemNum > towerImages.Length-1)currentItemNum = towerImages.Length-1;
												}
											}
										}

										if(currentLogic)
										{
											GUI.Label(new Rect(170,26,100,26), currentLogic._name, "TOWER_NAME");
											GUI.Label(new Rect(280,26,70,26), "$"+currentLogic._cost, "TOWER_PRICE");
											GUI.Label(new Rect(140,53,255,75), currentLogic._desc);
										}

										GUI.EndGroup();

										GameLogic.guiHover = GUI.tooltip;
									}
								}
							}
							else if(towerObjects.Length > 0 && towerImages.Length > 0 && bottomTowerPanelY < Screen.height)
							{
								GUI.BeginGroup(new Rect(sel_x, bottomTowerPanelY, towerImages.Length*64, 94));

								GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, guiFader);
								GUI.DrawTexture(new Rect(0,69,640,25), Tower_Bottom_Dragger_Plus);
								GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, sel_fader);
								GUI.DrawTexture(new Rect(0,69,640,25), Tower_Bottom_Dragger);
								GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, guiFader);

								if(!GameLogic.retargeting)
								{
									if(GUI.Button(new Rect(615,69,25,25), new GUIContent(string.Empty, "Left Click to open/close panel"), "boxEmpty"))
									{
										GameLogic.sel = !GameLogic.sel;
										playSound("click");
									}
									if(GUI.Button(new Rect(590,69,25,25), new GUIContent(string.Empty, "Left Click to swap selection system"), "icon_cycle"))
									{
										playSound("click");
										if(GameManager.interfaceLevel == 0)GameManager.interfaceLevel = 1;else GameManager.interfaceLevel = 0;
										PlayerPrefs.SetInt("interfaceLevel", GameManager.interfaceLevel);
									}
								}

								// Each icon's tooltip is its slot number, so a one- or
								// two-character tooltip means a slot is hovered; for example
								// hovering slot 3 sets "3", p becomes 3 and the overlay and name
								// are drawn when the loop reaches i = 3.
								p = 99;
								for(int i = 0; i < towerImages.Length; i++)
								{
									if(GameLogic.money < towerPrices[i])
									{
										GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 0.3f);
										GUI.Box(new Rect(i*50, 30, 48, 48), new GUIContent(towerImages[i], i.ToString()), "buttonEmpty");

										if(!GameLogic.retargeting)
										{
											GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 0.6f);
											if(GUI.tooltip.Length < 3 && GUI.tooltip.Length > 0)
											{
												p = UnityBuiltins.parseInt(GUI.tooltip);
												if(p == i)
													GUI.Label(new Rect(p*50+24, 13, towerNames[p].Length*7, 16), towerNames[p], "newTowerName");
											}
										}
									}
									else
									{
										GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, guiFader);
										GUI.Box(new Rect(i*50, 30, 48, 48), new GUIContent(towerImages[i], i.ToString()), "buttonEmpty");

										if(!GameLogic.retargeting && GUI.tooltip.Length < 3 && GUI.tooltip.Length > 0)
										{
											p = UnityBuiltins.parseInt(GUI.tooltip);
											if(p == i)
											{
												GUI.DrawTexture(new Rect(p*50, 30, 48, 48), towerImages_o[p]);
												GUI.Label(new Rect(p*50+24, 13, towerNames[p].Length*7, 16), towerNames[p], "newTowerName");
											}
										}
									}

									GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, guiFader);
									// Price under each slot, drawn at full HUD alpha whether
									// affordable or not.
									GUI.Label(new Rect(i*50-2, 76, 50, 16), "$"+towerPrices[i].ToString(), "labelC_smaller");
								}

								GUI.EndGroup();
							}
						}
					}

					// property windows
					GUI.depth = 5;
					if(GameLogic.mySelectedItem && eLogic)
					{
						propertyWindowRectEnemy = GUI.Window(0, propertyWindowRectEnemy, enemyWindow, new GUIContent(string.Empty+eLogic._name.ToString(), "Dont Click!"));
						GUI.FocusWindow(0);
					}
					else if(GameLogic.mySelectedItem && tLogic)
					{
						propertyWindowRectTower.height = towerPropMover;
						propertyWindowRectTower = GUI.Window(1, propertyWindowRectTower, towerWindow, new GUIContent(string.Empty+tLogic._name.ToString(), "Dont Click!"));
						GUI.FocusWindow(1);
					}
				}
				else if(!GameManager.wanttoquit)
				{
				// faded box
				
				GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 0.5f);
				GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height), black_background);
				
				GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 1);
				
				GUILayout.BeginArea(new Rect(Screen.width/2-165,Screen.height/2-238,330,476), "G A M E  P A U S E D", "D_BOXFRAME_WHITE");
				GUILayout.Space(30);
				GUILayout.BeginVertical();
				
				GUILayout.BeginHorizontal();
				
				GUILayout.Space(30);
				
				GUILayout.Label("1", "D_BOX_SQUARE_LOADER" , GUILayout.Width(26), GUILayout.Height(26));
				GUILayout.Space(10);
				GUILayout.Label("Heal Selected Tower");
				
				GUILayout.FlexibleSpace();
				
				GUILayout.EndHorizontal();
				
				GUILayout.Space(5);
				
				GUILayout.BeginHorizontal();
				
				GUILayout.Space(30);
				
				GUILayout.Label("2" , "D_BOX_SQUARE_LOADER", GUILayout.Width(26), GUILayout.Height(26));
				GUILayout.Space(10);
				GUILayout.Label("Upgrade Selected Tower Damage Ability");
				
				GUILayout.FlexibleSpace();
				
				GUILayout.EndHorizontal();
				
				GUILayout.Space(5);
				
				GUILayout.BeginHorizontal();
				
				GUILayout.Space(30);
				
				GUILayout.Label("3" , "D_BOX_SQUARE_LOADER", GUILayout.Width(26), GUILayout.Height(26));
				GUILayout.Space(10);
				GUILayout.Label("Upgrade Selected Tower Fire Frequency");
				
				GUILayout.FlexibleSpace();
				
				GUILayout.EndHorizontal();
				
				GUILayout.Space(5);
				
				GUILayout.BeginHorizontal();
				
				GUILayout.Space(30);
				
				GUILayout.Label("4" , "D_BOX_SQUARE_LOADER", GUILayout.Width(26), GUILayout.Height(26));
				GUILayout.Space(10);
				GUILayout.Label("Upgrade Selected Tower Target Range");
				
				GUILayout.FlexibleSpace();
				
				GUILayout.EndHorizontal();
				
				GUILayout.Space(5);
				
				GUILayout.BeginHorizontal();
				
				GUILayout.FlexibleSpace();
				
				GUILayout.Label("Note: Tower upgrades only if funds available.");
				
				GUILayout.FlexibleSpace();
				
				GUILayout.EndHorizontal();
				
				GUILayout.Space(16);
				
				GUILayout.BeginHorizontal();
				
				GUILayout.Space(48);
				
				GUILayout.Label("T", "D_BOX_SQUARE_LOADER",  GUILayout.Width(26), GUILayout.Height(26));
				GUILayout.Space(10);
				GUILayout.Label("Manual Target / Untarget current tower");
				
				GUILayout.FlexibleSpace();
				
				GUILayout.EndHorizontal();
				
				GUILayout.Space(5);
				
				GUILayout.BeginHorizontal();
				
				GUILayout.Space(48);
				
				GUILayout.Label("P", "D_BOX_SQUARE_LOADER", GUILayout.Width(26), GUILayout.Height(26));
				GUILayout.Space(10);
				GUILayout.Label("Pause / UnPause the current game");
				
				GUILayout.FlexibleSpace();
				
				GUILayout.EndHorizontal();
				
				GUILayout.Space(5);
				
				GUILayout.BeginHorizontal();
				
				GUILayout.Space(48);
				
				GUILayout.Label("W" , "D_BOX_SQUARE_LOADER",  GUILayout.Width(26), GUILayout.Height(26));
				GUILayout.Space(10);
				GUILayout.Label("Send in next Wave (If available)");
				
				GUILayout.FlexibleSpace();
				
				GUILayout.EndHorizontal();
				
				GUILayout.Space(5);
				
				GUILayout.BeginHorizontal();
				
				GUILayout.Space(48);
				
				GUILayout.Label("S" , "D_BOX_SQUARE_LOADER",  GUILayout.Width(26), GUILayout.Height(26));
				GUILayout.Space(10);
				GUILayout.Label("Sell selected Tower (Press twice)");
				
				GUILayout.FlexibleSpace();
				
				GUILayout.EndHorizontal();
				
				GUILayout.Space(5);
				
				GUILayout.BeginHorizontal();
				
				GUILayout.Space(10);
				
				GUILayout.Label("[", "D_BOX_SQUARE_LOADER", GUILayout.Width(26), GUILayout.Height(26));
				GUILayout.Space(12);
				GUILayout.Label("]", "D_BOX_SQUARE_LOADER", GUILayout.Width(26), GUILayout.Height(26));
				GUILayout.Space(10);
				GUILayout.Label("Decrease/Increase Game Speed");
				
				GUILayout.FlexibleSpace();
				
				GUILayout.EndHorizontal();
				
				GUILayout.Space(5);
				
				GUILayout.BeginHorizontal();
				
				GUILayout.Space(10);
				
				GUILayout.Label("ESC", "D_BOX_SQUARE_LOADER", GUILayout.Width(64), GUILayout.Height(26));
				GUILayout.Space(10);
				GUILayout.Label("Game Exit Menu");
				
				GUILayout.FlexibleSpace();
				
				GUILayout.EndHorizontal();
				
				GUILayout.Space(5);
				
				GUILayout.BeginHorizontal();
				
				GUILayout.Space(10);
				
				GUILayout.Label("CTRL", "D_BOX_SQUARE_LOADER", GUILayout.Width(64), GUILayout.Height(26));
				GUILayout.Space(10);
				GUILayout.Label("Zoom in / out of game circuit");
				
				GUILayout.FlexibleSpace();
				
				GUILayout.EndHorizontal();
				
				GUILayout.Space(5);
				
				GUILayout.BeginHorizontal();
				
				GUILayout.Space(10);
				
				GUILayout.Label("SPACE", "D_BOX_SQUARE_LOADER", GUILayout.Width(64), GUILayout.Height(26));
				GUILayout.Space(10);
				GUILayout.Label("Clear Selection");
				
				GUILayout.FlexibleSpace();
				
				GUILayout.EndHorizontal();
				
				GUILayout.FlexibleSpace();
				
				GUILayout.BeginHorizontal();
				
				GUILayout.FlexibleSpace();
				
				if(GUILayout.Button("Continue Game", GUILayout.Width(150)))
				{
					playSound("click");

					GameLogic.gamePause = false;
					// Resuming restores game speed from the chosen multiplier.
					Time.timeScale = GameLogic.gameTimeMultiplyer;
				}
				
				GUILayout.FlexibleSpace();
				
				GUILayout.EndHorizontal();
				
				GUILayout.Space(10);
				
				GUILayout.EndVertical();
				
				GUILayout.EndArea();
				}
			}
		}
		
		// Floating tooltip only for text containing "Left Click"; its width is 7 px per character
		// of the first line, and it is 40 px high for two lines, otherwise 20.
		if(!GameLogic.retargeting && GameManager.opt_tooltips && GUI.tooltip.IndexOf("Left Click") > -1)
		{
			if(GUI.tooltip.IndexOf("\n") > -1)
			{
				tt_temp = GUI.tooltip.Split("\n"[0]);
				tooltipW = 7*tt_temp[0].Length;
				tooltipH = 40;	
			}
			else
			{
				tooltipW =7*GUI.tooltip.Length;
				tooltipH = 20;
			}

			// Placed right of the cursor in the left half of the screen and left of it in the
			// right half, so it stays on screen.
			if(Input.mousePosition.x < Screen.width/2)tooltipX =(int)(Input.mousePosition.x+5);else tooltipX =(int)(Input.mousePosition.x-tooltipW-5);
			GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 0.75f);
			GUI.Label(new Rect(tooltipX, tooltipY, tooltipW, tooltipH), GUI.tooltip, "tooltip");
		}

		// Drawn last so the fade overlay covers every control.
		if(fader > 0)
		{
			GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, fader);
			GUI.DrawTexture(new Rect(0,0, Screen.width, Screen.height), menu_background_glow);				
		}


	}
		
	/// <summary>
	/// "IN" lowers fader from 1 to 0 in about one second of scaled time; "OUT" raises it from 0 to
	/// 1 twice as fast; any other value does nothing.
	/// </summary>
	public IEnumerator doFader(string dir)
{
	if(dir == "IN")
	{
		fader = 1;
		while(fader > 0)
		{
			fader-=Time.deltaTime;
			yield return null;
		}
	}
	else if(dir == "OUT")
	{
		fader = 0;
		while(fader < 1)
		{
			fader+=Time.deltaTime*2;
			yield return null;
		}
	}

}

/// <summary>
/// Window body for the selected enemy: image, description and health row, then drag or clamp
/// handling.
/// </summary>
public void enemyWindow(int windowID)
	{
		posY=210;

		GUI.depth = 5;
		GUI.Label(new Rect(5,15,213,213), enemyImages[eLogic.enemyNum]);
		GUI.Label(new Rect(0,25,213,20), new GUIContent(eLogic._desc, "Dont Click!"), "labelC_small_red");

		GUI.DrawTexture(new Rect(2,posY,213,18), strip_health);
		GUI.Label(new Rect(34,posY+1,68,16),new GUIContent(eLogic.myHealth+" hp ", "Dont Click!"), "upgrade");
		// Same index rule as healthImages above: for example myHealthValue 5 gives index 5.
		GUI.DrawTexture(new Rect(103,posY+2,72,14), healthImages[(int)(eLogic.myHealthValue/1.25f+1)]);

		// Dragging is allowed only while the window is inside the screen with a 1 px margin;
		// outside it the window is moved back in, 10 px from the left or top edge, or to the clamp
		// bounds from Awake.
		if(propertyWindowRectEnemy.x > 1
		   && propertyWindowRectEnemy.x < Screen.width - propertyWindowRectEnemy.width-1
		   && propertyWindowRectEnemy.y > 1
		   && propertyWindowRectEnemy.y < Screen.height - propertyWindowRectEnemy.height-1)
			GUI.DragWindow(new Rect(0,0,215, 30));
		else
		{
			if(propertyWindowRectEnemy.x < 2)propertyWindowRectEnemy.x = 10;
			else if(propertyWindowRectEnemy.x > swMinX)propertyWindowRectEnemy.x = swMaxX;
			
			if(propertyWindowRectEnemy.y < 2)propertyWindowRectEnemy.y = 10;
			else if(propertyWindowRectEnemy.y > swMinY)propertyWindowRectEnemy.y = swMaxY;
		}
		

		GameLogic.guiHover = GUI.tooltip;
	}
	
	/// <summary>
	/// Window body for the selected tower; rows are laid out from posY downward in 24 px steps, and
	/// which rows appear depends on _name.
	/// </summary>
	public void towerWindow(int windowID)	
	{
		if(tLogic)
		{
			GUI.depth = 5;
			
			// *********** TOP OF STRIP ************************

			if(Mathf.Round(tLogic.freezeAmount)==0)
			{

				// The minus and plus icons flip the minimised preference and save it; Update then
				// animates the layout toward the new targets.
				if(!GameManager.tower_property_min)
				{
					posY = (int)towerPropY;
					if(GUI.Button(new Rect(190,-2,26,26), string.Empty, "icon_minus"))
					{
						playSound("click");
						GameManager.tower_property_min = true;
						PlayerPrefs.SetInt("tower_property_min",  GameManager.tower_property_min ? 1 : 0);
					}
				}
				else
				{
					posY = (int)towerPropY;
					if(GUI.Button(new Rect(190,-2,26,26), string.Empty, "icon_plus"))
					{
						playSound("click");
						GameManager.tower_property_min = false;
						PlayerPrefs.SetInt("tower_property_min",  GameManager.tower_property_min ? 1 : 0);
					}
				}

				if(towerPropFader >0)
				{
					GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, towerPropFader);
					GUI.DrawTexture(new Rect(45, 30, 128, 128), towerImages128[tLogic.towerNum]);
				}
			}
			GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 1);

			if(Mathf.Round(tLogic.freezeAmount)==0)
			{
				// TOP BIT
				if(tLogic._name == "Radar")GUI.DrawTexture(new Rect(2,posY,213,166), strip_all_radar);
				else if(tLogic._name == "Health" || tLogic._name == "Anti Freeze" || tLogic._name == "Nuclear Energy")GUI.DrawTexture(new Rect(2,posY,213,166), strip_all_health);
				else if(tLogic._name == "Booster")	GUI.DrawTexture(new Rect(2,posY,213,166), strip_all_booster);
				else if(tLogic._name == "Freezer")
				{
					GUI.DrawTexture(new Rect(2,posY,213,166), strip_all_freezer);
					
					if(GUI.Button(new Rect(167,posY+96,46,46), new GUIContent(string.Empty, "Press T to Target/Untarget"), "target"))
					{
						playSound("click");
						GameLogic.retargeting = !GameLogic.retargeting;
					}
				}
				else
				{
					GUI.DrawTexture(new Rect(2,posY,213,166), strip_all);
					if(tLogic._name != "Lightning")
					{
						if(GUI.Button(new Rect(167,posY+120,46,46), new GUIContent(string.Empty, "Press T to Target/Untarget"), "target"))
						{
							playSound("click");
							GameLogic.retargeting = !GameLogic.retargeting;
						}
					}
					else
						GUI.DrawTexture(new Rect(167,posY+120,46,46), target_off);
				}


				// **** TOP

				GUI.Label(new Rect(4,posY+1,100,20), "Value $"+tLogic._value, "non_upgrade");

				GUI.Label(new Rect(102,posY+1,73,20), "Sell", "upgrade_c");

				// Sell value is a fifth of the tower value; for example 230 shows "$46".
				if(slaughterClicker == 0)
					slaughterMessage = "$"+Mathf.Round((tLogic._value/5));
				else if(slaughterClicker == 1)
					slaughterMessage = "Sure?";

				// The S key counts like a click, so pressing it twice sells the tower.
				if(GUI.Button(new Rect(175,posY+1,38,20), slaughterMessage, "upgrade") || ((Event.current.type == EventType.KeyDown) && ((Event.current.character == char.Parse("S") || Event.current.character == char.Parse("s")))))
				{
					playSound("click");
					slaughterClicker++;
					if(slaughterClicker == 2)
					{
						tLogic.slaughter((int)Mathf.Round((tLogic._value/5)));
						slaughterClicker = 0;
						slaughterMessage = string.Empty;
					}
				}

				GUI.enabled = true;

				// **** SECOND

				posY += 24;
				GUI.Label(new Rect(34,posY+1,68,20),tLogic._health+" hp ", "upgrade");

				GUI.DrawTexture(new Rect(103,posY+2,72,18), healthImages[(int)(tLogic.myHealthValue/1.25f+1)]);

				// Heal button, or the 1 key, when affordable; red text when not; "MAX" at full
				// health.
				if(health_cost >0)
				{
					if(health_cost <=GameLogic.money)
					{
						if( GUI.Button(new Rect(175,posY+1,38,20),new GUIContent("$"+health_cost, "Press 1 to upgrade this"), "upgrade") || ((Event.current.type == EventType.KeyDown) && (Event.current.character == char.Parse("1"))))
						{
							playSound("click");
							tLogic.addHealth(health_cost);
						}
					}
					else
						GUI.Label(new Rect(175,posY+1,38,20),"$"+health_cost, "upgrade_red");
				}
				else
				{
					GUI.Label(new Rect(175,posY+1,38,20),new GUIContent("MAX", "Dont Click!"), "upgrade");
				}
				// Damage row only for combat towers; while damage_countdown is nonzero the button
				// is replaced by the seconds remaining.
				if(tLogic._name != "Nuclear Energy" && tLogic._name != "Freezer" && tLogic._name != "Booster" && tLogic._name != "Anti Freeze" && tLogic._name != "Health" && tLogic._name != "Radar"  && tLogic._name != "Dropships" )
				{
					
					// *** THIRD
					
					posY += 24;
					
					GUI.Label(new Rect(34,posY+1,68,20),tLogic._damage +" hp ", "upgrade");
					
					GUI.DrawTexture(new Rect(103,posY+2,72,18), powerImages[tLogic.damagePointer]);
					
					if(tLogic.damage_countdown == 0)
					{
						// A damagePointer equal to the cost table's length means every damage
						// upgrade is bought.
						if(tLogic.damagePointer < tLogic.damageCosts.Length)
						{
							if(tLogic.damageCosts[tLogic.damagePointer] <= GameLogic.money)
							{
								if(GUI.Button(new Rect(175,posY+1,38,20), new GUIContent("$"+tLogic.damageCosts[tLogic.damagePointer].ToString(), "Press 2 to upgrade this"), "upgrade")  || ((Event.current.type == EventType.KeyDown) && (Event.current.character == char.Parse("2"))))
								{
									playSound("click");
									tLogic.StartCoroutine(tLogic.addDamage());
								}
							}
							else
								GUI.Label(new Rect(175,posY+1,38,20),"$"+tLogic.damageCosts[tLogic.damagePointer].ToString(), "upgrade_red");
						}
						else
						{
							GUI.Label(new Rect(175,posY+1,38,20),new GUIContent("MAX", "Dont Click!"), "upgrade");
						}
					}
					else
					{
						GUI.Label(new Rect(175,posY+1,38,20),new GUIContent(tLogic.damage_countdown + " sec", "Dont Click!"), "upgrade");
					}
				}
				
				// **** FOURTH
				
				posY += 24;

				// Fire rate shown as shots per minute, 60 divided by the current interval.
				GUI.Label(new Rect(34,posY+1,68,20), (60/tLogic._rate).ToString("#.0")+" p/m ", "upgrade");

				GUI.DrawTexture(new Rect(103,posY+2,72,18), powerImages[tLogic.ratePointer]);

				// Same pattern as damage: a countdown blocks the button, and a pointer past the
				// last cost shows "MAX"; key 3 acts like a click.
				if(tLogic.rate_countdown == 0)
				{
					if(tLogic.ratePointer < tLogic.rateCosts.Length)
					{
						if(tLogic.rateCosts[tLogic.ratePointer] <= GameLogic.money)
						{
							if(GUI.Button(new Rect(175,posY+1,38,20), new GUIContent("$"+tLogic.rateCosts[tLogic.ratePointer].ToString(), "Press 3 to upgrade this"), "upgrade")  || ((Event.current.type == EventType.KeyDown) && (Event.current.character == char.Parse("3"))))
							{
								playSound("click");
								tLogic.StartCoroutine(tLogic.addRate());
							}
						}
						else
							GUI.Label(new Rect(175,posY+1,38,20),"$"+tLogic.rateCosts[tLogic.ratePointer].ToString(), "upgrade_red");
					}
					else
					{
						GUI.Label(new Rect(175,posY+1,38,20),new GUIContent("MAX", "Dont Click!"), "upgrade");
					}
				}
				else
				{
					GUI.Label(new Rect(175,posY+1,38,20),new GUIContent(tLogic.rate_countdown + " sec", "Dont Click!"), "upgrade");
				}
				
				// **** FIFTH
				if(tLogic._name != "Radar" && tLogic._name != "Dropships")
				{
					posY += 24;
					
					GUI.Label(new Rect(34,posY+1,68,20),tLogic._radius +" units ", "upgrade");
					
					GUI.DrawTexture(new Rect(103,posY+2,72,18), powerImages[tLogic.radiusPointer]);
					
					if(tLogic.radius_countdown == 0)
					{
						if(tLogic.radiusPointer < tLogic.radiusCosts.Length)
						{
							if(tLogic.radiusCosts[tLogic.radiusPointer] <= GameLogic.money)
							{
								if(GUI.Button(new Rect(175,posY+1,38,20), new GUIContent("$"+tLogic.radiusCosts[tLogic.radiusPointer].ToString(), "Press 4 to upgrade this"), "upgrade")  || ((Event.current.type == EventType.KeyDown) && (Event.current.character == char.Parse("4"))))
								{
									playSound("click");
									tLogic.StartCoroutine(tLogic.addRadius());
								}
							}
							else
								GUI.Label(new Rect(175,posY+1,38,20),"$"+tLogic.radiusCosts[tLogic.radiusPointer].ToString(), "upgrade_red");
						}
						else
						{
							GUI.Label(new Rect(175,posY+1,38,20),new GUIContent("MAX", "Dont Click!"), "upgrade");
						}
					}
					else
					{
						GUI.Label(new Rect(175,posY+1,38,20),new GUIContent(tLogic.radius_countdown + " sec", "Dont Click!"), "upgrade");
					}
				}
				// Combat towers list shots and kills; the Booster shows its remaining boostAmount
				// instead.
				if(tLogic._name != "Nuclear Energy" && tLogic._name != "Booster" && tLogic._name != "Anti Freeze" && tLogic._name != "Health" && tLogic._name != "Radar" && tLogic._name != "Dropships")
				{
					
					// **** SIXTH
					
					posY += 24;
					
					GUI.Label(new Rect(40,posY+1,106,20), tLogic._shots+" shots fired", "non_upgrade");
					
					// **** SEVNTH
					
					posY += 24;
					
					GUI.Label(new Rect(40,posY+1,106,20), tLogic._kills+" kills", "non_upgrade");
				}
				else if(tLogic._name == "Booster")
				{
					// **** SIXTH
					
					posY += 24;

					GUI.Label(new Rect(40,posY+1,106,20), tLogic.boostAmount+"% Nuclear Power Left", "non_upgrade");

				}




				// *** POV camera and selected
				if(upScale(towerPropFaderCam)>0)
				{ 
					GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, towerPropFaderCam);
				
					// The camera view is drawn only while the camera is actually parented under
					// the selected item.
					if(GameLogic.mySelectedItem && GameLogic.povCamera.parent && GameLogic.povCamera.parent.root == GameLogic.mySelectedItem)
					{
						posY += 24;
						GUI.DrawTexture(new Rect(2,posY,211,110), povTexture);
					}
				}
			GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 1);

			
				// tooltip 
				if(GUI.tooltip.IndexOf("Press") > -1)
				{
					if(!GameManager.tower_property_min)GUI.Label(new Rect(2,138,211,20), GUI.tooltip, "tooltip");
					else GUI.Label(new Rect(2,26,211,20), GUI.tooltip, "tooltip");
				}
			}
			else
			{
				// A frozen tower shows only its remaining freeze seconds, halfway down the
				// collapsed window.
				GUI.Label(new Rect(2,towerPropMover/2,211,20), "Tower Frozen For "+Mathf.Round(tLogic.freezeAmount)+" secs", "tooltip");
			}

			// Same on-screen drag and clamp rule as the enemy window, using the same bounds.
			if(propertyWindowRectTower.x > 1
			   && propertyWindowRectTower.x < Screen.width - propertyWindowRectTower.width-1
			   && propertyWindowRectTower.y > 1
			   && propertyWindowRectTower.y < Screen.height - propertyWindowRectTower.height-1)
				GUI.DragWindow(new Rect(0,0,215, 30));
			else
			{
				if(propertyWindowRectTower.x < 2)propertyWindowRectTower.x = 10;
				else if(propertyWindowRectTower.x > swMinX)propertyWindowRectTower.x = swMaxX;

				if(propertyWindowRectTower.y < 2)propertyWindowRectTower.y = 10;
				else if(propertyWindowRectTower.y > swMinY)propertyWindowRectTower.y = swMaxY;
			}
			

			GameLogic.guiHover = GUI.tooltip;
		}
	}

	/// <summary>
	/// Rounds to two decimals, so leftovers from easing count as reached; for example 0.004 gives 0
	/// and 0.996 gives 1.
	/// </summary>
	public float upScale(float val)
	{
		return Mathf.Round(val*100)/100;
	}

	/// <summary>
	/// Plays one of the four clips only when GameManager allows sound effects; an unknown name
	/// keeps the previous clip and plays that.
	/// </summary>
	public void playSound(string sound)
		{
			if(GameManager.instance.can_sfx())
			{
				if(sound == "click")audio.clip = soundClick;
				else if(sound == "change")audio.clip = soundChange;
				else if(sound == "select")audio.clip = soundSelect;
				else if(sound == "place")audio.clip = soundPlace;

				if(audio.clip)
					audio.Play();
			}
		}


}
