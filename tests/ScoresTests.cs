using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class ScoresTests
	{
		/// <summary>Sends a form to the game server stand-in through WWW and answers its body.</summary>
		internal static string Post(Run run, string path, params object[] kv)
		{
			var f = new WWWForm();
			// kv alternates field names and values, so it must have even length; each value is
			// turned to text with ToString. The single frame step lets the request finish before
			// data is read.
			for (int i = 0; i < kv.Length; i += 2) f.AddField((string)kv[i], kv[i + 1].ToString());
			var w = new WWW("http://games.example" + path, f);
			run.Host.Frames(1);
			return w.data;
		}

		static void Score(Run run, string userid, string name, int score, int diff = 0, int type = 0)
		{
			Post(run, "/postscore_22.asp", "userid", userid, "name", name, "levelname", "Loop", "rank", "Private",
				"enemies", 5, "wavenum", 3, "score", score, "diff", diff, "gametype", type);
		}

		/// <summary>
		/// Only score rows contain the level name with a space on each side, so headers and buttons
		/// are not counted.
		/// </summary>
		static int Rows(string screen) { return screen.Split('\n').Count(l => l.Contains(" Loop ")); }

		[Fact]
		public void PagesOfTwentySixWithGameTypeAndDifficultyFiltersThenMainMenu()
		{
			using (var run = Run.ToTitle())
			{
				// Thirty difficulty-0 scores from 100 to 129 fill 26 rows on the first page, with
				// P29 at 129 ranked first, and 4 on the second, ending with P0. The filter buttons
				// show the current setting and advance on click: Easy moves to difficulty 1, where
				// only Hard1 is listed, and Hard then Crazy wrap back to 0. Classic moves to game
				// type 1, where only Money1 is listed.
				for (int i = 0; i < 30; i++) Score(run, "u" + i, "P" + i, 100 + i);
				Score(run, "h", "Hard1", 50, 1);
				Score(run, "m", "Money1", 60, 0, 1);
				run.Host.Load("_Scores");
				var s = run.Do("wait 1");
				Assert.Equal(26, Rows(s));
				Assert.Contains("Label \"    1 P29 ", s);
				Assert.Contains("Button \"Previous\" (disabled)", s);
				Assert.DoesNotContain("Show My Scores", s);
				s = run.Do("click Next", "wait 1");
				Assert.Equal(4, Rows(s));
				Assert.Contains("Label \"   30 P0 ", s);
				Assert.Contains("Button \"Next\" (disabled)", s);
				Assert.Equal(26, Rows(run.Do("click Previous", "wait 1")));
				s = run.Do("click Easy", "wait 1");
				Assert.Equal(1, Rows(s));
				Assert.Contains("Hard1", s);
				s = run.Do("click Hard", "click Crazy", "wait 1");
				Assert.Contains("Game Type   Diff   Rank", s);
				Assert.Equal(26, Rows(s));
				s = run.Do("click Classic", "wait 1");
				Assert.Equal(1, Rows(s));
				Assert.Contains("Money1", s);
				run.Do("click MAIN MENU", "wait 1");
				Assert.Equal("_Title", UnityEngine.Engine.SceneName);
			}
		}

		[Fact]
		public void LicensedShowMyScoresListsOnlyTheAskingPlayersMarkedRows()
		{
			using (var run = Run.ToTitle())
			{
				// A licence plus a saved userid make Show My Scores appear. The full list marks no
				// row with '*', and filtering leaves only the two rows posted under tester.
				GameManager.Demo = false;
				PlayerPrefs.SetString("userid", "tester");
				Score(run, "other", "Other", 300);
				Score(run, "tester", "Me", 200);
				Score(run, "tester", "Me", 100);
				run.Host.Load("_Scores");
				var s = run.Do("wait 1");
				Assert.Equal(3, Rows(s));
				Assert.Contains("Label \"    2 Me ", s);
				Assert.DoesNotContain("*", s);
				s = run.Do("click Show My Scores", "wait 1");
				Assert.True(GameManager.opt_filterHS);
				Assert.Equal(2, Rows(s));
				Assert.DoesNotContain("Other", s);
				Assert.Contains("Show All Scores", s);
			}
		}

		[Fact]
		public void NoServerAnsweringSaysUnableToConnect()
		{
			using (var run = Run.ToTitle())
			{
				// With every registered host removed the request gets no answer. The screen
				// reports this and keeps the Classic filter button enabled.
				WWW.ClearHosts();
				run.Host.Load("_Scores");
				var s = run.Do("wait 1");
				Assert.Contains("Unable to connect to the scores server", s);
				Assert.Contains("Button \"Classic\"\n", s);	// the filters can ask again
				run.Do("click MAIN MENU", "wait 1");
				Assert.Equal("_Title", UnityEngine.Engine.SceneName);
			}
		}
	}
}
