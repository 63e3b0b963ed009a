/*
 * Runs the game in process through a Run harness, which starts at a scene and plays steps such as
 * "key", "wait" and "click", returning the screen text after the last one. One test boots the demo
 * and checks its three built-in levels. Another checks that removing the level objects leaves the
 * setup scene showing its error. The others check that a low-spec flag set before setup survives
 * the settings load, and that a stored userid for which DHS.GetMac gives 0 keeps the game in the
 * demo.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class BootTests
	{
		[Fact]
		public void IntroThenDemoBootLoadsTheBuiltInLevels()
		{
			using (var run = new Run("_Intro"))
			{
				run.Do("key escape");
				Assert.Equal("_Setup", UnityEngine.Engine.SceneName);
				// The screen after one second must still show a waiting state; after five more
				// seconds the Play Demo button must be offered.
				var splash = run.Do("wait 1");
				Assert.Contains("Waiting", splash);
				Assert.Contains("Play Demo", run.Do("wait 5"));
				// The 0.06 second wait catches the screen while the levels are still loading; the
				// two seconds after it finish the move to _Title.
				Assert.Contains("LOADING LOCAL LEVELS", run.Do("click Play Demo", "wait 0.06"));
				run.Do("wait 2");
				Assert.Equal("_Title", UnityEngine.Engine.SceneName);
				Assert.True(GameManager.Demo);
				Assert.Equal(3, GameManager.s3Levels.Count);
				var first = (LevelDetails)GameManager.s3Levels[0];
				Assert.Equal("Loop", first.lName);
				Assert.Equal("S3", first.lSerial);
				// Waypoints are "x,z|" pairs and map elements are "x,z,angle,Name" entries
				// separated by '|', as this first level stores them.
				Assert.Equal("-30,-20|30,-20|30,20|-30,20|", first.lWaypoints);
				Assert.Equal("0,0,0,Chip|-10,10,90,Capacitor|15,-5,45,Resistor", first.lMapElements);
			}
		}

		[Fact]
		public void ABootWithNoLevelShowsTheErrorAndStays()
		{
			using (var run = new Run("_Setup"))
			{
				// Destroying the three level objects Level0 to Level2 leaves the boot nothing to
				// load, so clicking Play Demo must log "No Levels Loaded!".
				for (int i = 0; i < 3; i++) UnityEngine.Object.Destroy(GameObject.Find("Level" + i));
				WWW.ClearHosts();	// the customer check can't refuse: its error shows
				var screen = run.Do("wait 6", "click Play Demo", "wait 3");
				Assert.Contains("log: No Levels Loaded!", run.Log);
				Assert.Contains("Error Loading Levels", screen);
				Assert.Equal("_Setup", UnityEngine.Engine.SceneName);
			}
		}

		[Fact]
		public void OldHardwareFoundAtStartIsKeptWhenTheSettingsLoad()
		{
			using (var run = new Run())
			{
				GameManager.opt_low_spec = true;	// as Awake's check sets it on a weak graphics card
				// The flag is set before _Setup loads, so the test fails if the settings load
				// writes over a value found at start.
				run.Host.Load("_Setup");
				run.Do("wait 1");
				Assert.True(GameManager.opt_low_spec);
			}
		}

		[Fact]
		public void AUseridNotIssuedForThisMachineStaysInTheDemo()
		{
			// The callback gets the run's data folder and seeds prefs.txt there with a userid and
			// an iWoz value, so _Setup reads them when it loads.
			using (var run = new Run(null, data =>
			{
				PlayerPrefs.Open(Path.Combine(data, "prefs.txt"));
				PlayerPrefs.SetString("userid", "bm90IGlzc3VlZCBmb3IgdGhpcyBtYWNoaW5l");
				PlayerPrefs.SetString("iWoz", "0123456789abcdef0123456789abcdef");
			}))
			{
				run.Host.Load("_Setup");
				Assert.Contains("Waiting", run.Do("wait 1"));
				Assert.True(GameManager.Demo);
				Assert.Equal(0, DHS.GetMac(PlayerPrefs.GetString("userid"), SetupHS.SetUpTheHS(), string.Empty));
			}
		}
	}
}
