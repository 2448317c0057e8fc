// Stands in for the ReplayKit screen-recording plugin (ReplayKitPluginWrapper): recording is available; starting and stopping it is written to the log.
using UnityEngine;

public static class ReplayKitPluginWrapper
{
	static bool recording;

	public static bool IsAvailable()
	{
		return true;
	}

	public static void StartRecording()
	{
		recording = true;
		Debug.Log("ReplayKit: recording started");
	}

	public static void StopRecording()
	{
		Debug.Log(recording ? "ReplayKit: recording stopped" : "ReplayKit: stop asked with no recording");
		recording = false;
	}
}
