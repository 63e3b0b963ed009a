/*
 * Draws the game's title menu with Unity's immediate-mode GUI, and switches between its
 * sub-screens: help pages, level rating, game-mode choice, options and tweet settings, the
 * saved-game prompt and the main level browser. Each frame, OnGUI draws exactly one screen, picked
 * from a priority chain of flags (GameManager.opt_instructions, showRateScreen, showGameType,
 * GameManager.opt_gameoptions, savedGameAvailable, else the main menu). Almost every button goes
 * through gotoLevel, which waits for doFader to cover the screen, then either loads another scene
 * or sets a flag and fades back in. Start launches a WWW version check, the first fade-in and
 * OptFade's endless alpha pulse, and loads the selected level's details from GameManager.s3Levels.
 * updateRating posts a star rating and then returns to the main menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using Boo.Lang;

[Serializable]
public class MenuGUI : MonoBehaviour
{
    /// <summary>
    /// Drawn full-screen before every sub-screen, so each screen paints over the same backdrop.
    /// </summary>
    public Texture2D menu_background;
    /// <summary>
    /// Used twice: tinted with opt_fader alpha as a pulsing backdrop behind the options and
    /// saved-game screens, and with fader alpha over everything as the fade cover.
    /// </summary>
    public Texture2D menu_background_glow;
    public Texture2D main_logo;
    public Texture2D[] towerImages;
    /// <summary>
    /// Help screens shown one at a time, indexed by current_help_page; the NEXT button only exists
    /// while a later page remains.
    /// </summary>
    public Texture2D[] helpPages;
    /// <summary>
    /// Best score and wave for the selected level, refreshed by checkLocalScore; the score line is
    /// drawn only when the score is above zero.
    /// </summary>
    private int tempLastScore = 0;
    private int tempLastWave = 0;
    private string[] on_off = new string[] { "Off", "On" };
    /// <summary>
    /// Indexed with 0 for false and 1 for true to label the on/off state beside each tweet-setting
    /// button.
    /// </summary>
    private string[] yes_no = new string[] { "No", "Yes" };
    /// <summary>
    /// Star sprite per rating value, indexed by tempRating, so it needs entries for 0 (an unrated
    /// level) through 5.
    /// </summary>
    public Texture2D[] rating;
    /// <summary>
    /// Alpha of the full-screen fade cover: 1 hides the menu, 0 or less shows it. Only doFader
    /// changes it.
    /// </summary>
    private float fader = 0f;
    /// <summary>
    /// Shared pulse alpha that OptFade keeps cycling between 0 and about 0.8; blinking labels, the
    /// glow backdrop and the update button read it every frame.
    /// </summary>
    private float opt_fader = 0f;
    /// <summary>
    /// Reset to 0 by the "revmenu" route, so the help screen always reopens on its first page.
    /// </summary>
    private int current_help_page = 0;
    /// <summary>
    /// Set by check_version; when true the main menu shows the newversionnum text and a button to
    /// get the new version in place of the current version label.
    /// </summary>
    private bool download = false;
    private string newversionnum = "";
    /// <summary>
    /// Selects the saved-game prompt in OnGUI's chain. Set when the preview is clicked and a save
    /// exists; only the game-mode screen's BACK button clears it.
    /// </summary>
    private bool savedGameAvailable = false;
    /// <summary>
    /// Drives the "SAVED GAME AVAILABLE" hint. Re-read from fileIO.checkSavedGame whenever the
    /// level or difficulty changes, because saves belong to a level and difficulty pair.
    /// </summary>
    private bool savedGame = false;
    /// <summary>
    /// X position of the difficulty tiles. Zero means not yet computed; OnGUI fills it once, as
    /// half the screen width plus 119, and then keeps it.
    /// </summary>
    private int posLeftDiff = 0;
    /// <summary>
    /// Outside demo mode, stops repeated preview clicks from re-opening the mode or saved-game
    /// flow. Both BACK buttons clear it.
    /// </summary>
    private bool clickedLevel;
    private bool showGameType = false;
    private bool showRateScreen = false;
    private bool twitter_setup = false;
    /// <summary>
    /// Details of the level at GameManager.levelToPlay. Replaced together with tempRating,
    /// savedGame and the local score each time the selection changes.
    /// </summary>
    private LevelDetails lDetails;
    /// <summary>
    /// Star value shown on the rate screen and sent by updateRating. It starts from the level's
    /// stored rating and follows the mouse while it hovers over the stars.
    /// </summary>
    private int tempRating = 0;
    /// <summary>
    /// While true, the rate screen shows only updatingMessage in place of its controls; the
    /// "revmenu" route clears it.
    /// </summary>
    private bool updatingRate;
    /// <summary>
    /// Also acts as a result flag: updateRating compares it with its error text to decide whether
    /// to pause before leaving.
    /// </summary>
    private string updatingMessage = "";

    /// <summary>
    /// Asks the server for the latest version string and sets download and newversionnum. It polls
    /// once per frame until the request finishes or about four seconds of frame time pass. If the
    /// request is done and the body equals GameManager.version or "N/A", the banner is cleared; any
    /// other body turns it on with that text. A timeout clears it. A finished request with an error
    /// leaves both fields as they were, which is false and empty at startup.
    /// </summary>
    public IEnumerator check_version()
    {
        WWW www;
        float efectimer;
        www = new WWW("http://games.studio.example/checkversion.asp?game=" + "5");
        efectimer = 0.0f;
        // The timeout adds up Time.deltaTime, so it counts real frame time; at 60 fps that is
        // about 240 frames before giving up.
        while (www.progress < 1f && efectimer < 4f)
        {
            efectimer += Time.deltaTime;
            yield return null;
        }
        if (www != null)
        {
            if (www.isDone)
            {
                if (www.error == null)
                {
                    // Both sides are compared as text, so the server must return exactly the text
                    // form of GameManager.version; extra whitespace would count as a new version.
                    if (www.data.ToString() == GameManager.version.ToString() || www.data.ToString() == "N/A")
                    {
                        download = false;
                        newversionnum = "";
                    }
                    else
                    {
                        download = true;
                        newversionnum = www.data.ToString();
                    }
                }
            }
            else
            {
                download = false;
                newversionnum = "";
            }
            www = null;
            yield break;
        }
        yield break;
    }

    /// <summary>
    /// Three coroutines start first: the version check, the fade-in from a fully covered screen,
    /// and the endless pulse. Then the saved-game flag and the selected level load. This requires
    /// GameManager.levelToPlay to be a valid index into GameManager.s3Levels when the scene starts.
    /// </summary>
    public void Start()
    {
        StartCoroutine_Auto(check_version());
        StartCoroutine_Auto(doFader("IN"));
        StartCoroutine_Auto(OptFade());
        // if a saved game exists
        savedGame = fileIO.checkSavedGame();
        // Coerce converts the untyped list entry to LevelDetails; tempRating and the score lookup
        // below both read from it, so it must be assigned first.
        this.lDetails = (LevelDetails)RuntimeServices.Coerce(GameManager.s3Levels[GameManager.levelToPlay], typeof(LevelDetails));
        this.tempRating = this.lDetails.luserRating;
        this.checkLocalScore(this.lDetails.lID);
    }

    /// <summary>
    /// Fills tempLastScore and tempLastWave from PlayerPrefs keys built from the level id: for id
    /// 7, "score_7" and "wave_7". Demo mode and a missing score key both give zeros. Only the score
    /// key is tested, so a missing wave key reads as the PlayerPrefs default of 0.
    /// </summary>
    public void checkLocalScore(int id)
    {
        if (GameManager.Demo)
        {
            this.tempLastScore = 0;
            this.tempLastWave = 0;
            return;
        }
        if (PlayerPrefs.HasKey("score_" + id))
        {
            this.tempLastScore = PlayerPrefs.GetInt("score_" + id);
            this.tempLastWave = PlayerPrefs.GetInt("wave_" + id);
            return;
        }
        this.tempLastScore = 0;
        this.tempLastWave = 0;
    }

    /// <summary>
    /// Endless triangle wave on opt_fader at 2 units per second. It rises from 0 to about 0.8
    /// (roughly 0.4 s), holds for three frames, snaps to exactly 0.8, then falls back to 0 or just
    /// below. It never exits, so it runs as long as this component's coroutines do.
    /// </summary>
    public IEnumerator OptFade()
    {
        while (true)
        {
            opt_fader = 0f;
            while (opt_fader < .8f)
            {
                // Yielding before the increment means the first frame of each rise draws with
                // alpha 0.
                yield return null;
                opt_fader += (Time.deltaTime * 2);
            }
            yield return null;
            yield return null;
            yield return null;
            // The rise can overshoot 0.8 by one frame's step; the snap makes every fall start from
            // the same value.
            opt_fader = .8f;
            while (opt_fader > 0f)
            {
                yield return null;
                opt_fader -= (Time.deltaTime * 2);
            }
        }
    }

    /// <summary>
    /// Draws one screen per GUI event, chosen by the first matching flag in a fixed order. The fade
    /// cover is drawn last so it lies over whatever screen was chosen.
    /// </summary>
    void OnGUI()
    {
        // Draws nothing at all, not even the fade cover, when the level list is empty, the
        // selected index is past its end, or no details are loaded. This keeps the lDetails reads
        // below from failing.
        if ((GameManager.s3Levels.Count < 1) || (((GameManager.levelToPlay > (GameManager.s3Levels.Count - 1))) || (RuntimeServices.EqualityOperator(lDetails, null))))
        {
            return;
        }
        GUI.skin = GameManager.instance.mySkin;
        // Computed on the first drawn frame, because Screen.width is needed. A later resize does
        // not move the tiles.
        if (posLeftDiff == 0)
        {
            this.posLeftDiff = Mathf.RoundToInt((Screen.width / 2) + 119);
        }
        // While levels are loading, every screen is skipped and only the fade overlay below can
        // draw.
        if (!GameManager.loadinglevels)
        {
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), this.menu_background);
            // if we are showing instructions
            if (GameManager.opt_instructions)
            {
                // Centres the 640x480 page on screen.
                GUI.DrawTexture(new Rect((Mathf.RoundToInt(Screen.width / 2) - 320), (Mathf.RoundToInt(Screen.height / 2) - 240), 640, 480), this.helpPages[RuntimeServices.NormalizeArrayIndex(this.helpPages, this.current_help_page)]);
                // The && short-circuits, so the NEXT button is not created at all on the last
                // page.
                if ((this.current_help_page < (this.helpPages.Length - 1)) && GUI.Button(new Rect(Mathf.RoundToInt((Screen.width / 2) + 148), Mathf.RoundToInt((Screen.height / 2) + 198), 60, 30), "NEXT"))
                {
                    if (GameManager.instance.can_sfx())
                    {
                        this.audio.Play();
                    }
                    this.current_help_page++;
                }
                if (GUI.Button(new Rect(Mathf.RoundToInt((Screen.width / 2) + 218), Mathf.RoundToInt((Screen.height / 2) + 198), 60, 30), "MENU"))
                {
                    if (GameManager.instance.can_sfx())
                    {
                        this.audio.Play();
                    }
                    // Leaves through "revmenu", which clears opt_instructions and rewinds the page
                    // counter for the next visit.
                    StartCoroutine_Auto(gotoLevel("revmenu"));
                }
            }
            // if we are showing rating screen
            else if (showRateScreen)
            {
                // Rating dialog: a 320x180 frame, with a group whose children use coordinates
                // relative to its top-left corner.
                GUI.Box(new Rect((Mathf.RoundToInt(Screen.width / 2) - 160), (Mathf.RoundToInt(Screen.height / 2) - 70), 320, 180), "RATE THIS LEVEL", "D_BOXFRAME_WHITE");
                GUI.BeginGroup(new Rect((Mathf.RoundToInt(Screen.width / 2) - 150), (Mathf.RoundToInt(Screen.height / 2) - 50), 300, 150));
                // if not in process of updating value, show gui
                if (!updatingRate)
                {
                    // if they have a cached value for this level, 
                    if (this.lDetails.luserRating > 0)
                    {
                        GUI.Label(new Rect(0, 10, 300, 60), "You already rated this level as " + this.lDetails.luserRating + " stars\nclick on the stars to re-rate it", "RATE_CENTER");
                    }
                    else
                    {
                        GUI.Label(new Rect(0, 10, 300, 60), "Please click on a star below to rate this user level", "RATE_CENTER");
                    }
                    // The star strip is a button showing the sprite for tempRating. Clicking it
                    // submits whatever value hovering last set. Raising updatingRate hides these
                    // controls from the next frame until the route back to the menu.
                    if (GUI.Button(new Rect(80, 60, 137, 35), this.rating[RuntimeServices.NormalizeArrayIndex(this.rating, this.tempRating)], "buttonEmpty"))
                    {
                        if (GameManager.instance.can_sfx())
                        {
                            this.audio.Play();
                        }
                        this.updatingMessage = "Updateing level rating, please wait...";
                        this.updatingRate = true;
                        StartCoroutine_Auto(updateRating());
                    }
                    // Hover test in screen coordinates against Input.mousePosition, not group
                    // coordinates. The strip's left edge is half the screen width minus 74.
                    if (new Rect((Mathf.RoundToInt(Screen.width / 2) - 74), (Mathf.RoundToInt(Screen.height / 2) - 35), 137, 35).Contains(Input.mousePosition))
                    {
                        // Each 25 pixels from the strip's left edge is one star, rounded and then
                        // clamped to 1-5. For example, 100 px in gives 4, 10 px in rounds to 0 and
                        // clamps to 1, and 150 px in gives 6 and clamps to 5.
                        this.tempRating = (int)Mathf.Clamp(Mathf.Round((Input.mousePosition.x - (Mathf.RoundToInt(Screen.width / 2) - 74)) / 25f), 1f, 5f);
                    }
                    if (GUI.Button(new Rect(80, 105, 140, 35), "BACK TO MENU"))
                    {
                        if (GameManager.instance.can_sfx())
                        {
                            this.audio.Play();
                        }
                        // Clearing clickedLevel lets the preview start a new game again once the
                        // player is back on the main menu.
                        clickedLevel = false;
                        StartCoroutine_Auto(gotoLevel("revmenu"));
                    }
                }
                // if in the process of updating rating, tell the user
                else
                {
                    GUI.Label(new Rect(0, 60, 300, 35), this.updatingMessage, "RATE_CENTER");
                }
                GUI.EndGroup();
            }
            // if game type selection is showing
            else if (showGameType)
            {
                // Mode picker. Each button writes GameManager.gameType (0 classic through 5
                // unlimited money) and then goes to "sandbox", which saves the level and
                // difficulty before loading the game scene.
                GUI.Box(new Rect((Mathf.RoundToInt(Screen.width / 2) - 320), (Mathf.Round(Screen.height / 2) - 240), 640, 480), "Choose Game Mode", "D_BOXFRAME_WHITE");
                GUI.BeginGroup(new Rect((Mathf.RoundToInt(Screen.width / 2) - 310), ((int)(Mathf.Round(Screen.height / 2) - 220)), 620, 450));
                GUI.Box(new Rect(115, 15, 500, 55), "you start with little money and you earn more by destroying enemy troops before they reach the CPU. The is an endless game.", "game_mode_info");
                if (GUI.Button(new Rect(3, 15, 120, 55), "CLASSIC\n(ENDLESS)"))
                {
                    if (GameManager.instance.can_sfx())
                    {
                        this.audio.Play();
                    }
                    GameManager.gameType = 0;
                    StartCoroutine_Auto(gotoLevel("sandbox"));
                }
                // disable gui if in demo mode
                if (GameManager.Demo)
                {
                    GUI.enabled = false;
                }
                GUI.Box(new Rect(115, 80, 500, 55), "This game mode starts you off with $10,000 in the bank, but you dont earn extra money when you destroy enemy troops. SO spend your money carefully!", "game_mode_info");
                if (GUI.Button(new Rect(3, 80, 120, 55), "LIMITED\nMONEY"))
                {
                    if (GameManager.instance.can_sfx())
                    {
                        this.audio.Play();
                    }
                    GameManager.gameType = 1;
                    StartCoroutine_Auto(gotoLevel("sandbox"));
                }
                GUI.Box(new Rect(115, 145, 500, 55), "this game mode is just like classic mode except you can only have SIX towers on the field at once. Sell towers to free space to buy new ones.", "game_mode_info");
                if (GUI.Button(new Rect(3, 145, 120, 55), "LIMITED\nTOWERS"))
                {
                    if (GameManager.instance.can_sfx())
                    {
                        this.audio.Play();
                    }
                    GameManager.gameType = 2;
                    StartCoroutine_Auto(gotoLevel("sandbox"));
                }
                GUI.Box(new Rect(115, 210, 500, 55), "This game mode is just like classic mode except you only have 15mins to score as many points as you can.", "game_mode_info");
                if (GUI.Button(new Rect(3, 210, 120, 55), "15 min\nticking clock"))
                {
                    if (GameManager.instance.can_sfx())
                    {
                        this.audio.Play();
                    }
                    GameManager.gameType = 3;
                    StartCoroutine_Auto(gotoLevel("sandbox"));
                }
                GUI.Box(new Rect(115, 275, 500, 55), "this game mode will only spawn enemies that shoot back, so stat managing your towers health immediately.", "game_mode_info");
                if (GUI.Button(new Rect(3, 275, 120, 55), "Just\nShooters"))
                {
                    if (GameManager.instance.can_sfx())
                    {
                        this.audio.Play();
                    }
                    GameManager.gameType = 4;
                    StartCoroutine_Auto(gotoLevel("sandbox"));
                }
                GUI.Box(new Rect(115, 340, 500, 55), "This game mode has no score saving. Just unlimited money. Knock yourself out! WARNING - THIS MODE IS VERY CPU INTENSIVE!", "game_mode_info");
                if (GUI.Button(new Rect(3, 340, 120, 55), "Unlimited\nMoney"))
                {
                    if (GameManager.instance.can_sfx())
                    {
                        this.audio.Play();
                    }
                    GameManager.gameType = 5;
                    StartCoroutine_Auto(gotoLevel("sandbox"));
                }
                GUI.enabled = true;
                if (GUI.Button(new Rect(240, 405, 160, 40), "BACK TO MENU"))
                {
                    if (GameManager.instance.can_sfx())
                    {
                        this.audio.Play();
                    }
                    clickedLevel = false;
                    // Also drops the saved-game prompt; without this, "revmenu" would fall through
                    // the chain to that prompt instead of the main menu.
                    savedGameAvailable = false;
                    StartCoroutine_Auto(gotoLevel("revmenu"));
                }
                GUI.EndGroup();
            }
            // if we are showing game options
            else if (GameManager.opt_gameoptions)
            {
                // Tints the glow backdrop with the pulse alpha, then restores full alpha so the
                // box and controls draw opaque.
                GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, this.opt_fader);
                GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), this.menu_background_glow);
                GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 1f);
                // draw menu box
                if (twitter_setup)
                {
                    GUI.Box(new Rect((Mathf.RoundToInt(Screen.width / 2) - 230), (Mathf.RoundToInt(Screen.height / 2) - 190), 460, 380), new GUIContent("Game Options - Twitter Setup", "Dont Click!"), "D_BOXFRAME_WHITE");
                }
                else
                {
                    GUI.Box(new Rect((Mathf.RoundToInt(Screen.width / 2) - 310), (Mathf.RoundToInt(Screen.height / 2) - 230), 620, 460), new GUIContent("Game Options", "Dont Click!"), "D_BOXFRAME_WHITE");
                }
                if (twitter_setup)
                {
                    GUI.BeginGroup(new Rect((Mathf.RoundToInt(Screen.width / 2) - 220), (Mathf.RoundToInt(Screen.height / 2) - 170), 440, 360));
                    GUI.Label(new Rect(0, 0, 440, 70), "By entering your Twitter settings here, Circuit Defenders can Tweet your game achievements to your followers!", "go_c");
                    GUI.Label(new Rect(0, 40, 440, 70), "Your settings are only stored locally and will only be used in-game with your continued permission.", "go_c");
                    // The Yes/No label sits beside the button that flips the same flag, so it
                    // shows the new value on the next frame.
                    GUI.Label(new Rect(150, 115, 60, 32), this.yes_no[RuntimeServices.NormalizeArrayIndex(this.yes_no, (GameManager.t_Enabled) ? 1 : 0)], "game_mode_info");
                    if (GUI.Button(new Rect(7, 115, 150, 32), "Twitter Enabled"))
                    {
                        if (GameManager.instance.can_sfx())
                        {
                            this.audio.Play();
                        }
                        GameManager.t_Enabled = (GameManager.t_Enabled) ? false : true;
                    }
                    // Name and password fields, and both tweet toggles, are greyed out while
                    // tweeting is off. The values stay editable in GameManager once it is turned
                    // back on.
                    GUI.enabled = GameManager.t_Enabled;
                    GUI.Label(new Rect(7, 160, 150, 32), "Username", "game_mode_label");
                    GameManager.t_Name = GUI.TextField(new Rect(150, 160, 130, 32), GameManager.t_Name, 25, "game_mode_text");
                    GUI.Label(new Rect(7, 200, 150, 32), "Password", "game_mode_label");
                    // Masks input with '*' ("*"[0] takes the first char of the string) and caps
                    // the text at 25 characters, like the username field.
                    GameManager.t_Password = GUI.PasswordField(new Rect(150, 200, 130, 32), GameManager.t_Password, "*"[0], 25, "game_mode_text");
                    GUI.Label(new Rect(150, 245, 60, 32), this.yes_no[RuntimeServices.NormalizeArrayIndex(this.yes_no, (GameManager.t_Gamestart) ? 1 : 0)], "game_mode_info");
                    if (GUI.Button(new Rect(7, 245, 150, 32), "Tweet Game Start"))
                    {
                        if (GameManager.instance.can_sfx())
                        {
                            this.audio.Play();
                        }
                        GameManager.t_Gamestart = (GameManager.t_Gamestart) ? false : true;
                    }
                    GUI.Label(new Rect(370, 245, 60, 32), this.yes_no[RuntimeServices.NormalizeArrayIndex(this.yes_no, (GameManager.t_Highscore) ? 1 : 0)], "game_mode_info");
                    if (GUI.Button(new Rect(227, 245, 150, 32), "Tweet High Score"))
                    {
                        if (GameManager.instance.can_sfx())
                        {
                            this.audio.Play();
                        }
                        GameManager.t_Highscore = (GameManager.t_Highscore) ? false : true;
                    }
                    GUI.enabled = true;
                    if (GUI.Button(new Rect(140, 320, 160, 24), "Save and close"))
                    {
                        if (GameManager.instance.can_sfx())
                        {
                            this.audio.Play();
                        }
                        // SaveSettings runs before the route. The "gameoptions" route clears
                        // twitter_setup, so the player lands back on the main options panel, not
                        // the menu.
                        GameManager.instance.SaveSettings();
                        StartCoroutine_Auto(gotoLevel("gameoptions"));
                    }
                    GUI.EndGroup();
                }
                // otherwise show game options screen
                else
                {
                    // Options panel built with automatic layout inside a 600x420 area centred on
                    // screen. Every Begin call below must be matched by its End in the same order,
                    // or Unity's layout raises an error.
                    GUILayout.BeginArea(new Rect((Mathf.RoundToInt(Screen.width / 2) - 300), (Mathf.RoundToInt(Screen.height / 2) - 200), 600, 420));
                    GUILayout.BeginVertical();
                    GUILayout.BeginHorizontal();
                    GUILayout.BeginVertical("D_BOX_SMALL_W", new GUILayoutOption[] { GUILayout.Height(60), GUILayout.Width(180) });
                    GUILayout.Label("Music & Sound FX", "labelC");
                    GUILayout.BeginHorizontal("D_BOX_SMALL_W", new GUILayoutOption[] { GUILayout.Height(28) });
                    // The left arrow steps the sound mode down, wrapping from 0 to 3. Unlike the
                    // toggles below, the new mode is saved to PlayerPrefs and applied through
                    // setSound at once.
                    if (GUILayout.Button(string.Empty, "D_ARROW_L"))
                    {
                        if (GameManager.instance.can_sfx())
                        {
                            this.audio.Play();
                        }
                        GameManager.opt_sound--;
                        if (GameManager.opt_sound < 0)
                        {
                            GameManager.opt_sound = 3;
                        }
                        PlayerPrefs.SetInt("opt_sound", GameManager.opt_sound);
                        GameManager.instance.setSound();
                    }
                    GUILayout.BeginVertical();
                    GUILayout.Space(1);
                    // Sound modes: 0 = off, 1 = effects only, 2 = music only, 3 = both. The arrows
                    // keep the value in this range.
                    int soundMode = GameManager.opt_sound;
                    if (soundMode == 0)
                    {
                        GUILayout.Label("Sound Off", "labelC");
                    }
                    else if (soundMode == 1)
                    {
                        GUILayout.Label("Just SFX", "labelC");
                    }
                    else if (soundMode == 2)
                    {
                        GUILayout.Label("Just Music", "labelC");
                    }
                    else if (soundMode == 3)
                    {
                        GUILayout.Label("Music & SFX", "labelC");
                    }
                    GUILayout.EndVertical();
                    // The right arrow mirrors the left one, wrapping from 3 back to 0.
                    if (GUILayout.Button(string.Empty, "D_ARROW_R"))
                    {
                        if (GameManager.instance.can_sfx())
                        {
                            this.audio.Play();
                        }
                        GameManager.opt_sound++;
                        if (GameManager.opt_sound > 3)
                        {
                            GameManager.opt_sound = 0;
                        }
                        PlayerPrefs.SetInt("opt_sound", GameManager.opt_sound);
                        GameManager.instance.setSound();
                    }
                    GUILayout.EndHorizontal();
                    GUILayout.EndVertical();
                    GUILayout.Space(11);
                    GUILayout.BeginVertical("D_BOX_SMALL_W", new GUILayoutOption[] { GUILayout.Height(78), GUILayout.Width(180) });
                    GUILayout.Label("Music Volume", "labelC");
                    GUILayout.BeginHorizontal("D_BOX_SMALL_W", new GUILayoutOption[] { GUILayout.Height(30) });
                    GUILayout.Label("Low", new GUILayoutOption[] { GUILayout.Height(22) });
                    // The slider returns a value from 0 to 1, and music_volume is called with it
                    // on every GUI pass, not only when it moves. A drag therefore takes effect
                    // immediately.
                    GameManager.opt_volume = GUILayout.HorizontalSlider(GameManager.opt_volume, 0, 1, new GUILayoutOption[] { GUILayout.Width(120), GUILayout.Height(18) });
                    GameManager.instance.music_volume(GameManager.opt_volume);
                    GUILayout.Label("High", "labelR", new GUILayoutOption[] { GUILayout.Height(22) });
                    GUILayout.EndHorizontal();
                    GUILayout.EndVertical();
                    GUILayout.Space(11);
                    GUILayout.BeginVertical("D_BOX_SMALL_W", new GUILayoutOption[] { GUILayout.Height(78), GUILayout.Width(180) });
                    // These toggles write straight into GameManager's static options each frame.
                    // Nothing here stores them except SaveSettings, which runs on the Save and
                    // Close button.
                    GameManager.opt_voiceover = GUILayout.Toggle(GameManager.opt_voiceover, "Play Voice Over", "D_TOGGLE", new GUILayoutOption[] { GUILayout.Width(170) });
                    GUILayout.EndVertical();
                    GUILayout.EndHorizontal();
                    GUILayout.Space(10);
                    GUILayout.BeginVertical("D_BOX_SMALL_W");
                    GUILayout.Label("Game Display & Play Options", "labelC");
                    GUILayout.BeginHorizontal();
                    GUILayout.BeginVertical("D_BOX_SMALL_W");
                    GameManager.opt_dropspeed = GUILayout.Toggle(GameManager.opt_dropspeed, "Drop Speed Multiplier at low FPS", "D_TOGGLE", new GUILayoutOption[] { GUILayout.Width(170) });
                    // The label shows the current GameManager.fps_threshold value as the low-FPS
                    // cutoff.
                    GameManager.opt_visualfx = GUILayout.Toggle(GameManager.opt_visualfx, "Turn Off VisualFX at low FPS (" + GameManager.fps_threshold + " fps)", "D_TOGGLE", new GUILayoutOption[] { GUILayout.Width(170) });
                    GameManager.opt_shadows = GUILayout.Toggle(GameManager.opt_shadows, "Show shadows [Expensive on FPS]", "D_TOGGLE", new GUILayoutOption[] { GUILayout.Width(170) });
                    GameManager.opt_low_spec = GUILayout.Toggle(GameManager.opt_low_spec, "Support Old Hardware (eMac/P4)", "D_TOGGLE", new GUILayoutOption[] { GUILayout.Width(170) });
                    GUILayout.EndVertical();
                    GUILayout.BeginVertical("D_BOX_SMALL_W");
                    GameManager.opt_firstPlay = GUILayout.Toggle(GameManager.opt_firstPlay, "Show First Play Instructions Each Launch", "D_TOGGLE", new GUILayoutOption[] { GUILayout.Width(170) });
                    GameManager.opt_skiprank = GUILayout.Toggle(GameManager.opt_skiprank, "Show Rank Change Screen [will pause game]", "D_TOGGLE", new GUILayoutOption[] { GUILayout.Width(170) });
                    GameManager.opt_tooltips = GUILayout.Toggle(GameManager.opt_tooltips, "Show interface tool tips", "D_TOGGLE", new GUILayoutOption[] { GUILayout.Width(170) });
                    GameManager.opt_interest = GUILayout.Toggle(GameManager.opt_interest, "Show interest $ earned alert panel", "D_TOGGLE", new GUILayoutOption[] { GUILayout.Width(170) });
                    GUILayout.EndVertical();
                    GUILayout.EndHorizontal();
                    GUILayout.EndVertical();
                    GUILayout.Space(10);
                    // The online loading options are left out of the layout entirely in demo mode.
                    if (!GameManager.Demo)
                    {
                        GUILayout.BeginVertical("D_BOX_SMALL_W");
                        GUILayout.Label("Internet Access", "labelC");
                        GUILayout.BeginVertical("D_BOX_SMALL_W");
                        GameManager.opt_loaduserlevels = GUILayout.Toggle(GameManager.opt_loaduserlevels, "Load levels I created on launch", "D_TOGGLE", new GUILayoutOption[] { GUILayout.Width(170) });
                        GameManager.opt_loadfavlevels = GUILayout.Toggle(GameManager.opt_loadfavlevels, "Load my favourite levels from user gallery on launch", "D_TOGGLE", new GUILayoutOption[] { GUILayout.Width(170) });
                        GUILayout.EndVertical();
                        GUILayout.EndVertical();
                    }
                    GUILayout.FlexibleSpace();
                    GUILayout.Label(" Graphics Card - " + SystemInfo.graphicsDeviceName);
                    GUILayout.FlexibleSpace();
                    GUILayout.BeginHorizontal();
                    GUILayout.FlexibleSpace();
                    if (GUILayout.Button("Twitter Setup", new GUILayoutOption[] { GUILayout.Width(150), GUILayout.Height(24) }))
                    {
                        if (GameManager.instance.can_sfx())
                        {
                            this.audio.Play();
                        }
                        // opt_gameoptions stays set, so after the fade this same branch switches
                        // to the tweet-settings panel.
                        StartCoroutine_Auto(gotoLevel("twitter"));
                    }
                    GUILayout.FlexibleSpace();
                    if (GUILayout.Button("Save and Close", new GUILayoutOption[] { GUILayout.Width(150), GUILayout.Height(24) }))
                    {
                        if (GameManager.instance.can_sfx())
                        {
                            this.audio.Play();
                        }
                        GameManager.instance.SaveSettings();
                        // Copies the saved first-play preference into the runtime firstPlay flag,
                        // so it affects this session too, before returning to the menu.
                        if (GameManager.opt_firstPlay)
                        {
                            GameManager.firstPlay = true;
                        }
                        else
                        {
                            GameManager.firstPlay = false;
                        }
                        StartCoroutine_Auto(gotoLevel("revmenu"));
                    }
                    GUILayout.FlexibleSpace();
                    GUILayout.EndHorizontal();
                    GUILayout.EndVertical();
                    GUILayout.EndArea();
                }
            }
            // if saved game available show overlay
            else if (savedGameAvailable)
            {
                // Saved-game prompt, drawn over the pulsing glow backdrop. It offers to continue
                // the save or to start fresh.
                GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, this.opt_fader);
                GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), this.menu_background_glow);
                GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 1f);
                GUI.Box(new Rect((Mathf.RoundToInt(Screen.width / 2) - 120), (Mathf.RoundToInt(Screen.height / 2) - 150), 240, 300), new GUIContent("Saved game notification", "Dont Click!"), "D_BOXFRAME_WHITE");
                GUILayout.BeginArea(new Rect((Mathf.RoundToInt(Screen.width / 2) - 110), (Mathf.RoundToInt(Screen.height / 2) - 135), 220, 290));
                GUILayout.BeginVertical();
                GUILayout.FlexibleSpace();
                GUILayout.Label("you have a game saved for", "labelC");
                GUILayout.Label("this level and difficulty!", "labelC");
                GUILayout.Space(8);
                GUILayout.Label("What would you like to do?", "labelC");
                GUILayout.Space(8);
                GUILayout.BeginHorizontal();
                GUILayout.FlexibleSpace();
                if (GUILayout.Button("Continue Saved Game", new GUILayoutOption[] { GUILayout.Width(180), GUILayout.Height(30) }))
                {
                    if (GameManager.instance.can_sfx())
                    {
                        this.audio.Play();
                    }
                    // GameManager.loadSavedGame tells the game scene whether to restore the save;
                    // the "sandbox" route also stores the level and difficulty.
                    GameManager.loadSavedGame = true;
                    StartCoroutine_Auto(gotoLevel("sandbox"));
                }
                GUILayout.FlexibleSpace();
                GUILayout.EndHorizontal();
                GUILayout.Label("Warning, playing a saved gane will", "labelC_smaller");
                GUILayout.Label("remove it, you may keep re-saving", "labelC_smaller");
                GUILayout.Label("it while your playing.", "labelC_smaller");
                GUILayout.Space(10);
                GUILayout.BeginHorizontal();
                GUILayout.FlexibleSpace();
                if (GUILayout.Button("Start New Game", new GUILayoutOption[] { GUILayout.Width(180), GUILayout.Height(30) }))
                {
                    if (GameManager.instance.can_sfx())
                    {
                        this.audio.Play();
                    }
                    GameManager.loadSavedGame = false;
                    // Switches screens directly, without a fade. showGameType comes before
                    // savedGameAvailable in OnGUI's chain, so the mode picker wins from the next
                    // frame on.
                    showGameType = true;
                }
                GUILayout.FlexibleSpace();
                GUILayout.EndHorizontal();
                GUILayout.Label("Starting a new game will not", "labelC_smaller");
                GUILayout.Label("remove this saved game.", "labelC_smaller");
                GUILayout.FlexibleSpace();
                GUILayout.EndVertical();
                GUILayout.EndArea();
            }
            // if we are showing the main menu
            else
            {
                // Main menu: logo, version line, level preview, difficulty tiles, level selector
                // and the button columns, drawn in that order.
                GUI.DrawTexture(new Rect((Mathf.RoundToInt(Screen.width / 2) - 256), (Mathf.RoundToInt(Screen.height / 2) - 252), 512, 64), this.main_logo);
                // When check_version found a different server version, a pulsing button replaces
                // the plain version label. It opens the full or demo download page depending on
                // GameManager.Demo.
                if (download)
                {
                    GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 1f);
                    GUI.Label(new Rect((Mathf.RoundToInt(Screen.width / 2) - 256), (Mathf.RoundToInt(Screen.height / 2) - 240), 512, 24), "New version", "labelr");
                    if (!GameManager.Demo)
                    {
                        GUI.Label(new Rect((Mathf.RoundToInt(Screen.width / 2) - 256), (Mathf.RoundToInt(Screen.height / 2) - 226), 512, 24), this.newversionnum, "labelr");
                    }
                    else
                    {
                        GUI.Label(new Rect((Mathf.RoundToInt(Screen.width / 2) - 256), (Mathf.RoundToInt(Screen.height / 2) - 226), 512, 24), "demo " + this.newversionnum, "labelr");
                    }
                    GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, this.opt_fader);
                    if (GUI.Button(new Rect((Mathf.RoundToInt(Screen.width / 2) - 256), (Mathf.RoundToInt(Screen.height / 2) - 212), 512, 24), "Click to get", "labelr"))
                    {
                        if (GameManager.instance.can_sfx())
                        {
                            this.audio.Play();
                        }
                        if (!GameManager.Demo)
                        {
                            Application.OpenURL("http://games.studio.example/login.aspx");
                        }
                        else
                        {
                            Application.OpenURL("http://games.studio.example/circuitdefenders_demo.aspx");
                        }
                    }
                }
                else
                {
                    GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 1f);
                    if (GameManager.Demo)
                    {
                        GUI.Label(new Rect((Mathf.RoundToInt(Screen.width / 2) - 256), (Mathf.RoundToInt(Screen.height / 2) - 212), 512, 24), "demo v" + GameManager.version, "labelr");
                    }
                    else
                    {
                        GUI.Label(new Rect((Mathf.RoundToInt(Screen.width / 2) - 256), (Mathf.RoundToInt(Screen.height / 2) - 212), 512, 24), "v" + GameManager.version, "labelr");
                    }
                }
                GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 1f);
                // The circuit preview image, with a transparent button of the same rect on top so
                // that clicking the picture starts the play flow.
                GUI.DrawTexture(new Rect((Mathf.RoundToInt(Screen.width / 2) - 256), (Mathf.RoundToInt(Screen.height / 2) - 188), 375, 271), GameManager.instance.menuMAPrt, ScaleMode.ScaleAndCrop);
                if (GUI.Button(new Rect((Mathf.RoundToInt(Screen.width / 2) - 256), (Mathf.RoundToInt(Screen.height / 2) - 188), 375, 271), string.Empty, "boxEmpty"))
                {
                    if (GameManager.instance.can_sfx())
                    {
                        this.audio.Play();
                    }
                    // Outside demo mode a click acts only once, until a BACK button clears
                    // clickedLevel. In demo mode it acts only for the first two levels (index 0 or
                    // 1) and ignores clickedLevel. For example, demo with levelToPlay 2 does
                    // nothing, matching the "not available" notice below.
                    if ((!this.clickedLevel && !GameManager.Demo) || (GameManager.Demo && GameManager.levelToPlay < 2))
                    {
                        this.clickedLevel = true;
                        // if there is no saved game - show game diff gui
                        if (!fileIO.checkSavedGame())
                        {
                            StartCoroutine_Auto(gotoLevel("gametype"));
                        }
                        // otherwise default to saved game settings and show saved game screen
                        else
                        {
                            savedGameAvailable = true;
                        }
                    }
                }
                // Three difficulty tiles, 91 px apart vertically. An unselected tile is a
                // 0.7-alpha button with its description; the selected one is a plain opaque label.
                // Clicking a tile also re-checks the save, since saves depend on difficulty.
                if (GameManager.gameDifficulty != 0)
                {
                    GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 0.7f);
                    if (GUI.Button(new Rect(this.posLeftDiff, (Mathf.RoundToInt(Screen.height / 2) - 189), 137, 93), string.Empty, "D_BOX_DIFF_BUTTON"))
                    {
                        if (GameManager.instance.can_sfx())
                        {
                            this.audio.Play();
                        }
                        GameManager.gameDifficulty = 0;
                        this.savedGame = fileIO.checkSavedGame();
                    }
                    GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 1f);
                    GUI.Label(new Rect(this.posLeftDiff, (Mathf.RoundToInt(Screen.height / 2) - 182), 137, 20), "EASY", "TOWER_CENTER");
                    GUI.Label(new Rect(this.posLeftDiff, (Mathf.RoundToInt(Screen.height / 2) - 160), 137, 20), "Instant Upgrades", "diff_text");
                    GUI.Label(new Rect(this.posLeftDiff, (Mathf.RoundToInt(Screen.height / 2) - 143), 137, 20), "Projectiles Pass Through Towers & Circuit Elements", "diff_text");
                }
                else
                {
                    GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 1f);
                    GUI.Label(new Rect(this.posLeftDiff, (Mathf.RoundToInt(Screen.height / 2) - 189), 137, 93), "EASY", "D_BOX_DIFF");
                }
                // The demo check only changes how the selected tile is drawn. An unselected HARD
                // tile is still a clickable button, and once chosen it shows the red "Not In Demo"
                // note.
                if (!(GameManager.gameDifficulty == 1))
                {
                    GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 0.7f);
                    if (GUI.Button(new Rect(this.posLeftDiff, (Mathf.RoundToInt(Screen.height / 2) - 98), 137, 93), string.Empty, "D_BOX_DIFF_BUTTON"))
                    {
                        if (GameManager.instance.can_sfx())
                        {
                            this.audio.Play();
                        }
                        GameManager.gameDifficulty = 1;
                        this.savedGame = fileIO.checkSavedGame();
                    }
                    GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 1f);
                    GUI.Label(new Rect(this.posLeftDiff, (Mathf.RoundToInt(Screen.height / 2) - 91), 137, 20), "HARD", "TOWER_CENTER");
                    GUI.Label(new Rect(this.posLeftDiff, (Mathf.RoundToInt(Screen.height / 2) - 69), 137, 20), "Timed Upgrades", "diff_text");
                    GUI.Label(new Rect(this.posLeftDiff, (Mathf.RoundToInt(Screen.height / 2) - 52), 137, 20), "Projectiles Pass Through Towers & Circuit Elements", "diff_text");
                }
                else if (!GameManager.Demo)
                {
                    GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 1f);
                    GUI.Label(new Rect(this.posLeftDiff, (Mathf.RoundToInt(Screen.height / 2) - 98), 137, 93), "HARD", "D_BOX_DIFF");
                }
                else
                {
                    GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 1f);
                    GUI.Label(new Rect(this.posLeftDiff, (Mathf.RoundToInt(Screen.height / 2) - 98), 137, 93), "HARD", "D_BOX_DIFF");
                    GUI.Label(new Rect(this.posLeftDiff, (Mathf.RoundToInt(Screen.height / 2) - 48), 137, 20), "Not In Demo", "diff_text_red");
                }
                if (!(GameManager.gameDifficulty == 2))
                {
                    GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 0.7f);
                    if (GUI.Button(new Rect(this.posLeftDiff, (Mathf.RoundToInt(Screen.height / 2) - 7), 137, 93), string.Empty, "D_BOX_DIFF_BUTTON"))
                    {
                        if (GameManager.instance.can_sfx())
                        {
                            this.audio.Play();
                        }
                        GameManager.gameDifficulty = 2;
                        this.savedGame = fileIO.checkSavedGame();
                    }
                    GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 1f);
                    GUI.Label(new Rect(this.posLeftDiff, Screen.height / 2, 137, 20), "CRAZY", "TOWER_CENTER");
                    GUI.Label(new Rect(this.posLeftDiff, (Mathf.RoundToInt(Screen.height / 2) + 22), 137, 20), "Timed Upgrades", "diff_text");
                    GUI.Label(new Rect(this.posLeftDiff, (Mathf.RoundToInt(Screen.height / 2) + 39), 137, 20), "Projectiles HIT all Towers & circuit Elements", "diff_text");
                }
                else if (!GameManager.Demo)
                {
                    GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 1f);
                    GUI.Label(new Rect(this.posLeftDiff, (Mathf.RoundToInt(Screen.height / 2) - 7), 137, 93), "CRAZY", "D_BOX_DIFF");
                }
                else
                {
                    GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 1f);
                    GUI.Label(new Rect(this.posLeftDiff, (Mathf.RoundToInt(Screen.height / 2) - 7), 137, 93), "CRAZY", "D_BOX_DIFF");
                    GUI.Label(new Rect(this.posLeftDiff, (Mathf.RoundToInt(Screen.height / 2) + 45), 137, 20), "Not In Demo", "diff_text_red");
                }
                // Frame around the preview, drawn after it so the border sits on top of the image.
                GUI.Box(new Rect((Mathf.RoundToInt(Screen.width / 2) - 258), (Mathf.RoundToInt(Screen.height / 2) - 190), 379, 275), string.Empty, "D_BOX_SQUARE_W");
                // The text lines below blink with the shared pulse alpha.
                GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, this.opt_fader);
                if (!GameManager.Demo)
                {
                    if (tempLastScore > 0)
                    {
                        GUI.Label(new Rect((Mathf.RoundToInt(Screen.width / 2) - 258), (Mathf.RoundToInt(Screen.height / 2) - 175), 379, 20), "BEST SCORE: " + this.tempLastScore + " AT WAVE: " + this.tempLastWave, "TOWER_CENTER_W");
                    }
                    GUI.Label(new Rect((Mathf.RoundToInt(Screen.width / 2) - 258), (Mathf.RoundToInt(Screen.height / 2) + 55), 379, 20), "CLICK CIRCUIT TO PLAY", "TOWER_CENTER_W");
                    if (this.savedGame)
                    {
                        GUI.Label(new Rect((Mathf.RoundToInt(Screen.width / 2) - 258), (Mathf.RoundToInt(Screen.height / 2) + 35), 379, 20), "SAVED GAME AVAILABLE", "TOWER_CENTER_W");
                    }
                }
                else if (GameManager.levelToPlay < 2)
                {
                    GUI.Label(new Rect((Mathf.RoundToInt(Screen.width / 2) - 258), (Mathf.RoundToInt(Screen.height / 2) + 55), 379, 20), "CLICK CIRCUIT TO PLAY", "TOWER_CENTER_W");
                }
                else
                {
                    // Red and blinking for demo levels from index 2 up, which the click test above
                    // refuses.
                    GUI.color = new Color(1f, 0f, 0f, this.opt_fader);
                    GUI.Label(new Rect((Mathf.RoundToInt(Screen.width / 2) - 258), (Mathf.RoundToInt(Screen.height / 2) + 55), 379, 20), "CIRCUIT NOT AVAILABLE IN DEMO", "TOWER_CENTER_W");
                }
                // Resets the tint to opaque white so the banned notice and the later controls do
                // not inherit the pulse alpha.
                GUI.color = new Color(1f, 1f, 1f, 1f);
                // A banned level only gets a red notice over the preview; the click handling above
                // does not check lBan.
                if (lDetails.lBan)
                {
                    GUI.color = new Color(1f, 0f, 0f, 1f);
                    GUI.Label(new Rect((Mathf.RoundToInt(Screen.width / 2) - 258), (Mathf.RoundToInt(Screen.height / 2) - 80), 379, 50), "THIS LEVEL HAS BEEN BANNED\n\nCONTACT GAMES@STUDIO.EXAMPLE TO FIND OUT WHY!", "TOWER_CENTER_W");
                    GUI.color = new Color(1f, 1f, 1f, 1f);
                }
                // Level selector row. An arrow is shown only when there is a level in that
                // direction; otherwise an end-cap label keeps the row's width.
                GUILayout.BeginArea(new Rect((Mathf.RoundToInt(Screen.width / 2) - 284), (Mathf.RoundToInt(Screen.height / 2) + 83), 572, 32));
                GUILayout.BeginVertical();
                if (GameManager.s3Levels.Count > 0)
                {
                    GUILayout.BeginVertical();
                    GUILayout.BeginHorizontal();
                    if (GameManager.levelToPlay > 0)
                    {
                        if (GUILayout.Button(string.Empty, "D_SEL_L"))
                        {
                            if (GameManager.instance.can_sfx())
                            {
                                this.audio.Play();
                            }
                            // The index changes first and lDetails is reloaded from it.
                            // tempRating, the saved-game flag and the local score all depend on
                            // the new details, so they follow in that order.
                            GameManager.levelToPlay--;
                            if (GameManager.levelToPlay < 0)
                            {
                                GameManager.levelToPlay = 0;
                            }
                            this.lDetails = (LevelDetails)RuntimeServices.Coerce(GameManager.s3Levels[GameManager.levelToPlay], typeof(LevelDetails));
                            this.tempRating = this.lDetails.luserRating;
                            savedGame = fileIO.checkSavedGame();
                            this.checkLocalScore(this.lDetails.lID);
                        }
                    }
                    else
                    {
                        GUILayout.Label(string.Empty, "D_CAP_L");
                    }
                    // Levels from one fixed owner name show a fixed prefix before the level name;
                    // all other levels show "owner: name".
                    if (this.lDetails.lOwner == "Quamelin")
                    {
                        GUILayout.Label("S3: " + this.lDetails.lName, "D_BOX_SEL", new GUILayoutOption[] { GUILayout.Width(502), GUILayout.Height(32) });
                    }
                    else
                    {
                        GUILayout.Label(this.lDetails.lOwner + ": " + this.lDetails.lName, "D_BOX_SEL", new GUILayoutOption[] { GUILayout.Width(502), GUILayout.Height(32) });
                    }
                    // Mirrors the left arrow at the upper end, so the index stays within 0 to
                    // Count-1.
                    if (GameManager.levelToPlay < (GameManager.s3Levels.Count - 1))
                    {
                        if (GUILayout.Button(string.Empty, "D_SEL_R"))
                        {
                            if (GameManager.instance.can_sfx())
                            {
                                this.audio.Play();
                            }
                            GameManager.levelToPlay++;
                            if (GameManager.levelToPlay > (GameManager.s3Levels.Count - 1))
                            {
                                GameManager.levelToPlay = (GameManager.s3Levels.Count - 1);
                            }
                            this.lDetails = (LevelDetails)RuntimeServices.Coerce(GameManager.s3Levels[GameManager.levelToPlay], typeof(LevelDetails));
                            this.tempRating = this.lDetails.luserRating;
                            savedGame = fileIO.checkSavedGame();
                            this.checkLocalScore(this.lDetails.lID);
                        }
                    }
                    else
                    {
                        GUILayout.Label(string.Empty, "D_CAP_R");
                    }
                    GUILayout.EndHorizontal();
                    GUILayout.EndVertical();
                }
                else
                {
                    GUILayout.Label("There are no levels!");
                }
                GUILayout.EndVertical();
                GUILayout.EndArea();

                // Button block below the selector, in three columns: help, scores and options on
                // the left, level tools in the middle, gallery, rating and quit on the right.
                GUILayout.BeginArea(new Rect((Mathf.RoundToInt(Screen.width / 2) - 250), (Mathf.RoundToInt(Screen.height / 2) + 119), 500, 150));
                GUILayout.BeginHorizontal();
                GUILayout.BeginVertical();
                if (GUILayout.Button("Instructions", new GUILayoutOption[] { GUILayout.Width(160), GUILayout.Height(30) }))
                {
                    if (GameManager.instance.can_sfx())
                    {
                        this.audio.Play();
                    }
                    StartCoroutine_Auto(gotoLevel("instructions"));
                }
                if (GUILayout.Button("High Scores", new GUILayoutOption[] { GUILayout.Width(160), GUILayout.Height(30) }))
                {
                    if (GameManager.instance.can_sfx())
                    {
                        this.audio.Play();
                    }
                    StartCoroutine_Auto(gotoLevel("scores"));
                }
                if (GUILayout.Button("Game Options", new GUILayoutOption[] { GUILayout.Width(160), GUILayout.Height(30) }))
                {
                    if (GameManager.instance.can_sfx())
                    {
                        this.audio.Play();
                    }
                    StartCoroutine_Auto(gotoLevel("gameoptions"));
                }
                GUILayout.EndVertical();
                GUILayout.FlexibleSpace();
                GUILayout.BeginVertical();
                // Level creation is greyed out in the web player and in demo mode. GUI.enabled
                // stays false until one of the branches below sets it again.
                if ((GameManager.iWoz == "WebPlayer") || GameManager.Demo)
                {
                    GUI.enabled = false;
                }
                if (GUILayout.Button("Create New Level", new GUILayoutOption[] { GUILayout.Width(160), GUILayout.Height(30) }))
                {
                    if (GameManager.instance.can_sfx())
                    {
                        this.audio.Play();
                    }
                    // -1 is written in place of a level index when opening the builder for a new
                    // level.
                    GameManager.levelToEdit = -1;
                    StartCoroutine_Auto(gotoLevel("levelbuilder"));
                }
                // Editing is offered only when the level's lSerial equals the stored "userid" and
                // the build is neither the web player nor the demo. Otherwise a disabled "N/A"
                // button holds the slot so the column keeps its layout.
                if ((this.lDetails.lSerial != PlayerPrefs.GetString("userid")) || ((GameManager.iWoz == "WebPlayer") || GameManager.Demo))
                {
                    GUI.enabled = false;
                    if (GUILayout.Button("N/A", new GUILayoutOption[] { GUILayout.Width(160), GUILayout.Height(30) }))
                    {
                    }
                }
                else
                {
                    GUI.enabled = true;
                    if (GUILayout.Button("Edit This Level", new GUILayoutOption[] { GUILayout.Width(160), GUILayout.Height(30) }))
                    {
                        if (GameManager.instance.can_sfx())
                        {
                            this.audio.Play();
                        }
                        GameManager.levelToEdit = GameManager.levelToPlay;
                        StartCoroutine_Auto(gotoLevel("levelbuilder"));
                    }
                }
                // Same ownership test as for editing. For an owned level, lUploaded chooses
                // between sharing ("plus") and unsharing ("minus"). The coroutine runs on
                // GameManager.instance, so that object owns it, not this menu.
                if ((this.lDetails.lSerial != PlayerPrefs.GetString("userid")) || ((GameManager.iWoz == "WebPlayer") || GameManager.Demo))
                {
                    GUI.enabled = false;
                    if (GUILayout.Button("N/A", new GUILayoutOption[] { GUILayout.Width(160), GUILayout.Height(30) }))
                    {
                    }
                }
                else if (this.lDetails.lUploaded == 0)
                {
                    if (GUILayout.Button("Share This Level", new GUILayoutOption[] { GUILayout.Width(160), GUILayout.Height(30) }))
                    {
                        if (GameManager.instance.can_sfx())
                        {
                            this.audio.Play();
                        }
                        GameManager.instance.StartCoroutine_Auto(GameManager.instance.doSharing(this.lDetails.lID, "plus", GameManager.levelToPlay));
                    }
                }
                else if (GUILayout.Button("UnShare This Level", new GUILayoutOption[] { GUILayout.Width(160), GUILayout.Height(30) }))
                {
                    if (GameManager.instance.can_sfx())
                    {
                        this.audio.Play();
                    }
                    GameManager.instance.StartCoroutine_Auto(GameManager.instance.doSharing(this.lDetails.lID, "minus", GameManager.levelToPlay));
                }
                GUILayout.EndVertical();
                GUILayout.FlexibleSpace();
                GUILayout.BeginVertical();
                // Re-enables the GUI in case the middle column left it greyed out.
                GUI.enabled = true;
                if (GUILayout.Button("User Level Gallery", new GUILayoutOption[] { GUILayout.Width(160), GUILayout.Height(30) }))
                {
                    if (GameManager.instance.can_sfx())
                    {
                        this.audio.Play();
                    }
                    StartCoroutine_Auto(gotoLevel("levelgallery"));
                }
                // Rating is allowed only for a level the player did not create and that is not
                // from the fixed owner name, outside the web player and the demo.
                if ((lDetails.lSerial != PlayerPrefs.GetString("userid")) && (lDetails.lOwner != "Quamelin") && (GameManager.iWoz != "WebPlayer") && !GameManager.Demo)
                {
                    GUI.enabled = true;
                }
                else
                {
                    GUI.enabled = false;
                }
                // Only levels with lFav equal to 1 get a live rating button. The label shows the
                // player's earlier rating when one exists. Other levels get a disabled placeholder
                // button.
                if (lDetails.lFav == 1)
                {
                    if (lDetails.luserRating > 0)
                    {
                        if (GUILayout.Button("YOU RATED AS " + this.lDetails.luserRating, new GUILayoutOption[] { GUILayout.Width(160), GUILayout.Height(30) }))
                        {
                            if (GameManager.instance.can_sfx())
                            {
                                this.audio.Play();
                            }
                            StartCoroutine_Auto(gotoLevel("rate"));
                        }
                    }
                    else if (GUILayout.Button("RATE THIS LEVEL", new GUILayoutOption[] { GUILayout.Width(160), GUILayout.Height(30) }))
                    {
                        if (GameManager.instance.can_sfx())
                        {
                            this.audio.Play();
                        }
                        StartCoroutine_Auto(gotoLevel("rate"));
                    }
                }
                else if (lDetails.lFav != 1)
                {
                    GUI.enabled = false;
                    if (GUILayout.Button("RATE THIS LEVEL", new GUILayoutOption[] { GUILayout.Width(160), GUILayout.Height(30) }))
                    {
                        if (GameManager.instance.can_sfx())
                        {
                            this.audio.Play();
                        }
                    }
                }
                // Restores the default tint and enabled state before the Quit button, whatever the
                // branches above set.
                GUI.color = new Color(1.0f, 1.0f, 1.0f);
                GUI.enabled = true;
                // The && short-circuits, so the Quit button is not created at all in the web
                // player.
                if ((GameManager.iWoz != "WebPlayer") && GUILayout.Button("Quit", new GUILayoutOption[] { GUILayout.Width(160), GUILayout.Height(30) }))
                {
                    if (GameManager.instance.can_sfx())
                    {
                        this.audio.Play();
                    }
                    Application.Quit();
                }
                GUILayout.EndVertical();
                GUILayout.EndHorizontal();
                GUILayout.Space(3);
                GUILayout.BeginHorizontal();
                GUILayout.FlexibleSpace();
                if (GUILayout.Button("(C) 2010 Quamelin Pty Ltd. All rights reserved. www.studio.example", "diff_text", new GUILayoutOption[] { GUILayout.Width(450) }))
                {
                    if (GameManager.instance.can_sfx())
                    {
                        this.audio.Play();
                    }
                    Application.OpenURL("http://www.studio.example");
                }
                GUILayout.FlexibleSpace();
                GUILayout.EndHorizontal();
                GUILayout.EndArea();
            }
        }
        // The fade cover is drawn last so it lies over the whole screen, as a white-tinted glow
        // texture at fader alpha. It is skipped once fader reaches 0 or below.
        if (this.fader > 0f)
        {
            GUI.color = new Color(1f, 1f, 1f, this.fader);
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), this.menu_background_glow);
        }
    }

    /// <summary>
    /// Moves fader at 2 units per second: "IN" from 1 down to 0 or below, "OUT" from 0 up to 1 or
    /// above. That is about half a second, or roughly 30 frames at 60 fps. Any other argument
    /// returns at once. The step comes before each yield, so the first frame is already past the
    /// starting value.
    /// </summary>
    public IEnumerator doFader(string dir)
    {
        if (dir == "IN")
        {
            this.fader = 1f;
            do
            {
                this.fader -= (Time.deltaTime * 2);
                yield return null;
            }
            while (this.fader > 0f);
        }
        else if (dir == "OUT")
        {
            this.fader = 0f;
            do
            {
                this.fader += (Time.deltaTime * 2);
                yield return null;
            }
            while (this.fader < 1f);
        }
        yield break;
    }

    /// <summary>
    /// Fades the screen out fully, because the yield on the nested coroutine waits for it to
    /// finish. Then it acts on the route name. Scene routes load a new scene and do not fade back.
    /// Flag routes set a screen flag and fade back in within this scene. An unknown name leaves the
    /// screen covered.
    /// </summary>
    public IEnumerator gotoLevel(string level)
    {
        yield return StartCoroutine_Auto(doFader("OUT"));
        switch (level)
        {
            case "scores":
                Application.LoadLevel("_Scores");
                break;

            case "menu":
                Application.LoadLevel("_Title");
                break;

            case "levelbuilder":
                Application.LoadLevel("_LevelBuilder");
                break;

            case "levelbuilderMaster":
                Application.LoadLevel("_LevelBuilderMaster");
                break;

            case "levelgallery":
                Application.LoadLevel("_LevelGallery");
                break;

            case "levelgalleryall":
                Application.LoadLevel("_LevelGalleryAll");
                break;

            case "sandbox":
                // levelToPlay and gameDifficulty are stored in PlayerPrefs just before the game
                // scene loads.
                PlayerPrefs.SetInt("levelToPlay", GameManager.levelToPlay);
                PlayerPrefs.SetInt("gameDifficulty", GameManager.gameDifficulty);
                Application.LoadLevel("_Sandbox");
                break;

            case "gameoptions":
                GameManager.opt_gameoptions = true;
                // Clearing twitter_setup makes this route land on the main options panel,
                // including when coming back from the tweet settings.
                twitter_setup = false;
                yield return StartCoroutine_Auto(doFader("IN"));
                break;

            case "instructions":
                GameManager.opt_instructions = true;
                yield return StartCoroutine_Auto(doFader("IN"));
                break;

            case "rate":
                showRateScreen = true;
                yield return StartCoroutine_Auto(doFader("IN"));
                break;

            case "twitter":
                twitter_setup = true;
                yield return StartCoroutine_Auto(doFader("IN"));
                break;

            case "gametype":
                showGameType = true;
                yield return StartCoroutine_Auto(doFader("IN"));
                break;

            // Clears every flag that OnGUI checks before the main menu, so the chain falls back to
            // the main menu. The one exception is savedGameAvailable, which would still show the
            // saved-game prompt.
            case "revmenu":
                this.current_help_page = 0;
                GameManager.opt_instructions = false;
                GameManager.opt_gameoptions = false;
                showRateScreen = false;
                showGameType = false;
                updatingRate = false;
                yield return StartCoroutine_Auto(doFader("IN"));
                break;
        }
        yield break;
    }

    /// <summary>
    /// Draws a fixed 580x175 keyboard reference box at (10,220): tower keys in the left column and
    /// game controls in the right. It uses GUILayout, so it may only be called during an OnGUI
    /// pass. Its Begin and End calls balance inside it.
    /// </summary>
    public void showGameKeys()
    {
        GUILayout.BeginArea(new Rect(10, 220, 580, 175), "Game Keyboard Controls", "D_BOXFRAME_WHITE");
        GUILayout.Space(30);
        GUILayout.BeginHorizontal();
        GUILayout.BeginVertical();
        GUILayout.BeginHorizontal();
        GUILayout.Space(10);
        GUILayout.Label("1", "D_BOX_SQUARE_KB", new GUILayoutOption[] { GUILayout.Width(20f), GUILayout.Height(20f) });
        GUILayout.Space(10);
        GUILayout.Label("Heal Selected Tower");
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        GUILayout.Space(5);
        GUILayout.BeginHorizontal();
        GUILayout.Space(10);
        GUILayout.Label("2", "D_BOX_SQUARE_KB", new GUILayoutOption[] { GUILayout.Width(20f), GUILayout.Height(20f) });
        GUILayout.Space(10);
        GUILayout.Label("Upgrade Selected Tower Damage Ability");
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        GUILayout.Space(5);
        GUILayout.BeginHorizontal();
        GUILayout.Space(10);
        GUILayout.Label("3", "D_BOX_SQUARE_KB", new GUILayoutOption[] { GUILayout.Width(20f), GUILayout.Height(20f) });
        GUILayout.Space(10);
        GUILayout.Label("Upgrade Selected Tower Fire Frequency");
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        GUILayout.Space(5);
        GUILayout.BeginHorizontal();
        GUILayout.Space(10);
        GUILayout.Label("4", "D_BOX_SQUARE_KB", new GUILayoutOption[] { GUILayout.Width(20f), GUILayout.Height(20f) });
        GUILayout.Space(10);
        GUILayout.Label("Upgrade Selected Tower Target Range");
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        GUILayout.Space(5);
        GUILayout.BeginHorizontal();
        GUILayout.Space(10);
        GUILayout.Label("T", "D_BOX_SQUARE_KB", new GUILayoutOption[] { GUILayout.Width(20f), GUILayout.Height(20f) });
        GUILayout.Space(10);
        GUILayout.Label("Manually Target a Tower");
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        GUILayout.EndVertical();
        GUILayout.Space(10);
        GUILayout.BeginVertical();
        GUILayout.BeginHorizontal();
        GUILayout.Space(30);
        GUILayout.Label("P", "D_BOX_SQUARE_KB", new GUILayoutOption[] { GUILayout.Width(20f), GUILayout.Height(20f) });
        GUILayout.Space(10);
        GUILayout.Label("Pause / UnPause the current game");
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        GUILayout.Space(5);
        GUILayout.BeginHorizontal();
        GUILayout.Space(5);
        // Two key boxes side by side share one description row for the game-speed keys.
        GUILayout.Label("[", "D_BOX_SQUARE_KB", new GUILayoutOption[] { GUILayout.Width(20f), GUILayout.Height(20f) });
        GUILayout.Space(5);
        GUILayout.Label("]", "D_BOX_SQUARE_KB", new GUILayoutOption[] { GUILayout.Width(20f), GUILayout.Height(20f) });
        GUILayout.Space(10);
        GUILayout.Label("Increase/Decrease Game Speed");
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        GUILayout.Space(5);
        GUILayout.BeginHorizontal();
        GUILayout.Space(10);
        GUILayout.Label("ESC", "D_BOX_SQUARE_KB", new GUILayoutOption[] { GUILayout.Width(40f), GUILayout.Height(20f) });
        GUILayout.Space(10);
        GUILayout.Label("Exit current game");
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        GUILayout.Space(5);
        GUILayout.BeginHorizontal();
        GUILayout.Space(10);
        GUILayout.Label("CTRL", "D_BOX_SQUARE_KB", new GUILayoutOption[] { GUILayout.Width(40f), GUILayout.Height(20f) });
        GUILayout.Space(10);
        GUILayout.Label("Zoom in/out of the game circuit");
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        GUILayout.Space(5);
        GUILayout.BeginHorizontal();
        GUILayout.Space(10);
        GUILayout.Label("SPACE", "D_BOX_SQUARE_KB", new GUILayoutOption[] { GUILayout.Width(40f), GUILayout.Height(20f) });
        GUILayout.Space(10);
        GUILayout.Label("Clear Current Selection");
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        GUILayout.FlexibleSpace();
        GUILayout.EndVertical();
        GUILayout.EndHorizontal();
        GUILayout.EndArea();
    }

    /// <summary>
    /// Posts the level id, the chosen star count and the stored "userid" as a form, then waits up
    /// to eight seconds of frame time. Only a finished request whose body is exactly "ok" copies
    /// tempRating into lDetails.luserRating. A timeout, a null body or any other reply sets the
    /// error message. In every case it ends by routing to "revmenu".
    /// </summary>
    public IEnumerator updateRating()
    {
        string url;
        WWWForm form;
        float tTime;
        WWW www;
        url = "http://games.studio.example/circuitdefenders/levels/update_level_rate.asp";
        form = new WWWForm();
        form.AddField("levelid", this.lDetails.lID);
        form.AddField("rate", this.tempRating);
        form.AddField("userid", PlayerPrefs.GetString("userid"));
        tTime = 0f;
        www = new WWW(url, form);
        while (www.progress < 1f && tTime < 8f)
        {
            tTime += Time.deltaTime;
            yield return null;
        }
        if (www.isDone)
        {
            if (www.data != null)
            {
                if (www.data == "ok")
                {
                    this.lDetails.luserRating = this.tempRating;
                }
                else
                {
                    this.updatingMessage = "Error Updating Level Rating!";
                }
            }
            else
            {
                this.updatingMessage = "Error Updating Level Rating!";
            }
        }
        else
        {
            this.updatingMessage = "Error Updating Level Rating!";
        }
        form = null;
        www = null;
        // updatingMessage doubles as the failure flag. Only an error adds a two-second pause so
        // the message can be read; on success the wait text stays up only through the fade-out.
        if (this.updatingMessage == "Error Updating Level Rating!")
        {
            yield return new WaitForSeconds(2f);
        }
        StartCoroutine_Auto(gotoLevel("revmenu"));
        yield break;
    }

    /// <summary>
    /// Draws a smaller 580x120 editor key reference at (10,280) in the same two-column style as
    /// showGameKeys. It is likewise only valid during an OnGUI pass.
    /// </summary>
    public void showEditorKeys()
    {
        GUILayout.BeginArea(new Rect(10, 280, 580, 120), "Editor Keyboard Controls", "D_BOXFRAME_WHITE");
        GUILayout.Space(30);
        GUILayout.BeginHorizontal();
        GUILayout.BeginVertical();
        GUILayout.BeginHorizontal();
        GUILayout.Space(10);
        GUILayout.Label("R", "D_BOX_SQUARE_LOADER", new GUILayoutOption[] { GUILayout.Width(20f), GUILayout.Height(20f) });
        GUILayout.Space(10);
        GUILayout.Label("Rotate Selected Map Element");
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        GUILayout.Space(5);
        GUILayout.BeginHorizontal();
        GUILayout.Space(10);
        // An empty key box and a blank label fill the second row of the left column.
        GUILayout.Label(" ", "D_BOX_SQUARE_LOADER", new GUILayoutOption[] { GUILayout.Width(20f), GUILayout.Height(20f) });
        GUILayout.Space(10);
        GUILayout.Label(" ");
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        GUILayout.EndVertical();
        GUILayout.Space(10);
        GUILayout.BeginVertical();
        GUILayout.BeginHorizontal();
        GUILayout.Space(10);
        GUILayout.Label("DEL", "D_BOX_SQUARE_LOADER", new GUILayoutOption[] { GUILayout.Width(40f), GUILayout.Height(20f) });
        GUILayout.Space(10);
        GUILayout.Label("Delete current Map Element or circuit joint");
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        GUILayout.Space(5);
        GUILayout.BeginHorizontal();
        GUILayout.Space(10);
        GUILayout.Label("SPACE", "D_BOX_SQUARE_LOADER", new GUILayoutOption[] { GUILayout.Width(40f), GUILayout.Height(20f) });
        GUILayout.Space(10);
        GUILayout.Label("Add new circuit length");
        GUILayout.FlexibleSpace();
        GUILayout.EndHorizontal();
        GUILayout.FlexibleSpace();
        GUILayout.EndVertical();
        GUILayout.EndHorizontal();
        GUILayout.EndArea();
    }

    public void Main()
    {
    }

}
