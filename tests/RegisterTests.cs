/*
 * Drives the registration screen through scripted Run commands, reading the rendered screen text
 * that each Run.Do returns. ToRegister boots from _Setup and clicks into _Register; each test then
 * types, clicks and waits. The tests cover serial validation down to the last refused attempt, the
 * no-serial path to the store and back to a fresh setup, a licensed boot loading levels from the
 * game server, and tweets sent at game start and on a best score. After the clicks, static
 * GameManager fields and PlayerPrefs are read to see what the screens left behind.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
	public class RegisterTests
	{
		/// <summary>
		/// Boots at _Setup and waits a second before clicking Register. The scene check guards
		/// every test that starts here, and each caller wraps the returned run in using so it is
		/// disposed.
		/// </summary>
		static Run ToRegister()
		{
			var run = new Run("_Setup");
			run.Do("wait 1", "click Register", "wait 0.1");
			Assert.Equal("_Register", UnityEngine.Engine.SceneName);
			return run;
		}

		[Fact]
		public void SerialsAreRefusedUntilTheAttemptsRunOutAndOnlyQuitIsLeft()
		{
			using (var run = ToRegister())
			{
				// Validating with nothing typed gives the empty-field message. Typing three
				// characters into control 7 then gives the length message, so length is checked
				// before any connection is made.
				Assert.Contains("Please enter your Serial Number!", run.Do("click Validate", "wait 0.1"));
				Assert.Contains("exactly 32 characters", run.Do("type 7 abc", "click Validate", "wait 0.1"));
				// Thirty-two zeros pass the length rule and start a connection, which shows the
				// connecting text half a second in. Two seconds later the refusal appears, with
				// Validate still offered for another attempt.
				var refused = run.Do("type 7 " + new string('0', 32), "click Validate", "wait 0.5");
				Assert.Contains("Connecting to ", refused);
				refused = run.Do("wait 2");
				Assert.Contains("Incorrect Serial Number", refused);
				Assert.Contains("Validate Serial Number", refused);
				// The next refusal uses up the attempts. Validate, Back and the text field vanish
				// and only Quit is left; quitting ends the host with the game still in demo and no
				// userid saved.
				var spent = run.Do("click Validate", "wait 2");
				Assert.Contains("Sorry, you have run out of attempts!", spent);
				Assert.DoesNotContain("Validate", spent);
				Assert.DoesNotContain("Back", spent);
				Assert.DoesNotContain("TextField", spent);
				run.Do("click Quit");
				Assert.True(run.Host.Ended);
				Assert.True(GameManager.Demo);
				Assert.False(PlayerPrefs.HasKey("userid"));
			}
		}

		[Fact]
		public void NoSerialOpensTheStoreAndBackRestartsAtSetup()
		{
			using (var run = ToRegister())
			{
				var old = GameManager.instance;
				// Choosing to have no serial shows the buy page and logs an open of a store
				// address. The pattern fixes only the host and the .aspx page form.
				Assert.Contains("BUY NOW", run.Do("click have a serial", "wait 0.1"));
				Assert.Matches(@"open: http://store\.quamelin\.example/\w+\.aspx", run.Log);
				// Back reloads _Setup. The old GameManager compares equal to null through Unity's
				// destroyed-object equality and a new instance takes its place, whose splash
				// counts down from 6.
				var splash = run.Do("click Back", "wait 0.5");
				Assert.Equal("_Setup", UnityEngine.Engine.SceneName);
				Assert.True(old == null);
				Assert.NotSame(old, GameManager.instance);
				Assert.Contains("Waiting 6", splash);
			}
		}

		/// <summary>
		/// Each field is written as name=value and split at '=', keeping only the first two pieces,
		/// so values must not contain '='. One frame step lets the request finish before data is
		/// read.
		/// </summary>
		static string Post(Run run, string page, params string[] fields)
		{
			var form = new WWWForm();
			foreach (var f in fields) form.AddField(f.Split('=')[0], f.Split('=')[1]);
			var www = new WWW("http://levels.example/" + page, form);
			run.Host.Frames(1);
			return www.data;
		}

		[Fact]
		public void ALicensedBootLoadsMyLevelsAndFavouritesFromTheGameServer()
		{
			using (var run = Run.ToTitle())
			{
				// The server answers each upload with the new level id, here 100 and then 101. The
				// two levels differ in owner and levelshow, so the later checks can tell the
				// user's own level from a favourite.
				Assert.Equal("100", Post(run, "uploadlevel_15.asp", "levelid=0", "userid=test-user", "username=Tester", "levelname=My Track",
					"levelshow=0", "levelcolour=2", "levelversion=1", "levelzoom=0", "ldata=-20@0\n20@0\nENDWP", "mdata=5@5@90@Chip\nENDMAP"));
				Assert.Equal("101", Post(run, "uploadlevel_15.asp", "levelid=0", "userid=other-user", "username=Other", "levelname=Their Track",
					"levelshow=1", "levelcolour=1", "levelversion=1", "levelzoom=0", "ldata=0@-20\n0@20\nENDWP", "mdata=ENDMAP"));
				// Marks level 101 as test-user's favourite. s3Levels still holds only the three
				// built-in levels until the user levels load.
				Post(run, "setfav_20.asp", "levelid=101", "action=plus", "userid=test-user");
				Assert.Equal(3, GameManager.s3Levels.Count);

				Assert.False(GameManager.instance.customerok);
				Assert.True(GameManager.Demo);
				// the stand-in licence server refuses every customer, so the test licenses the run itself
				// and runs the boot's licensed step
				GameManager.Demo = false;
				PlayerPrefs.SetString("userid", "test-user");
				var gm = GameManager.instance;
				// loadUserLevels runs with "yes" and then "no", given two seconds each. Afterwards
				// the list has grown by two: the own level at index 3 and the favourite at index
				// 4.
				gm.StartCoroutine(gm.loadUserLevels("yes"));
				run.Do("wait 2");
				gm.StartCoroutine(gm.loadUserLevels("no"));
				run.Do("wait 2");

				Assert.Equal(5, GameManager.s3Levels.Count);
				var mine = (LevelDetails)GameManager.s3Levels[3];
				var fav = (LevelDetails)GameManager.s3Levels[4];
				Assert.Equal("My Track", mine.lName);
				// Uploaded '@' separators come back as commas, each waypoint row ends in '|', and
				// the ENDWP and ENDMAP markers are dropped.
				Assert.Equal("-20,0|20,0|", mine.lWaypoints);
				Assert.Equal("5,5,90,Chip", mine.lMapElements);
				Assert.Equal(0, mine.lFav);
				Assert.Equal("Their Track", fav.lName);
				Assert.Equal("Other", fav.lOwner);
				Assert.Equal(1, fav.lFav);
				Assert.Equal(1, GameManager.onlineLevelNum);
				// Three right-arrow clicks from the first built-in level reach index 3, the own
				// level, shown as owner: name with the share button; one more click reaches the
				// favourite.
				var title = run.Do("click D_SEL_R", "wait 0.5", "click D_SEL_R", "wait 0.5", "click D_SEL_R", "wait 0.5");
				Assert.Contains("Tester: My Track", title);
				Assert.Contains("Share This Level", title);
				Assert.Contains("Other: Their Track", run.Do("click D_SEL_R", "wait 0.5"));
			}
		}

		[Fact]
		public void StartingALevelAndABestScoreTweetThroughTheRelayWhenTwitterIsSetUp()
		{
			using (var run = Run.ToTitle())
			{
				// Licensed but with no name set, tweetGamestart logs nothing. Once a name and
				// password are set, starting Classic on Loop logs the game-start message.
				GameManager.Demo = false;
				GameManager.instance.tweetGamestart("Loop");
				run.Do("wait 0.1");
				Assert.DoesNotContain("tweet by", run.Log);
				GameManager.t_Name = "tester";
				GameManager.t_Password = "pw";
				run.Do("click boxEmpty", "wait 1", "click CLASSIC", "wait 1");
				Assert.Equal("_Sandbox", UnityEngine.Engine.SceneName);
				Assert.Contains("Level: Loop, Mode: Classic!", run.Log);
				string scheme = null;	// the relay is sent the password: over https
				// The handler registered for the relay host records the scheme of each URL it
				// receives and answers an empty body, so the best-score send can be checked for
				// https.
				WWW.RegisterHost("games.gamestudio.example", (method, url, fields, files) => { scheme = url.Scheme; return new byte[0]; });
				GameManager.instance.tweetHighscore(120, "Loop", 3);
				run.Do("wait 0.1");
				Assert.Contains("Achieved a Best Score of 120 at Wave #3 in Level: Loop!", run.Log);
				Assert.Contains("log: Tweet Sent!", run.Log);
				Assert.Equal("https", scheme);
			}
		}
	}
}
