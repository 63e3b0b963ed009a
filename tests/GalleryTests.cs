/*
 * Checks the level gallery scene and the title's level actions against the level server the game
 * reaches through WWW: paging, sorting, tolerance of bad replies, favourites, rating and sharing.
 * Level uploads a level through ScoresTests.Post and shares it when asked, and Items counts
 * gallery entries in a screen dump by their "By: " label. Licensed tests turn the demo off and set
 * the userid in PlayerPrefs before the gallery or title reads them. s3Levels holds three entries
 * before anything is added, so an added favourite is at index 3.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class GalleryTests
	{
		/// <summary>Uploads a level as owner and shares it; answers its id.</summary>
		internal static string Level(Run run, string owner, string name, bool share = true, int downloads = 0)
		{
			// The level id sent is 0, and the id the server answers is the one returned and used
			// to share.
			string id = ScoresTests.Post(run, "/uploadlevel_15.asp", "levelid", 0, "userid", owner, "username", "By" + owner,
				"levelname", name, "levelshow", 0, "levelcolour", 0, "levelversion", 1, "levelzoom", 0, "downloads", downloads,
				"ldata", "-30@-20\n30@-20\n30@20\nENDWP", "mdata", "0@0@0@Chip\nENDMAP");
			if (share) ScoresTests.Post(run, "/setshare_15.asp", "levelid", id, "action", "plus", "userid", owner);
			return id;
		}

		/// <summary>
		/// One line per shown entry carries its owner label, so this counts the entries on the
		/// page.
		/// </summary>
		static int Items(string screen) { return screen.Split('\n').Count(l => l.Contains("\"By: ")); }

		[Fact]
		public void DemoPagesOfEightWithThumbnailsSortAndRefreshButNoFavourites()
		{
			using (var run = Run.ToTitle())
			{
				run.Host.Load("_LevelGallery");
				var s = run.Do("wait 2");
				Assert.Contains("NO NEW USER LEVELS FOUND", s);
				// Ten shared levels, with downloads running from 9 for Level 1 down to 0 for Level
				// 10.
				for (int i = 1; i <= 10; i++) Level(run, "o" + i, "Level " + i, true, 10 - i);
				// An unshared level must not show up in the gallery.
				Level(run, "o0", "Hidden", false);
				// Uploads a thumbnail image straight to the server, outside the gallery.
				var f = new WWWForm();
				f.AddBinaryData("fileUpload", new byte[] { 0xFF, 0xD8, 0xFF, 0xD9 }, "level_109.jpg", "image/jpeg");
				new WWW("http://games.example/uploadlevelimage_22.php", f);
				s = run.Do("click Refresh", "wait 1");
				// Ten shared levels make a page of eight and a page of two, and the unshared one
				// is not counted.
				Assert.Contains("(1 - 8) of 10 Levels", s);
				Assert.Equal(8, Items(s));
				// By default the newest upload comes first, with its name shown in upper case.
				Assert.Contains("4 Label \"[]\"\n5 Label \"LEVEL 10\"\n6 Label \"By: BYO10\"\n7 Label \"Downloaded: 0x\"\n8 Label \"[rating0]\"", s);
				// An entry with no uploaded image shows the imageNA placeholder.
				Assert.Contains("10 Label \"[imageNA]\"\n11 Label \"LEVEL 9\"", s);
				Assert.Contains("Button \"All Levels\" (disabled)", s);
				s = run.Do("click Next", "wait 1");
				Assert.Contains("(9 - 10) of 10 Levels", s);
				Assert.Equal(2, Items(s));
				Assert.DoesNotContain("HIDDEN", s);
				Assert.Contains("(1 - 8)", run.Do("click Previous", "wait 1"));
				// After the sort button is clicked, Level 1 comes first, being the most downloaded
				// at 9.
				Assert.Contains("5 Label \"LEVEL 1\"\n6 Label \"By: BYO1\"\n7 Label \"Downloaded: 9x\"", run.Do("click Latest Added", "wait 1"));
				s = run.Do("click Purchase", "wait 1", "mouse 280 560");
				Assert.Contains("Most Downloaded", s);
				Assert.Contains("Label \"Purchase Full Version to play User Levels\"", s);
				Assert.DoesNotContain("Remove From Favourites", s);
				// In the demo no favourite is added, so only the three built-in entries remain.
				Assert.Equal(3, GameManager.s3Levels.Count);
				run.Do("click MAIN MENU", "wait 1");
				Assert.Equal("_Title", UnityEngine.Engine.SceneName);
			}
		}

		[Fact]
		public void AnErrorPageForTheCountOrABadRowLeavesTheGalleryUsable()
		{
			using (var run = Run.ToTitle())
			{
				string count = "<html>Server Error</html>";
				// The handler reads count each time it is called, so changing count below changes
				// the next reply. Of the four rows, the row with no fields and the one with a
				// non-numeric download count are left out, and two entries remain.
				WWW.RegisterHost("games.example", (method, url, fields, files) => System.Text.Encoding.UTF8.GetBytes(
					url.AbsolutePath.EndsWith("getlevelcount_20.asp") ? count : url.AbsolutePath.EndsWith("getgallery_20.asp")
					? "1|Good|o1|0|0|0|o1\nbroken row\n2|Bad|o2|many|0|0|o2\n3|Also Good|o3|2|1.0|0|o3\n" : "not found"));
				run.Host.Load("_LevelGallery");
				var s = run.Do("wait 2");
				// With an HTML error page as the count, the gallery falls back to its empty state.
				Assert.Contains("NO NEW USER LEVELS FOUND", s);
				count = "4";
				s = run.Do("click Refresh", "wait 1");
				Assert.Equal(2, Items(s));
				Assert.Contains("ALSO GOOD", s);
				// The sort button shows without the disabled mark, so it stays usable.
				Assert.Contains("Button \"Latest Added\"\n", s);
			}
		}

		[Fact]
		public void LicensedClickAddsAFavouriteToTheLevelsAndClickingItAgainRemovesIt()
		{
			using (var run = Run.ToTitle())
			{
				GameManager.Demo = false;
				PlayerPrefs.SetString("userid", "tester");
				Level(run, "tester", "Mine");
				// An unshared level by another owner is not offered, so only Mine and Theirs
				// appear.
				Level(run, "other", "Unshared", false);
				string id = Level(run, "other", "Theirs");
				run.Host.Load("_LevelGallery");
				var s = run.Do("wait 2");
				// The player's own level shows with the green style.
				Assert.Contains("Label \"\" [galleryItemGreen]\n10 Label \"[imageNA]\"\n11 Label \"MINE\"", s);
				// Adding a favourite appends it to s3Levels after the three built-in entries and
				// raises its download count to 1.
				s = run.Do("click Add To Favourites", "wait 1");
				Assert.Equal(4, GameManager.s3Levels.Count);
				var added = (LevelDetails)GameManager.s3Levels[3];
				// The favourite keeps the server's id and name, the owner as lSerial, and lFav set
				// to 1.
				Assert.Equal(id + " Theirs other 1", added.lID + " " + added.lName + " " + added.lSerial + " " + added.lFav);
				Assert.Contains("[galleryItemBlue] tip \"click to unload level and Remove From Favourites\"", s);
				Assert.Contains("Downloaded: 1x", s);
				// The All Levels view leaves out favourites already taken, while My Levels lists
				// them.
				s = run.Do("click All Levels", "wait 1");
				Assert.Contains("MINE", s);
				Assert.DoesNotContain("THEIRS", s);
				s = run.Do("click My Levels", "wait 1");
				Assert.Contains("(1 - 1) of 1 Levels", s);
				Assert.Contains("THEIRS", s);
				// Removing the only favourite takes it out of s3Levels and leaves no levels
				// listed.
				s = run.Do("click Remove From Favourites", "wait 1");
				Assert.Equal(3, GameManager.s3Levels.Count);
				Assert.Contains("NO NEW USER LEVELS FOUND", s);
				Assert.Contains("Button \"Refresh\"", s);
			}
		}

		[Fact]
		public void LicensedRateThisLevelOnAFavouriteFromTheTitle()
		{
			using (var run = Run.ToTitle())
			{
				GameManager.Demo = false;
				PlayerPrefs.SetString("userid", "tester");
				string id = Level(run, "other", "Theirs");
				// Before any favourite exists, the title shows the rating button as disabled.
				Assert.Contains("Button \"RATE THIS LEVEL\" (disabled)", run.Do("screen"));
				run.Host.Load("_LevelGallery");
				run.Do("wait 2", "click Add To Favourites", "wait 1", "click MAIN MENU", "wait 1");
				// Three right arrows step the title's selector past the three built-in levels to
				// the favourite.
				var s = run.Do("click D_SEL_R", "click D_SEL_R", "click D_SEL_R", "wait 1");
				Assert.Contains("Byother: Theirs", s);
				s = run.Do("click RATE THIS LEVEL", "wait 1", "mouse 538 360", "wait 0.02");
				Assert.Contains("Please click on a star below to rate this user level", s);
				Assert.Contains("Button \"[rating4]\"", s);
				s = run.Do("click rating4", "wait 1");
				Assert.Contains("Button \"YOU RATED AS 4\"", s);
				Assert.Equal(4, ((LevelDetails)GameManager.s3Levels[3]).luserRating);
				// The server's record up to the start of the waypoints has to end with the rating
				// of 4 the player gave.
				Assert.Equal(id + "\n1\n1\nByother\nother\nTheirs\nfalse\n0\n0\n4\n4\n", ScoresTests.Post(run,
					"/getuserlevel_22.asp", "userid", "tester", "levelid", id).Split("-30@")[0]);
			}
		}

		[Fact]
		public void LicensedShareAndUnShareAnOwnLevelFromTheTitle()
		{
			using (var run = Run.ToTitle())
			{
				GameManager.Demo = false;
				PlayerPrefs.SetString("userid", "tester");
				Level(run, "tester", "Mine", false);
				var gm = GameManager.instance;
				// Starts the user-level load directly so the level uploaded above appears on the
				// title.
				gm.StartCoroutine(gm.loadUserLevels("yes"));	// the licensed boot's step
				var s = run.Do("wait 3", "click D_SEL_R", "click D_SEL_R", "click D_SEL_R", "wait 1");
				Assert.Contains("Bytester: Mine", s);
				s = run.Do("click Share This Level", "wait 1");
				Assert.Contains("Button \"UnShare This Level\"", s);
				// The count of the owner's shared levels goes from 1 after sharing to 0 after
				// unsharing.
				Assert.Equal("1", ScoresTests.Post(run, "/getlevelcount_20.asp", "mine", "all"));
				run.Do("click UnShare This Level", "wait 1");
				Assert.Contains("Button \"Share This Level\"", run.Do("screen"));
				Assert.Equal(0, ((LevelDetails)GameManager.s3Levels[3]).lUploaded);
				Assert.Equal("0", ScoresTests.Post(run, "/getlevelcount_20.asp", "mine", "all"));
			}
		}
	}
}
