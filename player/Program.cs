// The start: does the host's part for the game's scripts. It registers the stand-in servers,
// builds each scene's objects (Scenes/), runs the frames and the typed commands, and prints what
// the GUI drew.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Player
{
	public class Host
	{
		public readonly StringBuilder Out = new StringBuilder();
		public readonly bool Echo;
		public bool Ended { get { return UnityEngine.Engine.QuitRequested; } }

		/// <summary>Starts a run on a data folder: prefs, save games and the game server's store live there.</summary>
		public Host(string dataFolder, bool echo = false)
		{
			Echo = echo;
			// Parsing and formatting ignore the machine's locale, so a typed "wait 0.5" or a saved
			// "1.5,2" always uses a point as the decimal separator.
			CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
			UnityEngine.Engine.Reset();
			Directory.CreateDirectory(dataFolder);
			UnityEngine.Engine.Output = Print;
			PlayerPrefs.Open(Path.Combine(dataFolder, "prefs.txt"));
			Application.dataPath = Path.GetFullPath(dataFolder);
			ResetStatics();
			WWW.ClearHosts();
			var licence = new Servers.LicenceServer();
			var game = new Servers.GameServer(Path.Combine(dataFolder, "server"), Print);
			Register("store.quamelin.example", licence);
			// Several host names lead to the one game server. WWW looks hosts up without regard to
			// case.
			foreach (var host in new[] { "games.gamestudio.example", "games.example", "games.studio.example", "levels.example" }) Register(host, game);
			foreach (var scene in Scenes.Table.All) UnityEngine.Engine.Scenes[scene.Key] = scene.Value;
		}

		static void Register(string host, Servers.IServer server)
		{
			WWW.RegisterHost(host, (method, url, fields, files) =>
			{
				// Query is passed without its leading '?'.
				var request = new Servers.Request { Method = method, Host = url.Host, Path = url.AbsolutePath, Query = url.Query.TrimStart('?'), Fields = fields };
				foreach (var f in files) request.Files[f.Key] = f.Value;
				return server.Handle(request);
			});
		}

		/// <summary>The game's static state starts as a fresh process would have it.</summary>
		static void ResetStatics()
		{
			foreach (var type in typeof(GameManager).Assembly.GetTypes())
			{
				// An open generic type has no static storage of its own, so there is nothing to
				// reset or rerun.
				if (type.ContainsGenericParameters) continue;
				foreach (var f in type.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
					if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
				var init = type.TypeInitializer;
				if (init == null) continue;
				// Reflection will not run a type initializer twice; a call from emitted code does.
				var rerun = new System.Reflection.Emit.DynamicMethod("rerun", null, Type.EmptyTypes, type.Module, true);
				var il = rerun.GetILGenerator();
				il.Emit(System.Reflection.Emit.OpCodes.Call, init);
				il.Emit(System.Reflection.Emit.OpCodes.Ret);
				rerun.Invoke(null, null);
			}
		}

		public void Print(string line)
		{
			Out.AppendLine(line);
			if (Echo) Console.WriteLine(line);
		}

		public void Load(string scene) { UnityEngine.Engine.LoadScene(scene); }

		/// <summary>
		/// Stops early once the game asks to quit, so later frames never run after the end.
		/// </summary>
		public void Frames(int n) { for (int i = 0; i < n && !Ended; i++) UnityEngine.Engine.Frame(); }

		public string Screen()
		{
			var sb = new StringBuilder();
			sb.AppendLine("scene: " + UnityEngine.Engine.SceneName + "  time: " + Time.realtimeSinceStartup.ToString("0.00") + "s");
			foreach (var c in GuiHost.Controls) sb.AppendLine(c.ToString());
			return sb.ToString();
		}

		/// <summary>Runs one typed command; false when the player ends.</summary>
		public bool Command(string line)
		{
			// Splits the line into the command word and the rest: "type 2 hello world" gives
			// "type" and "2 hello world".
			var parts = line.Trim().Split(new[] { ' ' }, 2);
			var arg = parts.Length > 1 ? parts[1].Trim() : string.Empty;
			switch (parts[0])
			{
				case "": return true;
				// Turns seconds into whole frames. With a frame time of 0.05 s, "wait 1" runs 20
				// frames.
				case "wait": Frames((int)Math.Round(float.Parse(arg) / UnityEngine.Engine.FrameTime)); break;
				case "click":
					// "#3" clicks control number 3. Any other text clicks the control with that
					// text.
					if (arg.StartsWith("#")) GuiHost.ClickNumber = int.Parse(arg.Substring(1)); else GuiHost.ClickText = arg;
					Frames(1);
					break;
				case "type":
				{
					var a = arg.Split(new[] { ' ' }, 2);
					GuiHost.TypedText[int.Parse(a[0])] = a.Length > 1 ? a[1] : string.Empty;
					Frames(1);
					break;
				}
				case "slider":
				{
					var a = arg.Split(' ');
					GuiHost.SliderValue[int.Parse(a[0])] = float.Parse(a[1]);
					Frames(1);
					break;
				}
				// The press and the release land in separate frames, so GetKeyDown and GetKeyUp
				// each fire once, in frames of their own.
				case "key": Key(arg, true); Frames(1); Key(arg, false); Frames(1); break;
				case "hold": Key(arg, true); Frames(1); break;
				case "release": Key(arg, false); Frames(1); break;
				case "mouse":
				{
					var a = arg.Split(' ');
					UnityEngine.Input.mousePosition = new Vector3(float.Parse(a[0]), float.Parse(a[1]), 0);
					Frames(1);
					break;
				}
				case "press": UnityEngine.Input.Press(KeyCode.Mouse0); Frames(1); break;
				case "lift": UnityEngine.Input.Release(KeyCode.Mouse0); Frames(1); break;
				case "point":
				{
					var a = arg.Split(' ');
					var cam = Camera.main;
					if (cam == null) { Print("no main camera"); return true; }
					// Takes board coordinates x and z at height 0 and aims the pointer at where
					// they appear on screen.
					var p = cam.WorldToScreenPoint(new Vector3(float.Parse(a[0]), 0, float.Parse(a[1])));
					UnityEngine.Input.mousePosition = new Vector3(p.x, p.y, 0);
					Frames(1);
					break;
				}
				// Does nothing here. Main prints the screen after every command.
				case "screen": break;
				case "quit": return false;
				default: Print("unknown command: " + parts[0]); return true;
			}
			// After a quit request this returns false even for a command that succeeded.
			return !Ended;
		}

		void Key(string name, bool down)
		{
			var key = UnityEngine.Input.KeyOf(name);
			if (key == KeyCode.None) { Print("unknown key: " + name); return; }
			if (down) UnityEngine.Input.Press(key); else UnityEngine.Input.Release(key);
		}
	}

	public static class Program
	{
		public static int Main(string[] args)
		{
			string data = "player-data", scene = "_Intro";
			// A flag given last, with no value after it, is ignored.
			for (int i = 0; i + 1 < args.Length; i++)
			{
				if (args[i] == "--data") data = args[++i];
				else if (args[i] == "--scene") scene = args[++i];
			}
			var host = new Host(data, echo: true);
			host.Load(scene);
			host.Frames(1);
			Console.Write(host.Screen());
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				bool go = host.Command(line);
				Console.Write(host.Screen());
				// The screen is printed before the loop ends, so the final state is always shown.
				if (!go) break;
			}
			return 0;
		}
	}
}
