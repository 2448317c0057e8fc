// Stands in for the YouTube player plugin's YoutubeVideo: turns a video id and a wanted quality into the address of the video to play.
using UnityEngine;

public class YoutubeVideo : MonoBehaviour
{
	// The quality is the height in lines (1080, 720, 480, 360, 240); the address asks YouTube for the
	// nearest named quality at or below it.
	public string RequestVideo(string urlOrId, int quality)
	{
		string id = urlOrId;
		int v = id.IndexOf("v=");
		if (v >= 0)
		{
			id = id.Substring(v + 2);
			int end = id.IndexOf('&');
			if (end >= 0)
				id = id.Substring(0, end);
		}
		string url = "https://www.youtube.com/watch?v=" + id + "&vq=" + QualityName(quality);
		Debug.Log("YoutubeVideo: " + urlOrId + " at " + quality + " -> " + url);
		return url;
	}

	static string QualityName(int quality)
	{
		if (quality >= 1080) return "hd1080";
		if (quality >= 720) return "hd720";
		if (quality >= 480) return "large";
		if (quality >= 360) return "medium";
		return "small";
	}
}
