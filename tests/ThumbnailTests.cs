/*
 * Checks that the all-levels gallery writes one PNG thumbnail per stored level and skips levels
 * whose file already exists. Run calls Seed with the data folder before the scene loads, and Seed
 * stores two levels through the game server's upload handler. The two expected files are deleted
 * before and after the test, so files from other runs cannot satisfy the checks.
 */
using System;
using System.IO;
using Player.Scenes;
using Servers;
using Xunit;

namespace Tests
{
	public class ThumbnailTests
	{
		// Two levels stored through the game server's upload request, with the level builder's fields.
		static void Seed(string data)
		{
			// The server keeps its files under the run's data folder, and its log callback
			// discards everything. The first upload gets id 100 and the second 101, matching the
			// PNG names checked below.
			var server = new GameServer(Path.Combine(data, "server"), _ => { });
			Upload(server, "Loop", "-30@-20\n30@-20\n30@20\n-30@20\nENDWP", "0@0@0@Chip\n-10@10@90@Capacitor\nENDMAP");
			Upload(server, "Line", "-15@0\n55@0\nENDWP", "ENDMAP");	// off the centre
		}

		static void Upload(GameServer server, string name, string ldata, string mdata)
		{
			var r = new Request { Method = "POST", Path = "/uploadlevel_15.asp" };
			r.Fields["levelid"] = "0"; r.Fields["userid"] = ""; r.Fields["username"] = "Maker"; r.Fields["levelname"] = name;
			r.Fields["levelshow"] = "1"; r.Fields["levelcolour"] = "1"; r.Fields["levelversion"] = "1"; r.Fields["levelzoom"] = "0";
			r.Fields["ldata"] = ldata; r.Fields["mdata"] = mdata;
			server.Handle(r);
		}

		[Fact]
		public void EachStoredLevelGetsAPngAndASecondRunSkipsIt()
		{
			string[] pngs = { GalleryAll.Folder + "level_100.png", GalleryAll.Folder + "level_101.png" };
			Action clear = () => { foreach (var f in pngs) if (File.Exists(f)) File.Delete(f); };
			clear();
			try
			{
				using (var run = new Run("_LevelGalleryAll", Seed))
				{
					run.Do("wait 1");
					Assert.Contains("log: Level Count: 2", run.Log);
					foreach (var f in pngs)
					{
						var png = File.ReadAllBytes(f);
						// Checks the start of the PNG signature. Bytes 16 to 23 are the width and
						// height from the IHDR header, each a big-endian 32-bit integer.
						Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png[0..4]);
						Assert.Equal(new byte[] { 0, 0, 4, 0, 0, 0, 3, 0 }, png[16..24]);	// 1024 x 768, the screen
					}
					var maker = (ImageMaker)UnityEngine.Object.FindObjectOfType(typeof(ImageMaker));
					// The scene is left holding the Line level, whose waypoints span 70 units from
					// -15 to 55 and which gets a camera size of 35.
					Assert.Equal(1, maker.roadElementParentC.childCount);	// the last level rebuilt: one straight,
					Assert.Equal(2, maker.mapElementParent.childCount);	// its cpu and bluetooth
					Assert.Equal(35f, maker.myCamera.orthographicSize);
					Assert.Equal(0f, maker.myCamera.transform.position.x);	// over the level, now centred on the origin
				}
				// Seeding again gives ids 100 and 101, whose files are already on disk, so nothing
				// is queued for rendering and the first file's write time stays the same.
				var written = File.GetLastWriteTimeUtc(pngs[0]);
				using (var run = new Run("_LevelGalleryAll", Seed))
				{
					run.Do("wait 1");
					Assert.Contains("log: Thumbnail already exists for id: 100", run.Log);
					Assert.Contains("log: Thumbnail already exists for id: 101", run.Log);
					Assert.Contains("log: Level Count: 0", run.Log);
					Assert.Equal(written, File.GetLastWriteTimeUtc(pngs[0]));
				}
			}
			finally { clear(); }
		}
	}
}
