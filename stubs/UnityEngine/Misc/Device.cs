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

	public enum ScreenOrientation { Portrait = 1, LandscapeLeft = 3, LandscapeRight = 4 }

	// A 1080 x 1920 phone held upright; turned to a landscape orientation, width and height swap.
	public static class Screen
	{
		const int Short = 1080, Long = 1920;

		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
		static bool Landscape => orientation == ScreenOrientation.LandscapeLeft || orientation == ScreenOrientation.LandscapeRight;
		public static int width => Landscape ? Long : Short;
		public static int height => Landscape ? Short : Long;
	}

	public enum FullScreenMovieControlMode { Full = 0 }
	public enum FullScreenMovieScalingMode { AspectFit = 1 }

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

		public void CallStatic(string methodName, params object[] args) => Log("CallStatic", methodName, args);

		public void Dispose() { }

		void Log(string kind, string member, object[] args) => Debug.Log(GetType().Name + " " + kind + " " + className + "." + member + Args(args));

		static string Args(object[] args) => "(" + string.Join(", ", (args ?? new object[0]).Select(a => a?.ToString() ?? "null")) + ")";
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
