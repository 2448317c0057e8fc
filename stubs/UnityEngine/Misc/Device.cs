// Stand-in for UnityEngine's device classes: SystemInfo (read from this machine), Screen (a portrait phone screen),
// Handheld with its full-screen movie modes, and the Android bridge (AndroidJavaObject / AndroidJavaClass calls are logged).
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class SystemInfo
	{
		public static string deviceModel => FirstLine("/sys/class/dmi/id/product_name") ?? "PC";
		public static int processorCount => Environment.ProcessorCount;
		// In MHz, from /proc/cpuinfo; 0 where the machine does not say.
		public static int processorFrequency
		{
			get
			{
				try
				{
					var line = File.ReadLines("/proc/cpuinfo").FirstOrDefault(l => l.StartsWith("cpu MHz"));
					if (line != null && double.TryParse(line.Substring(line.IndexOf(':') + 1).Trim(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var mhz))
						return (int)mhz;
				}
				catch (IOException) { }
				catch (UnauthorizedAccessException) { }
				return 0;
			}
		}
		// In MB.
		public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
		public static string deviceUniqueIdentifier => FirstLine("/etc/machine-id") ?? Environment.MachineName;

		static string FirstLine(string path)
		{
			try
			{
				var line = File.Exists(path) ? File.ReadLines(path).FirstOrDefault()?.Trim() : null;
				return string.IsNullOrEmpty(line) ? null : line;
			}
			catch (IOException) { return null; }
			catch (UnauthorizedAccessException) { return null; }
		}
	}

	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

	// A 1080 x 1920 phone held upright; turned to a landscape orientation, width and height swap.
	public static class Screen
	{
		const int Short = 1080, Long = 1920;

		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
		static bool Landscape => orientation == ScreenOrientation.LandscapeLeft || orientation == ScreenOrientation.LandscapeRight;
		public static int width => Landscape ? Long : Short;
		public static int height => Landscape ? Short : Long;
		public static float dpi => 440f;
	}

	public enum FullScreenMovieControlMode { Full = 0, Minimal = 1, CancelOnInput = 2, Hidden = 3 }
	public enum FullScreenMovieScalingMode { None = 0, AspectFit = 1, AspectFill = 2, Fill = 3 }

	public static class Handheld
	{
		// No movie can be shown here: the call is logged and the movie counts as played to its end.
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			Debug.Log("Handheld.PlayFullScreenMovie " + path);
			return true;
		}
	}

	// There is no Java side here: each call is logged and returns the default value.
	public class AndroidJavaObject : IDisposable
	{
		protected readonly string className;

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
			Debug.Log(GetType().Name + " " + className + Args(args));
		}

		public void Call(string methodName, params object[] args) => Log("Call", methodName, args);
		public T Call<T>(string methodName, params object[] args) { Log("Call", methodName, args); return default; }
		public void CallStatic(string methodName, params object[] args) => Log("CallStatic", methodName, args);
		public T CallStatic<T>(string methodName, params object[] args) { Log("CallStatic", methodName, args); return default; }
		public T GetStatic<T>(string fieldName) { Log("GetStatic", fieldName, new object[0]); return default; }

		public void Dispose() { }

		void Log(string kind, string member, object[] args) => Debug.Log(GetType().Name + " " + kind + " " + className + "." + member + Args(args));

		static string Args(object[] args) => "(" + string.Join(", ", (args ?? new object[0]).Select(a => a?.ToString() ?? "null")) + ")";
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
