// Stand-in for Unity's Application, NetworkReachability and Debug: the device's settings and the log (standard error).
using System;
using System.IO;

namespace UnityEngine
{
	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		static string dataPath;

		public static bool isPlaying => true;
		public static bool isEditor => false;
		public static bool isQuitting { get; private set; }

		// The device's network: GAME_OFFLINE=1 starts it offline; a test may set it.
		public static NetworkReachability internetReachability { get; set; } =
			Environment.GetEnvironmentVariable("GAME_OFFLINE") == "1" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;

		// Where the saves go: GAME_DATA_PATH, or a folder in the user's local data; tests point it elsewhere.
		public static string persistentDataPath
		{
			get
			{
				if (dataPath == null)
					dataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH")
						?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "IXSARIA");
				Directory.CreateDirectory(dataPath);
				return dataPath;
			}
			set { dataPath = value; }
		}

		public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL: " + url);
		}

		public static void Quit()
		{
			isQuitting = true;
			Debug.Log("Application.Quit");
		}

		internal static void ResetQuit() { isQuitting = false; }
	}

	public static class Debug
	{
		public static TextWriter Output = Console.Error;

		public static void Log(object message) => Output.WriteLine(message);
		public static void LogWarning(object message) => Output.WriteLine("Warning: " + message);
		public static void LogError(object message) => Output.WriteLine("Error: " + message);
		public static void LogException(Exception exception) => Output.WriteLine("Exception: " + exception);
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}
}
