using System;
using System.IO;
using Player;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>A player run on a fresh data folder, driven by the player's own commands.</summary>
	public sealed class Run : IDisposable
	{
		public readonly string Data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		public Host Host;

		public Run(string scene = null, Action<string> prepare = null)
		{
			Directory.CreateDirectory(Data);
			prepare?.Invoke(Data);
			Host = new Host(Data);
			if (scene != null) { Host.Load(scene); Host.Frames(1); }
		}

		/// <summary>Runs the commands, one a line, and answers the screen after the last.</summary>
		public string Do(params string[] commands)
		{
			foreach (var c in commands) Host.Command(c);
			return Host.Screen();
		}

		public string Log { get { return Host.Out.ToString(); } }

		/// <summary>Boots from _Setup to the title in the demo.</summary>
		public static Run ToTitle()
		{
			var run = new Run("_Setup");
			run.Do("wait 6", "click Play Demo", "wait 2");
			return run;
		}

		public void Dispose()
		{
			try { Directory.Delete(Data, true); } catch (IOException) { }
		}
	}
}
