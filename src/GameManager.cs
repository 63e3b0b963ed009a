/*
 * Boots the game and holds its shared state for the whole session. Awake registers the single
 * instance, checks the graphics hardware and decides whether demo mode applies. Start then loads
 * saved settings, the built-in levels and, outside demo mode, levels fetched from the web server,
 * and only then opens the title scene. Most options live in static fields so any script can read
 * them without a reference, and PlayerPrefs keeps them between runs. Each web request runs as a
 * coroutine that polls until done or until its own timeout.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set to false and then possibly back to true by setGameQuality. Start also forces it true
    /// when the customer check fails, and while true, LoadSettings fixes gameDifficulty at 0 and
    /// Start skips the server level loads.
    /// </summary>
    public static bool Demo = true;
    public static bool beta = false;
    public GUISkin mySkin;
    public static bool showGameData = false;
    public static string debugtext = string.Empty;
    public bool registering = false;
    public static bool loadSavedGame = false;
    public Texture2D demo_startup;
    /// <summary>
    /// Start waits on this flag before doing anything else, and setGameQuality always clears it
    /// when it finishes.
    /// </summary>
    private bool checkingQuality = false;
    /// <summary>
    /// Counted down each frame by Start while demo_wait is set. Nothing shown here reads the
    /// result.
    /// </summary>
    public float demo_wait_timer = 5;
    /// <summary>
    /// Set by setGameQuality whenever demo mode is chosen. Start stays in its countdown loop until
    /// this is cleared.
    /// </summary>
    public bool demo_wait = false;
    /// <summary>
    /// Cleared by loadLocalLevels when it has scanned all its slots, and Start polls it before
    /// moving on to the server checks.
    /// </summary>
    public bool loadinglocallevels = true;
    public bool levelloaderror = false;
    public bool customerok = false;
    public string loadinglevelsstatus = string.Empty;
    public static string version = "2.2.7";
    public static string levelversion = "1";
    /// <summary>
    /// Assigned in Awake. setSound calls music methods through this static reference, so it needs
    /// Awake to have run.
    /// </summary>
    public static GameManager instance;
    /// <summary>
    /// Fade amount between 0 and 1, driven by doFader and read by other code to draw fades.
    /// </summary>
    public static float fader = 1.0f;
    public static bool wanttoquit = false;
    public static bool pausing = false;
    public static bool loadinglevels = false;
    /// <summary>
    /// Forced to 0 in demo mode by LoadSettings. Otherwise it is read from PlayerPrefs with 0 as
    /// the default, so the initial 1 here is replaced once settings load.
    /// </summary>
    public static int gameDifficulty = 1;
    public static int interfaceLevel = 1;
    public static int gameType = 0;
    public static string uname = "Enter your name here";
    public static string uname_temp = string.Empty;
    public static string userid = string.Empty;
    public static string iWoz = string.Empty;
    public static string myIP = string.Empty;
    public static bool opt_instructions = false;
    public static bool opt_low_spec = false;
    public static bool opt_gameoptions = false;
    public static int opt_music = 1;
    /// <summary>
    /// Sound mode read by can_sfx and can_music. With the default 3 both effects and music are
    /// allowed, 1 allows effects only, 2 allows music only, and 0 allows neither.
    /// </summary>
    public static int opt_sound = 3;
    /// <summary>
    /// Upper limit for music volume. music_volume never sets the source louder than this.
    /// </summary>
    public static float opt_volume = 1.0f;
    public static bool opt_fps = true;
    public static bool opt_passthrough_map_elements = true;
    public static bool opt_passthrough_towers = true;
    public static bool opt_visualfx = true;
    public static bool opt_savescore = true;
    public static bool opt_skiprank = false;
    public static bool opt_lowspec = false;
    public static bool opt_loaduserlevels = true;
    public static bool opt_loadfavlevels = true;
    public static bool opt_filterHS = false;
    public static bool opt_voiceover = true;
    public static bool opt_firstPlay = true;
    public static bool opt_dropspeed = true;
    public static bool opt_shadows = true;
    public static bool opt_tooltips = true;
    public static bool opt_interest = true;
    public static bool opt_fullscreen = false;
    public static bool opt_playBackground = false;
    public static bool tower_property_min = false;
    public static int userGalleryFilter = 0;
    public static int userGallerySelection = 0;
    public static bool firstPlay = true;
    public static float fps_threshold = 20;
    public static int onlineLevelNum = 0;
    public static float camBounds = 0;
    public static Vector3 camCenter = Vector3.zero;
    public static int levelToPlay = 0;
    public static int levelToEdit = -1;
    public static int levelLastScore = 0;
    public static int levelLastWave = 0;
    public static string temp_downloads = String.Empty;
    public static string temp_date = String.Empty;
    public static bool savingGame = false;
    /// <summary>
    /// Shared list of loaded levels. fileIO fills it from both local and server sources, and the
    /// favourite and sharing coroutines remove or edit entries by index.
    /// </summary>
    public static ArrayList s3Levels = new ArrayList();
    public RenderTexture menuMAPrt;
    /// <summary>
    /// Lowercased once when the object is created, so the substring checks in setGameQuality do not
    /// depend on letter case.
    /// </summary>
    private string gfxCard = SystemInfo.graphicsDeviceName.ToLower();
    private string gfxVendor = SystemInfo.graphicsDeviceVendor.ToLower();
    public string fps_string = String.Empty;
    public float fps = 0;
    public Texture2D whiteloaderbar;
    /// <summary>
    /// Loader bar width in pixels, from 0 up to 400, set from the fraction of levels loaded so far.
    /// </summary>
    public float whiteloaderbarlength = 0;
    public static bool showGMgui = true;
    public static bool t_Enabled = false;
    public static string t_Name = string.Empty;
    public static string t_Password = string.Empty;
    public static bool t_Highscore = true;
    public static bool t_Gamestart = true;
    public Transform audioclip;
    public AudioClip track_menu;
    public AudioClip track_game_slow;
    public AudioClip track_game_fast;
    private string mess = string.Empty;
    private string tmsg = string.Empty;

    /// <summary>
    /// Runs before Start and before any other scene loads. setGameQuality must finish here so that
    /// Demo and opt_low_spec are settled before LoadSettings reads them.
    /// </summary>
    public void Awake()
    {
        instance = this;

        setGameQuality();

        // Keeps this manager alive across the scene switch that Start triggers, so its static
        // state and coroutines survive.
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// Runs the startup sequence as one coroutine. Each stage waits for the one before it, and the
    /// title scene loads only when at least one level is in s3Levels; if none are, levelloaderror
    /// is set and the game stays in the current scene.
    /// </summary>
    public IEnumerator Start()
    {
        while (checkingQuality)
        {
            yield return null;
        }

        showGMgui = true;
        // Range with integer arguments excludes the upper bound, so the seed is between 1 and 99.
        UnityEngine.Random.seed = UnityEngine.Random.Range(1, 100);
        LoadSettings();
        setSound();
        // Applied after LoadSettings so that the saved background-play choice takes effect, which
        // defaults to true when nothing is stored.
        Application.runInBackground = opt_playBackground;
        audioclip.audio.volume = opt_volume;

        // Holds the sequence for as long as demo_wait stays set, which is only the case in demo
        // mode.
        while (demo_wait)
        {
            demo_wait_timer -= Time.deltaTime;
            yield return null;
        }

        // Started rather than awaited with yield, so the loop below polls loadinglocallevels to
        // know when the scan has finished.
        StartCoroutine(loadLocalLevels());

        while (loadinglocallevels)
        {
            yield return null;
        }

        // Awaited so that customerok is final before the demo decision below.
        yield return StartCoroutine(getCustomerOk());

        if (!customerok)
        {
            Demo = true;
        }

        // The "yes" pass fetches the user's own levels and the "no" pass fetches other users'
        // levels. Both append to s3Levels through fileIO.wwwload.
        if (!Demo)
        {
            if (opt_loaduserlevels)
            {
                yield return StartCoroutine(loadUserLevels("yes"));
            }

            if (opt_loadfavlevels)
            {
                yield return StartCoroutine(loadUserLevels("no"));
            }
        }

        if (s3Levels.Count < 1)
        {
            Debug.Log("No Levels Loaded!");
            levelloaderror = true;
        }
        else
        {
            // A saved index beyond the current list is reset. For example, a saved 7 with 5 levels
            // loaded fails 7 > 4 and becomes 0.
            levelToPlay = PlayerPrefs.GetInt("levelToPlay", levelToPlay);

            if (levelToPlay > s3Levels.Count - 1)
            {
                levelToPlay = 0;
            }

            // The music source must outlive the scene change as well, or the music would stop at
            // the title scene.
            DontDestroyOnLoad(audioclip);

            Application.LoadLevel("_Title");
        }
    }

    private int fpsFrames = 0;
    private float fpsSince = 0.0f;

    // Frames per second over each half second of real time, for the FPS display and the
    // low-fps checks.
    public void Update()
    {
        // Counts frames and, every half second of real time, divides by the elapsed span. For
        // example, 30 frames in 0.5 s gives 60. Real time is used so that a changed time scale
        // does not skew the rate.
        fpsFrames++;
        if (Time.realtimeSinceStartup - fpsSince >= 0.5f)
        {
            fps = fpsFrames / (Time.realtimeSinceStartup - fpsSince);
            fps_string = Mathf.RoundToInt(fps).ToString();
            fpsFrames = 0;
            fpsSince = Time.realtimeSinceStartup;
        }
    }

    /// <summary>
    /// Copies stored preferences into the static options. Booleans are stored as ints, and any
    /// non-zero value reads as true. A key that is missing falls back to the default given here or
    /// to the field's current value.
    /// </summary>
    public void LoadSettings()
    {
        uname = PlayerPrefs.GetString("uname", "Enter your name here");

        opt_music = PlayerPrefs.GetInt("opt_music", opt_music);
        opt_sound = PlayerPrefs.GetInt("opt_sound", opt_sound);
        opt_voiceover = PlayerPrefs.GetInt("opt_voiceover", 1) == 0 ? false : true;
        opt_volume = PlayerPrefs.GetFloat("opt_volume", opt_volume);
        opt_fps = PlayerPrefs.GetInt("opt_fps", 1) == 0 ? false : true;
        opt_visualfx = PlayerPrefs.GetInt("opt_visualfx", 1) == 0 ? false : true;
        opt_savescore = PlayerPrefs.GetInt("opt_savescore", 1) == 0 ? false : true;
        opt_skiprank = PlayerPrefs.GetInt("opt_skiprank", 0) == 0 ? false : true;
        opt_lowspec = PlayerPrefs.GetInt("opt_lowspec", 0) == 0 ? false : true;
        opt_loaduserlevels = PlayerPrefs.GetInt("opt_loaduserlevels", 1) == 0 ? false : true;
        opt_loadfavlevels = PlayerPrefs.GetInt("opt_loadfavlevels", 1) == 0 ? false : true;
        opt_filterHS = PlayerPrefs.GetInt("opt_filterHS", 0) == 0 ? false : true;
        opt_firstPlay = PlayerPrefs.GetInt("opt_firstPlay", 1) == 0 ? false : true;
        // Passes the current value as the default, so the hardware detection from setGameQuality
        // stands only until the player saves an explicit choice.
        opt_low_spec = PlayerPrefs.GetInt("opt_low_spec", opt_low_spec ? 1 : 0) == 0 ? false : true;
        opt_shadows = PlayerPrefs.GetInt("opt_shadows", 1) == 0 ? false : true;

        // Depends on Demo as set by setGameQuality, which is why Awake must run before Start calls
        // this.
        if (!Demo)
        {
            gameDifficulty = PlayerPrefs.GetInt("gameDifficulty", 0);
        }
        else
        {
            gameDifficulty = 0;
        }

        userGalleryFilter = PlayerPrefs.GetInt("userGalleryFilter", 0);
        userGallerySelection = PlayerPrefs.GetInt("userGallerySelection", 0);
        interfaceLevel = PlayerPrefs.GetInt("interfaceLevel", 0);
        tower_property_min = PlayerPrefs.GetInt("tower_property_min", 0) == 0 ? false : true;
        opt_dropspeed = PlayerPrefs.GetInt("opt_dropspeed", 1) == 0 ? false : true;
        opt_tooltips = PlayerPrefs.GetInt("opt_tooltips", 1) == 0 ? false : true;
        opt_interest = PlayerPrefs.GetInt("opt_interest", 1) == 0 ? false : true;
        opt_playBackground = PlayerPrefs.GetInt("opt_playBackground", 1) == 0 ? false : true;
        t_Enabled = PlayerPrefs.GetInt("t_Enabled", 1) == 0 ? false : true;
        t_Gamestart = PlayerPrefs.GetInt("t_Gamestart", 1) == 0 ? false : true;
        t_Highscore = PlayerPrefs.GetInt("t_Highscore", 1) == 0 ? false : true;
        t_Name = PlayerPrefs.GetString("t_Name", t_Name);
        t_Password = PlayerPrefs.GetString("t_Password", t_Password);

        // firstPlay is only a copy of the stored opt_firstPlay flag.
        if (opt_firstPlay)
        {
            firstPlay = true;
        }
        else
        {
            firstPlay = false;
        }

        // Taken from the live screen state rather than from storage.
        opt_fullscreen = Screen.fullScreen;
    }

    /// <summary>
    /// Writes back the boolean toggles as 1 or 0, the volume and the posting settings. Keys not
    /// listed here, such as opt_music, opt_sound and gameDifficulty, are left as they are in
    /// PlayerPrefs.
    /// </summary>
    public void SaveSettings()
    {
        PlayerPrefs.SetInt("opt_skiprank", opt_skiprank ? 1 : 0);
        PlayerPrefs.SetInt("opt_voiceover", opt_voiceover ? 1 : 0);
        PlayerPrefs.SetInt("opt_loaduserlevels", opt_loaduserlevels ? 1 : 0);
        PlayerPrefs.SetInt("opt_loadfavlevels", opt_loadfavlevels ? 1 : 0);
        PlayerPrefs.SetInt("opt_visualfx", opt_visualfx ? 1 : 0);
        PlayerPrefs.SetInt("opt_lowspec", opt_lowspec ? 1 : 0);
        PlayerPrefs.SetInt("opt_firstPlay", opt_firstPlay ? 1 : 0);
        PlayerPrefs.SetInt("opt_low_spec", opt_low_spec ? 1 : 0);
        PlayerPrefs.SetInt("opt_dropspeed", opt_dropspeed ? 1 : 0);
        PlayerPrefs.SetInt("opt_shadows", opt_shadows ? 1 : 0);
        PlayerPrefs.SetInt("opt_tooltips", opt_tooltips ? 1 : 0);
        PlayerPrefs.SetInt("opt_interest", opt_interest ? 1 : 0);
        PlayerPrefs.SetFloat("opt_volume", opt_volume);
        PlayerPrefs.SetInt("t_Enabled", t_Enabled ? 1 : 0);
        PlayerPrefs.SetInt("t_Gamestart", t_Gamestart ? 1 : 0);
        PlayerPrefs.SetInt("t_Highscore", t_Highscore ? 1 : 0);
        PlayerPrefs.SetString("t_Name", t_Name);
        PlayerPrefs.SetString("t_Password", t_Password);
    }

    /// <summary>
    /// Marks the machine as low spec when the vendor or card name contains one of the listed
    /// substrings, unless opt_low_spec is already set. It then chooses full or demo mode from the
    /// stored identity.
    /// </summary>
    public void setGameQuality()
    {
        Demo = false;
        demo_wait = false;

        if (!opt_low_spec)
        {
            // All checks are substring tests on lowercased names. For example, a card named
            // "geforce fx 5200" matches both "geforce" and "5200".
            if (gfxVendor.Contains("intel") || gfxVendor == "sis"
                || (gfxCard.Contains("geforce") && (gfxCard.Contains("5200") || gfxCard.Contains("5500") || gfxCard.Contains("6100")))
                || (gfxCard.Contains("radeon") && (gfxCard.Contains("7500") || gfxCard.Contains("8500") || gfxCard.Contains("9200") || gfxCard.Contains("9500"))))
            {
                opt_low_spec = true;
            }
        }

        // Both keys must exist and CheckHS.DoCheckHS must return true for full mode. In that case
        // the stored userid, name and iWoz are loaded into the statics; otherwise demo mode and
        // demo_wait are set.
        if (PlayerPrefs.HasKey("userid") && PlayerPrefs.HasKey("iWoz"))
        {
            if (!CheckHS.DoCheckHS())
            {
                Demo = true;
                demo_wait = true;
            }
            else
            {
                userid = PlayerPrefs.GetString("userid", string.Empty);
                uname = PlayerPrefs.GetString("uname", string.Empty);
                uname_temp = uname;
                iWoz = PlayerPrefs.GetString("iWoz", string.Empty);
            }
        }
        else
        {
            Demo = true;
            demo_wait = true;
        }

        checkingQuality = false;
    }

    /// <summary>
    /// Scans scene objects named Level0 to Level11 and hands each one found to fileIO.GOread.
    /// Missing slots are skipped without stopping the scan.
    /// </summary>
    public IEnumerator loadLocalLevels()
    {
        loadinglevelsstatus = "LOADING LOCAL LEVELS";
        whiteloaderbarlength = 0.0f;
        int level_total = 12;
        int level_count = 0;

        for (int level_num = 0; level_num < level_total; level_num++)
        {
            if (GameObject.Find("Level" + level_num))
            {
                GameObject level_object = GameObject.Find("Level" + level_num).gameObject;

                if (level_object)
                {
                    if (fileIO.GOread(level_object, level_num) != null)
                    {
                        // Bar width follows the slot index, not the number of levels found. For
                        // example, slot 5 gives 400 × 6 / 12 = 200.
                        whiteloaderbarlength = 400 * (UnityBuiltins.parseFloat(level_num + 1) / UnityBuiltins.parseFloat(level_total));

                        // The short pause per loaded level lets the loader bar redraw between
                        // steps.
                        yield return new WaitForSeconds(0.05f);
                    }
                }
            }
        }

        loadinglocallevels = false;

        yield break;
    }

    /// <summary>
    /// myLevels is sent to the server as the "mine" field. "yes" loads the player's own levels and
    /// "no" loads other users' levels. It first asks for a count, then requests each level by its
    /// 1-based number.
    /// </summary>
    public IEnumerator loadUserLevels(string myLevels)
    {
        loadinglevels = true;
        loadinglevelsstatus = "ACCESSING QUAMELIN GAME SERVER";
        whiteloaderbarlength = 0.0f;

        yield return new WaitForSeconds(1);

        float counter = 0.0f;
        int number = 0;
        int LevelsOfYourLevels = 0;
        string url = "http://games.gamestudio.example/circuitdefenders/levels/getlevelcount_20.asp";

        WWWForm form = new WWWForm();
        form.AddField("userid", PlayerPrefs.GetString("userid"));
        form.AddField("mine", myLevels);
        form.AddField("levelversion", levelversion);

        WWW download = new WWW(url, form);

        // Polls for up to about five seconds of frame time. A download still below full progress
        // is then treated as a failure.
        while (download.progress < 1.0f && counter < 5.0f)
        {
            counter += Time.deltaTime;
            yield return null;
        }

        if (download.error != null || download.progress < 1.0f)
        {
            loadinglevelsstatus = "ERROR ACCESSING QUAMELIN GAME SERVER - SKIPPING LEVEL LOAD";

            yield return new WaitForSeconds(1);
        }
        else
        {
            if (download.data != null)
            {
                // The response body is parsed as the level count. The count is kept in
                // onlineLevelNum for "no" and in a local variable for "yes".
                number = UnityBuiltins.parseInt(download.data);

                if (myLevels == "no")
                {
                    onlineLevelNum = number;
                    loadinglevelsstatus = "FOUND " + number + " USER LEVELS";
                }
                else
                {
                    if (myLevels == "yes")
                    {
                        LevelsOfYourLevels = number;
                        loadinglevelsstatus = "FOUND " + number + " OF YOUR LEVELS";
                    }
                }
            }
            else
            {
                number = 0;
                loadinglevelsstatus = "NO LEVELS FOUND";

                yield return new WaitForSeconds(1);
            }
        }

        // flush the form
        form = null;
        download = null;

        // A failed count request leaves number at 0, so the loop is skipped and loadinglevels is
        // still cleared at the end.
        if (number > 0)
        {
            for (int i = 0; i < number; i++)
            {
                if (myLevels == "yes")
                    loadinglevelsstatus = "LOADING YOUR LEVEL " + (i + 1) + " of " + number;
                else
                    loadinglevelsstatus = "LOADING USER LEVEL " + (i + 1) + " of " + number;

                // get WWW levels data from server

                string s3_level_url = "http://games.gamestudio.example/circuitdefenders/levels/getlevels_22.asp";
                WWWForm s3_form = new WWWForm();
                s3_form.AddField("userid", PlayerPrefs.GetString("userid", "webplayer"));
                s3_form.AddField("mine", myLevels);
                s3_form.AddField("levelversion", levelversion);
                // Levels are numbered from 1 on the server, so i + 1 is sent.
                s3_form.AddField("level_num", i + 1);

                WWW s3_level = new WWW(s3_level_url, s3_form);

                counter = 0.0f;

                // Each level gets its own timer of about six seconds. counter is reset just above
                // so that earlier waits do not shorten it.
                while (s3_level.isDone == false && counter < 6.0f)
                {
                    counter += Time.deltaTime;
                    yield return null;
                }

                // Only a fully completed download is handed to fileIO.wwwload. Otherwise the level
                // is skipped and noted in debugtext.
                if (s3_level.progress == 1.0f)
                {
                    fileIO.wwwload(s3_level.data, myLevels);

                    // The bar scales by the count for the current mode. For example, level 3 of 8
                    // gives 400 × 3 / 8 = 150.
                    if (myLevels == "no")
                        whiteloaderbarlength = 400 * (UnityBuiltins.parseFloat(i + 1) / UnityBuiltins.parseFloat(onlineLevelNum));
                    else if (myLevels == "yes")
                        whiteloaderbarlength = 400 * (UnityBuiltins.parseFloat(i + 1) / UnityBuiltins.parseFloat(LevelsOfYourLevels));
                }
                else
                {
                    loadinglevelsstatus = "Error LOADING LEVEL " + (i + 1) + " - SKIPPING";

                    yield return new WaitForSeconds(1);
                    debugtext += "Could not load level " + (i + 1) + "\n";
                }

                // flush the form
                s3_form = null;
                s3_level = null;
            }
        }

        loadinglevels = false;
        yield break;
    }

    /// <summary>
    /// Posts iWoz and waits up to about four seconds. A reply of exactly "99" clears the stored
    /// iWoz and sets customerok to false, which makes Start switch to demo mode.
    /// </summary>
    public IEnumerator getCustomerOk()
    {
        string url = "http://games.gamestudio.example/checkcustomerok.asp";

        WWWForm form = new WWWForm();
        form.AddField("who", iWoz);

        float counter = 0.0f;

        mess += "checking customer via www\n";

        WWW download = new WWW(url, form);

        while (download.progress < 1.0f && counter < 4.0f)
        {
            counter += Time.deltaTime;
            yield return null;
        }

        if (download != null)
        {
            // A request that has not finished within the wait sets customerok to true, so only an
            // explicit "99" reply rejects the customer.
            if (download.isDone)
            {
                if (download.data != null)
                {
                    if (download.data.ToString() == "99")
                    {
                        PlayerPrefs.SetString("iWoz", string.Empty);
                        customerok = false;
                    }
                    else
                    {
                        customerok = true;
                    }
                }
            }
            else
            {
                customerok = true;
            }
        }
        else
        {
            customerok = true;
        }

        // flush the form
        form = null;
        download = null;

        yield break;
    }

    /// <summary>
    /// Stores the response body in myIP, or "webplayer" when the request reports an error.
    /// </summary>
    public IEnumerator getIP()
    {
        WWW G = new WWW("http://games.gamestudio.example/circuitdefenders/getIP.asp");

        yield return G;

        if (G.error == null)
            myIP = G.data.ToString();
        else
            myIP = "webplayer";

        print(myIP);
        G = null;
        yield break;
    }

    /// <summary>
    /// On success, removes the entry at levelToPlay from s3Levels and steps levelToPlay back by one
    /// when it is above 0, so it still points inside the shorter list. On error the list is left
    /// unchanged.
    /// </summary>
    public IEnumerator doFavourites(int lvl, string action, int s3levelid)
    {
        string url = "http://games.gamestudio.example/circuitdefenders/levels/setfav_20.asp";

        WWWForm form = new WWWForm();
        form.AddField("levelid", lvl);
        form.AddField("action", action);
        form.AddField("userid", PlayerPrefs.GetString("userid"));

        WWW req = new WWW(url, form);

        yield return req;

        if (req.error == null)
        {
            s3Levels.RemoveAt(levelToPlay);

            if (levelToPlay > 0)
                levelToPlay -= 1;
        }

        // flush the form
        form = null;
        req = null;
    }

    /// <summary>
    /// On success, sets lUploaded on the entry at s3levelid to 0 for "minus" or 1 for "plus". Any
    /// other action leaves it unchanged.
    /// </summary>
    public IEnumerator doSharing(int lvl, string action, int s3levelid)
    {
        string url = "http://games.gamestudio.example/circuitdefenders/levels/setshare_15.asp";

        WWWForm form = new WWWForm();
        form.AddField("levelid", lvl);
        form.AddField("action", action);
        form.AddField("userid", PlayerPrefs.GetString("userid"));

        WWW req = new WWW(url, form);

        yield return req;

        if (req.error == null)
        {
            LevelDetails details = (LevelDetails)s3Levels[s3levelid];

            if (action == "minus")
                details.lUploaded = 0;
            else if (action == "plus")
                details.lUploaded = 1;

            // Storing the entry back keeps the change even if LevelDetails is a value type,
            // because unboxing yields a copy.
            s3Levels[s3levelid] = details;
        }

        // flush the form
        form = null;
        req = null;
    }

    /// <summary>
    /// Caps the requested volume at opt_volume. For example, with opt_volume 0.3 a request of 0.5
    /// gives 0.3, while a request of 0.2 stays 0.2.
    /// </summary>
    public void music_volume(float v)
    {
        if (v > opt_volume)
        {
            audioclip.audio.volume = opt_volume;
        }
        else
        {
            audioclip.audio.volume = v;
        }
    }

    public void music_stop()
    {
        if (audioclip.audio.isPlaying)
            audioclip.audio.Stop();
    }

    public void music_start()
    {
        // Starts playback only when the sound mode allows music, and does not restart a clip that
        // is already playing.
        if (can_music() && !audioclip.audio.isPlaying)
            audioclip.audio.Play();
    }

    /// <summary>
    /// Moves fader linearly by frame time, so a full fade takes about one second. The final
    /// assignment clamps any overshoot from the last frame. Any direction other than "IN" or "OUT"
    /// leaves fader unchanged.
    /// </summary>
    public IEnumerator doFader(string dir)
    {
        if (dir == "IN")
        {
            fader = 0.0f;

            while (fader < 1.0f)
            {
                fader += Time.deltaTime;
                yield return null;
            }

            fader = 1.0f;
        }
        else if (dir == "OUT")
        {
            fader = 1.0f;

            while (fader > 0.0f)
            {
                fader -= Time.deltaTime;
                yield return null;
            }

            fader = 0.0f;
        }

        yield break;
    }

    /// <summary>
    /// Stops the music, empties the level list and destroys the persistent audio object and this
    /// component, since both were kept alive across scenes.
    /// </summary>
    public void OnApplicationQuit()
    {
        audioclip.audio.Stop();
        s3Levels.Clear();

        Destroy(audioclip.gameObject);
        Destroy(this);
    }

    /// <summary>
    /// Only plays when opt_sound is 2 or 3. Each track sets its own volume, which music_volume caps
    /// at opt_volume. An unknown track name stops the current music without starting another.
    /// </summary>
    public void playMusicTrack(string track)
    {
        if (opt_sound > 1)
        {
            if (audioclip.audio.isPlaying)
            {
                audioclip.audio.Stop();
            }

            switch (track)
            {
                case "menu":
                    music_volume(0.5f);
                    audioclip.audio.clip = track_menu;
                    audioclip.audio.Play();
                    audioclip.audio.loop = true;
                    break;
                case "slow":
                    music_volume(0.2f);
                    audioclip.audio.clip = track_game_slow;
                    audioclip.audio.Play();
                    audioclip.audio.loop = true;
                    break;
                case "fast":
                    music_volume(0.1f);
                    audioclip.audio.clip = track_game_fast;
                    audioclip.audio.Play();
                    audioclip.audio.loop = true;
                    break;
            }
        }
    }

    /// <summary>
    /// Goes through the static instance, so it requires Awake to have run.
    /// </summary>
    public void setSound()
    {
        if (opt_sound < 2)
            instance.music_stop();
        else
            instance.music_start();
    }

    public bool can_sfx()
    {
        if (opt_sound == 1 || opt_sound == 3)
            return true;
        else
            return false;
    }

    public bool can_music()
    {
        if (opt_sound > 1)
            return true;
        else
            return false;
    }

    /// <summary>
    /// Returns false when the uppercased word contains any listed entry, also compared in
    /// uppercase, and true otherwise. Entries that include spaces match only when those spaces are
    /// present, so a word used alone at the start or end of a name may not match them. An empty
    /// input matches nothing and returns true.
    /// </summary>
    public bool checkBadnames(string word)
    {
        string bad = string.Empty;
        UnityScript.Lang.Array badArray = new UnityScript.Lang.Array();

        badArray[0] = "fuck";
        badArray[1] = "cunt";
        badArray[2] = "asshole";
        badArray[3] = "bitch";
        badArray[4] = "shtoop";
        badArray[5] = "slut";
        badArray[6] = "whore";
        badArray[7] = "cock";
        badArray[8] = "pussylicker";
        badArray[9] = "fart";
        badArray[10] = "slag";
        badArray[11] = "rooter";
        badArray[12] = "suck";
        badArray[13] = "tits";
        badArray[14] = " bum";
        badArray[15] = "shlong";
        badArray[16] = "slag";
        badArray[17] = " poo ";
        badArray[18] = "shit";
        badArray[19] = "piss";
        badArray[20] = "urine";
        badArray[21] = "diareaha";
        badArray[22] = "turd";
        badArray[23] = "gonads";
        badArray[24] = "clitorous";
        badArray[25] = "labia";
        badArray[26] = "crap";
        badArray[27] = "wanker";
        badArray[28] = "arse ";
        badArray[29] = "fanny";
        badArray[30] = "sperm";
        badArray[31] = "sprog";
        badArray[32] = " cum ";
        badArray[33] = "phuck";
        badArray[34] = "phuk";
        badArray[35] = " suk ";
        badArray[36] = " suks ";
        badArray[37] = "jism";
        badArray[38] = "dick";
        badArray[39] = "penis";
        badArray[40] = "carnalingus";
        badArray[41] = "cunilingus";
        badArray[42] = "testicles";
        badArray[43] = "rectum";
        badArray[44] = "gooch";
        badArray[45] = "poofter";
        badArray[46] = " gay ";
        badArray[47] = "lesbian";
        badArray[48] = "homosexual";
        badArray[49] = "pillowbiter";
        badArray[50] = "donutpuncher";
        badArray[51] = "urinate";
        badArray[52] = "f u c k";
        badArray[53] = "c u n t";
        badArray[54] = " cock";
        badArray[55] = "cock ";
        badArray[56] = " cock";
        badArray[57] = " fuk";
        badArray[58] = " fuc";
        badArray[59] = "fuk ";
        badArray[60] = "fuc ";
        badArray[61] = "poobum";
        badArray[62] = " arse";
        badArray[63] = "FUCK";
        badArray[64] = "FUCK BUSH";
        badArray[65] = "Bitch";

        // Uppercasing both sides makes the check ignore case, so the duplicate entries that differ
        // only in case change nothing.
        word = word.ToUpper();

        for (var i = 0; i < badArray.length; i++)
        {
            bad = badArray[i].ToString();

            if (word.Contains(bad.ToUpper()))
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Posting needs the feature enabled and a non-empty name and password. "start" and "score" are
    /// then gated by their own flags, and any other item returns true.
    /// </summary>
    public bool canTwitter(string item)
    {
        if (!t_Enabled)
            return false;

        if (t_Name.Length == 0 || t_Password.Length == 0)
            return false;

        switch (item)
        {
            case "start":
                if (!t_Gamestart)
                    return false;

                break;

            case "score":
                if (!t_Highscore)
                    return false;

                break;
        }

        return true;
    }

    /// <summary>
    /// Maps gameType 0 to 5 to a mode label. Any other value leaves the label empty but still posts
    /// the message.
    /// </summary>
    public void tweetGamestart(string lvl)
    {
        if (canTwitter("start"))
        {
            string gm = string.Empty;

            switch (gameType)
            {
                case 0:
                    gm = "Classic";
                    break;

                case 1:
                    gm = "Limited $";
                    break;

                case 2:
                    gm = "Limited Towers";
                    break;

                case 3:
                    gm = "Ticking Clock";
                    break;

                case 4:
                    gm = "Just Shooter";
                    break;

                case 5:
                    gm = "Unlimited Money";
                    break;

            }

            tmsg = string.Format("Playing @quamelingames Circuit Defenders - Level: {0}, Mode: {1}! www.circuitdefenders.example #games #nowplaying #fun", lvl, gm);

            print("Twitter Length: " + tmsg.Length + " :: " + tmsg);

            StartCoroutine(sendTweet(tmsg));
        }
    }

    /// <summary>
    /// Fills the message with the score, the wave and the level, in that order, and posts it when
    /// score posting is allowed.
    /// </summary>
    public void tweetHighscore(int sc, string lvl, int wv)
    {
        if (canTwitter("score"))
        {
            tmsg = String.Format("Played @quamelingames Circuit Defenders - Achieved a Best Score of {0} at Wave #{1} in Level: {2}! Try and beat me! #games #fun #nowplaying", sc, wv, lvl);

            print("Twitter Length: " + tmsg.Length + " :: " + tmsg);

            StartCoroutine(sendTweet(tmsg));
        }
    }

    /// <summary>
    /// Posts the stored name, password, message and userid. It waits up to about ten seconds and
    /// only prints the outcome, so callers never see whether the post succeeded.
    /// </summary>
    public IEnumerator sendTweet(string status)
    {
        float counter = 0.0f;

        string url = "https://games.gamestudio.example/twitter/twitter.asp";

        WWWForm form = new WWWForm();

        form.AddField("tu", t_Name);
        form.AddField("tp", t_Password);
        form.AddField("ts", status);
        form.AddField("game", "CD Desktop");
        form.AddField("userid", PlayerPrefs.GetString("userid"));

        WWW theRequest = new WWW(url, form);

        while (!theRequest.isDone && counter < 10.0f)
        {
            counter += Time.deltaTime;
            yield return null;
        }

        if (theRequest.isDone)
        {
            if (theRequest.error != null)
                print("TWITTER: Error");
            else
                print("Tweet Sent!");
        }
        else
        {
            print("TWITTER: Internet Connection Problem");
        }

        // flush the form
        theRequest = null;
        form = null;
    }
}
