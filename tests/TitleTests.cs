/*
 * Exercises the title menu: browsing levels with the arrows and the rebuilt 3D preview, the
 * difficulty boxes, the instruction pages, game options and their persistence into a new host, the
 * tweet settings, choosing a game mode, the buttons that load other scenes, the new-version banner
 * and Quit. Nth finds a control's number on the rendered screen so tests can address controls that
 * share a label. Preview fetches the MenuLogic that builds the preview. Static GameManager fields
 * and PlayerPrefs are read after clicks to see what the menu stored.
 */
using System.Linq;
using Player;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class TitleTests
	{
		/// <summary>The number of the n-th control (from 1) on the screen whose line contains text.</summary>
		static string Nth(string screen, string text, int n = 1)
		{
			// Each screen line starts with the control's number and a space. The n-th line
			// containing text is chosen and its first word prefixed with '#', the form click
			// takes; type and slider take the bare number through Substring(1). ElementAt throws
			// if fewer than n lines match.
			return "#" + screen.Split('\n').Where(l => l.Contains(text)).ElementAt(n - 1).Split(' ')[0];
		}

		/// <summary>
		/// The lookup by object name runs on each access, so it returns the current scene's
		/// MenuLogic.
		/// </summary>
		static MenuLogic Preview { get { return GameObject.Find("MenuLogic").GetComponent<MenuLogic>(); } }

		[Fact]
		public void ArrowsBrowseTheLevelsRebuildThePreviewAndGateLevel2InTheDemo()
		{
			using (var run = Run.ToTitle())
			{
				// The first level's preview has three road pieces and five map elements. Preview
				// copies keep their placement rotation but carry no mapElement component, collider
				// or children.
				var logic = Preview;
				var oldRoad = logic.roadElementParentC;
				Assert.Equal(3, oldRoad.childCount);
				Assert.Equal(5, logic.mapElementParent.childCount);
				var chip = logic.mapElementParent.Find("Chip(Clone)");
				Assert.Null(chip.GetComponent("mapElement"));
				Assert.Null(chip.collider);
				Assert.Equal(0, chip.childCount);
				Assert.Equal(90f, logic.mapElementParent.Find("Capacitor(Clone)").localEulerAngles.y, 3);

				// Moving right destroys the old road parent and builds Zig Zag with four pieces in
				// each road parent and a blue board. The camera is sized to camBounds, and both
				// parents are offset by minus camCenter.
				Assert.Contains("S3: Zig Zag", run.Do("click D_SEL_R", "wait 1"));
				Assert.True(oldRoad == null);
				Assert.Equal(4, logic.roadElementParent.childCount);
				Assert.Equal(4, logic.roadElementParentC.childCount);
				Assert.Equal(3, logic.mapElementParent.childCount);
				Assert.Equal("boardBlue", logic.board.renderer.material.name);
				Assert.True(GameManager.camBounds >= 30);
				Assert.Equal(GameManager.camBounds, logic.myCamera.orthographicSize);
				Assert.Equal(-GameManager.camCenter.x, logic.roadElementParentC.position.x, 3);
				Assert.Equal(-GameManager.camCenter.z, logic.mapElementParent.position.z, 3);

				// The third level is locked in the demo. Its caption shows the notice and the
				// capture image, clicking the circuit opens no mode choice, and moving left
				// returns to level 1.
				var gated = run.Do("click D_SEL_R", "wait 1");
				Assert.Contains("S3: Long Road", gated);
				Assert.Contains("CIRCUIT NOT AVAILABLE IN DEMO", gated);
				Assert.Contains("[D_CAP_R]", gated);
				Assert.DoesNotContain("Choose Game Mode", run.Do("click boxEmpty", "wait 1"));
				Assert.Contains("S3: Zig Zag", run.Do("click D_SEL_L", "wait 1"));
				Assert.Equal(1, GameManager.levelToPlay);
			}
		}

		[Fact]
		public void DifficultyBoxesSetTheDifficultyAndTheDemoMarksHardAndCrazy()
		{
			using (var run = Run.ToTitle())
			{
				// The first matching difficulty box sets difficulty 1 and the second sets 2, and
				// the demo shows Not In Demo for them. The last click returns to difficulty 0 and
				// the notice goes.
				var screen = run.Do("click " + Nth(run.Do("screen"), "D_BOX_DIFF_BUTTON", 1), "wait 1");
				Assert.Equal(1, GameManager.gameDifficulty);
				Assert.Contains("Not In Demo", screen);
				run.Do("click " + Nth(screen, "D_BOX_DIFF_BUTTON", 2), "wait 1");
				Assert.Equal(2, GameManager.gameDifficulty);
				run.Do("click D_BOX_DIFF_BUTTON", "wait 1");
				Assert.Equal(0, GameManager.gameDifficulty);
				Assert.DoesNotContain("Not In Demo", run.Do("screen"));
			}
		}

		[Fact]
		public void InstructionsPageWithNextAndMenuGoesBack()
		{
			using (var run = Run.ToTitle())
			{
				// There are three help pages and NEXT is gone on the last one. MENU returns to the
				// title, so reopening starts again at page 0.
				Assert.Contains("helpPages0", run.Do("click Instructions", "wait 1"));
				Assert.Contains("helpPages1", run.Do("click NEXT", "wait 0.1"));
				var last = run.Do("click NEXT", "wait 0.1");
				Assert.Contains("helpPages2", last);
				Assert.DoesNotContain("NEXT", last);
				var menu = run.Do("click MENU", "wait 1");
				Assert.Contains("Instructions", menu);
				Assert.DoesNotContain("helpPages", menu);
				Assert.Contains("helpPages0", run.Do("click Instructions", "wait 1"));
			}
		}

		[Fact]
		public void GameOptionsSaveAndCloseKeepsThemForTheNextStart()
		{
			using (var run = Run.ToTitle())
			{
				// In the demo the options lack Internet Access. Two right-arrow clicks take the
				// sound setting from Music & SFX to Just SFX, the first slider is set to 0.25, and
				// four toggles are flipped before saving.
				var options = run.Do("click Game Options", "wait 1");
				Assert.Contains("Music & SFX", options);
				Assert.DoesNotContain("Internet Access", options);
				Assert.Contains("Just SFX", run.Do("click D_ARROW_R", "click D_ARROW_R", "slider " + Nth(options, "Slider").Substring(1) + " 0.25",
					"click Play Voice Over", "click Support Old Hardware", "click Show Rank Change", "click Show interface tool tips"));
				Assert.Contains("Quit", run.Do("click Save and Close", "wait 1"));

				// A new Host on the same data folder restarts at _Setup and plays the demo after
				// the six-second splash. The reopened options show every saved choice, and
				// licensing reveals Internet Access, whose toggle is then saved as
				// opt_loaduserlevels 0.
				run.Host = new Host(run.Data);
				run.Host.Load("_Setup");
				run.Do("wait 6", "click Play Demo", "wait 2");
				GameManager.Demo = false;
				options = run.Do("click Game Options", "wait 1");
				Assert.Contains("Just SFX", options);
				Assert.Contains("Slider \"0.25\"", options);
				Assert.Contains("Toggle \"Play Voice Over\" (off)", options);
				Assert.Contains("Toggle \"Support Old Hardware (eMac/P4)\" (on)", options);
				Assert.Contains("Toggle \"Show Rank Change Screen [will pause game]\" (on)", options);
				Assert.Contains("Toggle \"Show interface tool tips\" (off)", options);
				Assert.Contains("Internet Access", options);
				run.Do("click Load levels I created", "click Save and Close", "wait 1");
				Assert.Equal(0, PlayerPrefs.GetInt("opt_loaduserlevels", 1));
			}
		}

		[Fact]
		public void TwitterSetupKeepsItsSettings()
		{
			using (var run = Run.ToTitle())
			{
				// The stored results show all three flags started on. Game start and enabled were
				// flipped once to 0, and high score was flipped twice back to 1. With tweeting
				// off, the username field is disabled.
				var twitter = run.Do("click Game Options", "wait 1", "click Twitter Setup", "wait 1");
				Assert.Contains("Game Options - Twitter Setup", twitter);
				run.Do("type " + Nth(twitter, "TextField").Substring(1) + " tester", "type " + Nth(twitter, "PasswordField").Substring(1) + " pw123",
					"click Tweet Game Start", "click Tweet High Score", "click Tweet High Score", "click Twitter Enabled");
				Assert.Contains("Username\" (disabled)", run.Do("screen"));
				Assert.Contains("Box \"Game Options\"", run.Do("click Save and close", "wait 1"));
				Assert.Equal("tester", PlayerPrefs.GetString("t_Name"));
				Assert.Equal("pw123", PlayerPrefs.GetString("t_Password"));
				Assert.Equal(new[] { 0, 0, 1 }, new[] { PlayerPrefs.GetInt("t_Enabled"), PlayerPrefs.GetInt("t_Gamestart"), PlayerPrefs.GetInt("t_Highscore") });
			}
		}

		[Fact]
		public void TheCircuitOpensTheGameModesAndAModeLoadsTheSandbox()
		{
			using (var run = Run.ToTitle())
			{
				// In the demo only Classic is enabled. Back, one step right and Classic load
				// _Sandbox with gameType 0, and levelToPlay and gameDifficulty are saved to
				// PlayerPrefs.
				var modes = run.Do("click boxEmpty", "wait 1");
				Assert.Contains("Choose Game Mode", modes);
				Assert.Contains("Button \"CLASSIC\\n(ENDLESS)\"\n", modes);
				Assert.Contains("Button \"LIMITED\\nMONEY\" (disabled)", modes);
				Assert.Contains("Button \"Unlimited\\nMoney\" (disabled)", modes);
				Assert.Contains("CLICK CIRCUIT TO PLAY", run.Do("click BACK TO MENU", "wait 1"));
				run.Do("click D_SEL_R", "click boxEmpty", "wait 1", "click CLASSIC", "wait 1");
				Assert.Equal("_Sandbox", UnityEngine.Engine.SceneName);
				Assert.Equal(0, GameManager.gameType);
				Assert.Equal(new[] { 1, 0 }, new[] { PlayerPrefs.GetInt("levelToPlay"), PlayerPrefs.GetInt("gameDifficulty") });
			}
			using (var run = Run.ToTitle())
			{
				// Licensed, the second difficulty box sets difficulty 2, and the Just mode starts
				// game type 4.
				GameManager.Demo = false;
				var screen = run.Do("screen");
				run.Do("click " + Nth(screen, "D_BOX_DIFF_BUTTON", 2), "wait 1", "click boxEmpty", "wait 1", "click Just", "wait 1");
				Assert.Equal("_Sandbox", UnityEngine.Engine.SceneName);
				Assert.Equal(4, GameManager.gameType);
				Assert.Equal(2, PlayerPrefs.GetInt("gameDifficulty"));
			}
		}

		[Theory]
		[InlineData("High Scores", "_Scores")]
		[InlineData("User Level Gallery", "_LevelGallery")]
		public void MenuButtonsLoadTheirScenes(string button, string scene)
		{
			using (var run = Run.ToTitle())
			{
				run.Do("click " + button, "wait 1");
				Assert.Equal(scene, UnityEngine.Engine.SceneName);
			}
		}

		[Fact]
		public void ANewerVersionKeptByTheServerShowsTheBannerAndItsButtonOpensTheStorePage()
		{
			using (var run = Run.ToTitle())
			{
				Assert.DoesNotContain("New version", run.Do("screen"));
				// The version file is written into the server folder before _Title reloads. With
				// 2.3.0 in it, the banner appears and its button logs an open of the demo page.
				System.IO.File.WriteAllText(System.IO.Path.Combine(run.Data, "server", "version_5.txt"), "2.3.0\n");
				run.Host.Load("_Title");
				var screen = run.Do("wait 1");
				Assert.Contains("\"New version\"", screen);
				Assert.Contains("\"demo 2.3.0\"", screen);
				run.Do("click Click to get");
				Assert.Matches(@"open: http://games\.studio\.example/\w+_demo\.aspx", run.Log);
			}
		}

		[Fact]
		public void QuitEndsThePlayer()
		{
			using (var run = Run.ToTitle())
			{
				// Command answers false once Quit is clicked, and the host reports itself ended.
				Assert.False(run.Host.Command("click Quit"));
				Assert.True(run.Host.Ended);
			}
		}
	}
}
