using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>
	/// The game as a player runs it: the built program started afresh on its own save folder, fed typed
	/// commands; what it printed (the screen) and logged come back.
	/// </summary>
	public sealed class GameRun : IDisposable
	{
		public readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		public string Log { get; private set; } = "";

		public GameRun() { Directory.CreateDirectory(DataPath); }

		/// <summary>Starts the game, types the commands, and returns what it printed.</summary>
		public string Play(params string[] commands) => Play(null, commands);

		/// <summary>The same, with these settings (environment variables) given to the game.</summary>
		public string Play(IDictionary<string, string> settings, params string[] commands)
		{
			var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Game.dll"))
			{
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
				WorkingDirectory = AppContext.BaseDirectory,
			};
			start.Environment["GAME_DATA_PATH"] = DataPath;
			if (settings != null)
				foreach (var setting in settings) start.Environment[setting.Key] = setting.Value;
			using (var game = Process.Start(start))
			{
				var error = game.StandardError.ReadToEndAsync();
				var output = game.StandardOutput.ReadToEndAsync();
				foreach (var command in commands) game.StandardInput.WriteLine(command);
				game.StandardInput.Close();
				if (!game.WaitForExit(240000)) { game.Kill(true); throw new TimeoutException("the game did not end"); }
				Log = error.Result;
				return output.Result;
			}
		}

		public void Dispose()
		{
			try { Directory.Delete(DataPath, true); } catch (IOException) { }
		}
	}
}
