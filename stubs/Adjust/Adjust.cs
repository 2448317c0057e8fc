// Stands in for the Adjust attribution SDK (com.adjust.sdk): starting it with a config is written to the log.
using System;
using UnityEngine;

namespace com.adjust.sdk
{
	public enum AdjustEnvironment
	{
		Sandbox,
		Production,
	}

	public enum AdjustLogLevel
	{
		Info,
	}

	public class AdjustConfig
	{
		internal readonly string appToken;
		internal readonly AdjustEnvironment environment;
		internal bool eventBufferingEnabled;
		internal bool sendInBackground;
		internal bool launchDeferredDeeplink;
		internal AdjustLogLevel logLevel = AdjustLogLevel.Info;
		internal Action<string> logDelegate;

		public AdjustConfig(string appToken, AdjustEnvironment environment)
		{
			this.appToken = appToken;
			this.environment = environment;
		}

		public void setEventBufferingEnabled(bool eventBufferingEnabled) { this.eventBufferingEnabled = eventBufferingEnabled; }
		public void setSendInBackground(bool sendInBackground) { this.sendInBackground = sendInBackground; }
		public void setLaunchDeferredDeeplink(bool launchDeferredDeeplink) { this.launchDeferredDeeplink = launchDeferredDeeplink; }
		public void setLogLevel(AdjustLogLevel logLevel) { this.logLevel = logLevel; }
		public void setLogDelegate(Action<string> logDelegate) { this.logDelegate = logDelegate; }
	}

	public static class Adjust
	{
		// The SDK's messages go to the config's log delegate when it has one, else to the log.
		public static void start(AdjustConfig config)
		{
			string message = "Adjust started: app token " + config.appToken + ", environment " + config.environment
				+ ", event buffering " + config.eventBufferingEnabled + ", send in background " + config.sendInBackground
				+ ", deferred deeplink " + config.launchDeferredDeeplink + ", log level " + config.logLevel;
			if (config.logDelegate != null)
				config.logDelegate(message);
			else
				Debug.Log(message);
		}
	}
}
