/*
 * Drives the level builder through pointer and key commands: placing, inserting, dragging and
 * deleting waypoints, adding and editing map items, naming and saving. It then reads the saved
 * level back from the game server, from the title and from a played game. Builder turns the demo
 * off and sets the userid in both PlayerPrefs and GameManager before opening the builder from the
 * title. Ask builds a GameServer on the run's server folder for each call, so its answers come
 * from what is stored in that folder.
 */
using System.IO;
using System.Text;
using Servers;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class LevelBuilderTests
	{
		/// <summary>Boots the demo, then, from behind the licence, opens the builder with the title's Create New Level.</summary>
		static Run Builder()
		{
			var run = Run.ToTitle();
			GameManager.Demo = false;
			PlayerPrefs.SetString("userid", "builder-test");
			GameManager.userid = "builder-test";
			run.Do("click Create New Level", "wait 1");
			Assert.Equal("_LevelBuilder", UnityEngine.Engine.SceneName);
			return run;
		}

		static LevelBuilderLogic Logic { get { return (LevelBuilderLogic)GameObject.Find("_LevelBuilderLogic").GetComponent("LevelBuilderLogic"); } }

		static string Ask(Run run, string path, params string[] fields)
		{
			var r = new Request { Method = "POST", Host = "levels.example", Path = path };
			// Fields come as name and value pairs, so their count must be even.
			for (int i = 0; i < fields.Length; i += 2) r.Fields[fields[i]] = fields[i + 1];
			// A new server is built on the run's data folder for each request, and its log output
			// is thrown away.
			return Encoding.UTF8.GetString(new GameServer(Path.Combine(run.Data, "server"), s => { }).Handle(r));
		}

		[Fact]
		public void ALevelBuiltAndSavedIsReadBackFromTheGameServer()
		{
			using (var run = Builder())
			{
				// Waypoints are placed only while space is held. The fourth point, at -15,-15,
				// lies too close to the start at -20,-20 for the level to be saved.
				run.Do("hold space");
				foreach (var p in new[] { "-20 -20", "25 -20", "25 20", "-15 -15" }) run.Do("point " + p, "press", "lift");
				var screen = run.Do("release space");
				Assert.Contains("Error: Start and End points of the circuit are too close together.", screen);
				Assert.Contains("Button \"Save\" (disabled)", screen);
				// Dragging the last waypoint to -20,20 moves it far enough from the start.
				run.Do("point -15 -15", "press", "point -20 20", "lift");
				run.Do("click Chip", "point 0 0", "press", "lift", "click Resistor", "point 10 -5", "press", "lift", "click Select");
				// The chip is dragged to -10,5 and turned once with r, which is saved as a
				// rotation of 45.
				run.Do("point 0 0", "press", "point -10 5", "key r", "lift");
				// Deleting the resistor leaves the chip as the only map element.
				run.Do("point 10 -5", "press", "key delete", "lift");
				// Typing into field 3 sets the name, and Blue is stored as lColor 1.
				screen = run.Do("type 3 My Level", "click Blue", "point 0 -10");
				Assert.DoesNotContain("Error", screen);
				Assert.Contains("Saving Level", run.Do("click Save", "wait 0.02"));
				Assert.DoesNotContain("Saving", run.Do("wait 1"));

				var level = (LevelDetails)GameManager.s3Levels[GameManager.levelToEdit];
				Assert.Equal("My Level", level.lName);
				Assert.Equal("1", Ask(run, "/getlevelcount_20.asp", "userid", "builder-test", "mine", "yes"));
				string data = Ask(run, "/getlevels_22.asp", "userid", "builder-test", "mine", "yes", "level_num", "1");
				int count = GameManager.s3Levels.Count;
				// wwwload appends the parsed level to s3Levels, so it is read back at the count
				// taken just before.
				fileIO.wwwload(data, "yes");
				var back = (LevelDetails)GameManager.s3Levels[count];
				Assert.Equal(level.lID, back.lID);
				Assert.Equal("My Level", back.lName);
				Assert.Equal("builder-test", back.lSerial);
				Assert.Equal(1, back.lColor);
				// The saved waypoints show the dragged position of the last point, not where it
				// was first placed.
				Assert.Equal("-20,-20|25,-20|25,20|-20,20|", back.lWaypoints);
				Assert.Equal("-10,5,45,Chip", back.lMapElements);
				var files = Directory.GetFiles(Path.Combine(run.Data, "server", "thumbnails"), "level_" + back.lID + "*.jpg");
				// Saving wrote two thumbnail files for the level's id, each starting with the byte
				// 0xFF.
				Assert.Equal(2, files.Length);
				foreach (var f in files) Assert.Equal(0xFF, File.ReadAllBytes(f)[0]);

				screen = run.Do("type 3 Big Fart", "click Save", "wait 1");	// a refused name is neither saved nor uploaded
				Assert.Contains("\"You need to change your Level Name.\"", screen);
				Assert.Contains("Button \"OK\"", screen);
				Assert.Equal("My Level", level.lName);
				// The server still holds the earlier name after the refused save.
				Assert.Contains("\nMy Level\n", Ask(run, "/getlevels_22.asp", "userid", "builder-test", "mine", "yes", "level_num", "1"));
				run.Do("click OK");

				run.Do("click Back to Menu", "wait 0.1");
				Assert.Equal("_Title", UnityEngine.Engine.SceneName);
				// Three right arrows step the title's selector to the saved level.
				run.Do("click D_SEL_R", "wait 1", "click D_SEL_R", "wait 1");
				screen = run.Do("click D_SEL_R", "wait 1");
				Assert.Contains(": My Level", screen);
				Assert.Contains("TextField \"My Level\"", run.Do("click Edit This Level", "wait 1"));
				Assert.Equal(4, Logic.wayPoints.Count);
				Assert.Equal(45, ((mapItem)Logic.mapElements[0]).mRotation);

				run.Do("click Back to Menu", "wait 0.1", "click Share This Level", "wait 1");
				Assert.Contains("MY LEVEL", run.Do("click User Level Gallery", "wait 2"));
				// After sharing, the level appears in the gallery and is then played in classic
				// mode with its four waypoints.
				run.Do("click MAIN MENU", "wait 1", "click boxEmpty", "wait 1", "click CLASSIC", "wait 1");
				Assert.Equal("_Sandbox", UnityEngine.Engine.SceneName);
				Assert.Equal("My Level", ((LevelDetails)GameManager.s3Levels[GameManager.levelToPlay]).lName);
				Assert.Equal(4, GameLogic.instance.wayPoints.Count);
			}
		}

		[Fact]
		public void WaypointsLandUnderThePointerAndAreInsertedDraggedAndDeletedToTheLast()
		{
			using (var run = Builder())
			{
				// Two waypoints are placed while space is held, and each lands at height 1 under
				// the pointer.
				run.Do("hold space", "point -20 -20", "press", "lift", "point -20 20", "press", "lift", "release space");
				Assert.Equal(new Vector3(-20, 1, -20), (Vector3)Logic.wayPoints[0]);
				// With space released, a click on the segment between the two points inserts a
				// third waypoint there.
				run.Do("point -20 0", "press", "lift");
				Assert.Equal(3, Logic.wayPoints.Count);
				// Pressing at -20,2, near the inserted point, picks it up, and it is dragged to
				// -10,0.
				run.Do("point -20 2", "press", "point -10 0", "lift");
				Assert.Equal(new Vector3(-10, 1, 0), (Vector3)Logic.wayPoints[1]);
				// Deleting the three points one by one must empty the list and remove every
				// waypoint object without raising an exception.
				foreach (var p in new[] { "-10 0", "-20 20", "-20 -20" }) run.Do("point " + p, "press", "key delete", "lift");
				Assert.Empty(Logic.wayPoints);
				Assert.Empty(GameObject.FindGameObjectsWithTag("waypoint"));
				Assert.DoesNotContain("exception", run.Log);
			}
		}
	}
}
