// Stands in for the game's server (version check, user levels and their thumbnails, favourites,
// shares, ratings, high scores) and for the tweet relay. It keeps what it is sent in its own
// folder (levels.json, scores.json, thumbnails/level_ID.jpg), so a later run sees it; the newest
// version of a game is what a person or a test puts in its version_GAME.txt there.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace Servers {
	public class GameServer : IServer {
		public class Level {
			public int Id, Show, Zoom, Colour, Downloads;
			public string Version, Owner, User, Name, Ldata, Mdata;
			public bool Ban;
			public Dictionary<string,int> Ratings = new();	// userid -> 1-5
			public List<string> Favs = new();	// userids
		}

		static readonly JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true };
		static readonly CultureInfo inv = CultureInfo.InvariantCulture;
		static readonly string[] gameTypes = {"Classic", "LTD MONEY", "LTD TOWER", "LTD TIME", "SHOOTERS", "UNLTD MONEY"};
		static readonly string[] diffs = {"Easy", "Hard", "Crazy"};

		readonly string folder;
		readonly Action<string> log;
		readonly LicenceServer licence = new LicenceServer();
		List<Level> levels;
		List<Dictionary<string,string>> scores;

		public GameServer(string folder, Action<string> log = null) {
			this.folder = folder;
			this.log = log ?? Console.WriteLine;
			Directory.CreateDirectory(Path.Combine(folder, "thumbnails"));
			levels = Load<List<Level>>("levels.json");
			scores = Load<List<Dictionary<string,string>>>("scores.json");
		}

		T Load<T>(string name) where T : new() {
			string f = Path.Combine(folder, name);
			return File.Exists(f) ? JsonSerializer.Deserialize<T>(File.ReadAllText(f), json) : new T();
		}

		void Save() {
			File.WriteAllText(Path.Combine(folder, "levels.json"), JsonSerializer.Serialize(levels, json));
			File.WriteAllText(Path.Combine(folder, "scores.json"), JsonSerializer.Serialize(scores, json));
		}

		static int Int(string s) { int n; return int.TryParse(s, NumberStyles.Integer, inv, out n) ? n : 0; }
		static double Avg(Level l) { return l.Ratings.Count == 0 ? 0 : l.Ratings.Values.Average(); }
		Level Find(string id) { int n = Int(id); return levels.FirstOrDefault(l => l.Id == n); }

		// Each page is answered by its file name, the last part of the request's path, without regard to case.
		public byte[] Handle(Request request) {
			string path = (request.Path ?? "").ToLowerInvariant(), page = path.Substring(path.LastIndexOf('/') + 1);
			if (path.EndsWith("/thumbnails/jpg/" + page) && page.StartsWith("level_") && page.EndsWith(".jpg")) {
				string f = Path.Combine(folder, "thumbnails", "level_" + Int(page.Substring(6, page.Length - 10)));
				if (File.Exists(f + ".jpg")) return File.ReadAllBytes(f + ".jpg");
				if (File.Exists(f + "_high.jpg")) return File.ReadAllBytes(f + "_high.jpg");
				return Encoding.UTF8.GetBytes("<html><body>level image not found</body></html>");
			}
			return Encoding.UTF8.GetBytes(Answer(page, request));
		}

		string Answer(string page, Request r) {
			Func<string,string> F = k => r.Fields.TryGetValue(k, out string v) ? v ?? "" : "";
			Level l;
			switch (page) {
				case "checkversion.asp": {	// the newest version of the game, as kept in version_GAME.txt
					string f = Path.Combine(folder, "version_" + Int(QueryOf(r.Query).GetValueOrDefault("game")) + ".txt");
					return File.Exists(f) ? File.ReadAllText(f).Trim() : "N/A";
				}
				case "checkcustomerok.asp": return Encoding.UTF8.GetString(licence.Handle(r));
				case "getlevelcount_20.asp": return Mine(F("userid"), F("mine"), F("selectionfilter")).Count().ToString(inv);
				case "getlevels_22.asp":
					l = Mine(F("userid"), F("mine"), "0").ElementAtOrDefault(Int(F("level_num")) - 1);
					return l == null ? "" : WwwLoad(l, F("userid"), true);
				case "getgallery_20.asp": {
					string uid = F("userid");
					IEnumerable<Level> ls = Mine(uid, "all", F("selectionfilter")).OrderByDescending(x => x.Id);
					switch (Int(F("sortfilter"))) {
						case 1: ls = ls.OrderByDescending(x => x.Downloads); break;
						case 2: ls = ls.OrderBy(x => x.Name, StringComparer.OrdinalIgnoreCase); break;
						case 3: ls = ls.OrderBy(x => x.Owner, StringComparer.OrdinalIgnoreCase); break;
						case 4: ls = ls.OrderByDescending(Avg); break;
					}
					int from = Int(F("level_num"));
					return string.Concat(ls.Skip(from).Take(Int(F("level_count")) - from).Select(x => x.Id + "|" + x.Name + "|" + x.Owner + "|" + x.Downloads
						+ "|" + Avg(x).ToString("0.##", inv) + "|" + (x.Favs.Contains(uid) ? 1 : 0) + "|" + x.User + "\n"));
				}
				case "getuserlevel_22.asp":
					if ((l = Find(F("levelid"))) == null) return "";
					l.Downloads++;
					if (F("userid").Length > 0 && !l.Favs.Contains(F("userid"))) l.Favs.Add(F("userid"));
					Save();
					return WwwLoad(l, F("userid"), true);
				case "setfav_20.asp":
					if ((l = Find(F("levelid"))) == null) return "not found";
					l.Favs.Remove(F("userid"));
					if (F("action") == "plus") l.Favs.Add(F("userid"));
					Save();
					return "ok";
				case "setshare_15.asp":
					if ((l = Find(F("levelid"))) == null) return "not found";
					l.Show = F("action") == "plus" ? 1 : 0;
					Save();
					return "ok";
				case "update_level_rate.asp":
					if ((l = Find(F("levelid"))) == null) return "not found";
					l.Ratings[F("userid")] = Math.Clamp(Int(F("rate")), 1, 5);
					Save();
					return "ok";
				case "uploadlevel_15.asp":
					if ((l = Find(F("levelid"))) == null) {
						l = new Level { Id = levels.Count == 0 ? 100 : levels.Max(x => x.Id) + 1 };
						levels.Add(l);
					}
					l.User = F("userid"); l.Owner = F("username"); l.Name = F("levelname"); l.Show = Int(F("levelshow"));
					l.Colour = Int(F("levelcolour")); l.Version = F("levelversion"); l.Zoom = Int(F("levelzoom"));
					if (F("downloads").Length > 0) l.Downloads = Int(F("downloads"));
					l.Ldata = F("ldata"); l.Mdata = F("mdata");
					Save();
					return l.Id.ToString(inv);
				case "uploadlevelimage_22.php":
					if (!r.Files.TryGetValue("fileUpload", out var file) || file.Data == null) return "no file";
					string name = Path.GetFileNameWithoutExtension(Path.GetFileName(file.FileName ?? ""));
					if (!name.StartsWith("level_") || Int(name.Substring(6)) <= 0) return "bad file name";
					File.WriteAllBytes(Path.Combine(folder, "thumbnails", "level_" + Int(name.Substring(6)) + (F("size") == "high" ? "_high.jpg" : ".jpg")), file.Data);
					return "ok";
				case "postscore_22.asp":
					scores.Add(new Dictionary<string,string>(r.Fields));
					Save();
					return "ok";
				case "get_score_22.asp": return Scores(r.Query);
				case "getlevelcount_15_all.asp": return levels.Count.ToString(inv);
				case "getgallery_15_all.asp": return string.Concat(levels.Select(x => x.Id + "\n"));
				case "getuserlevel_15_all.asp":
					l = Find(F("levelid"));
					return l == null ? "" : WwwLoad(l, "", false);
				case "twitter.asp":
					log("tweet by " + F("tu") + " (" + F("game") + "): " + F("ts"));
					return "ok";
			}
			return "not found";
		}

		// mine: "yes" levels owned by userid, "no" its favourites, "all" shared levels under the
		// gallery selection (0 all, 1 mine, 2 my favourites)
		IEnumerable<Level> Mine(string uid, string mine, string selection) {
			if (mine == "yes") return levels.Where(x => x.User == uid);
			if (mine == "no") return levels.Where(x => x.Favs.Contains(uid));
			int s = Int(selection);
			return levels.Where(x => x.Show != 0 && (s != 1 || x.User == uid) && (s != 2 || x.Favs.Contains(uid)));
		}

		// fileIO.wwwload's lines; ImageMaker's reader has no rating lines
		static string WwwLoad(Level l, string uid, bool rating) {
			string s = l.Id + "\n" + l.Show + "\n" + l.Version + "\n" + l.Owner + "\n" + l.User + "\n" + l.Name + "\n"
				+ (l.Ban ? "true" : "false") + "\n" + l.Zoom + "\n" + l.Colour + "\n";
			if (rating) s += (int)Math.Round(Avg(l)) + "\n" + (l.Ratings.TryGetValue(uid, out int mine) ? mine : 0) + "\n";
			string wp = l.Ldata ?? "", map = l.Mdata ?? "";
			if (wp.IndexOf("ENDWP") == -1) wp += (wp.Length == 0 || wp.EndsWith("\n") ? "" : "\n") + "ENDWP";
			if (map.IndexOf("ENDMAP") == -1) map += (map.Length == 0 || map.EndsWith("\n") ? "" : "\n") + "ENDMAP";
			return s + wp + "\n" + map;
		}

		static Dictionary<string,string> QueryOf(string query) {
			var q = new Dictionary<string,string>(StringComparer.OrdinalIgnoreCase);
			foreach (string p in (query ?? "").Split('&', StringSplitOptions.RemoveEmptyEntries)) {
				int e = p.IndexOf('=');
				q[Uri.UnescapeDataString((e < 0 ? p : p.Substring(0, e)).Replace('+', ' '))] = e < 0 ? "" : Uri.UnescapeDataString(p.Substring(e + 1).Replace('+', ' '));
			}
			return q;
		}

		// "rows@cur@recs", URL-escaped; rows laid out under GameScoreManager's column heading
		string Scores(string query) {
			var q = QueryOf(query);
			Func<string,string> Q = k => q.TryGetValue(k, out string v) ? v : null;
			string me = Q("userid") ?? Q("filterid") ?? "";
			bool allDiffs = Q("diff") == null;
			var rows = scores.Where(s => (Q("userid") == null || s.GetValueOrDefault("userid") == me)
					&& (allDiffs || Int(s.GetValueOrDefault("diff")) == Int(Q("diff")))
					&& Int(s.GetValueOrDefault("gametype")) == Int(Q("gameType")))
				.OrderByDescending(s => Int(s.GetValueOrDefault("score"))).ToList();
			int num = Math.Max(0, Int(Q("num")));
			Func<string,int,string> C = (v, w) => { v = (v ?? "").Replace("@", " ").Replace("\n", " "); return (v.Length >= w ? v.Substring(0, w - 1) : v).PadRight(w); };
			var page = rows.Skip(num).Take(26).Select((s, i) => {
				Func<string,string> S = k => s.GetValueOrDefault(k) ?? "";
				int gt = Int(S("gametype")), df = Int(S("diff"));
				return (me.Length > 0 && S("userid") == me ? "*" : "") + (num + i + 1).ToString(inv).PadLeft(5) + " " + C(S("name"), 14) + C(S("levelname"), 21)
					+ C(gt >= 0 && gt < gameTypes.Length ? gameTypes[gt] : S("gametype"), 12) + (allDiffs ? C(df >= 0 && df < diffs.Length ? diffs[df] : S("diff"), 7) : "")
					+ C(S("rank"), 19) + C(S("enemies"), 9) + C(S("wavenum"), 7) + S("score").Replace("@", " ");
			}).ToList();
			return Uri.EscapeDataString(string.Join("\n", page) + "@" + (num + page.Count) + "@" + rows.Count);
		}
	}
}
