/*
 * Fetches details for a list of video ids, one request at a time, and collects them in videoList.
 * OnVideoGroupParsed is raised once the pending count reaches zero. LoadVideoGroup bumps
 * loadGeneration, so coroutines from an earlier call stop issuing requests and discard responses
 * that arrive late. DownloadThumbs fills thumbs by index and raises OnThumbnailLoaded with that
 * index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Framework;
using SimpleJSON;
using UnityEngine.SceneManagement;

public class VideoGroupSearch : MonoBehaviour
{
		public event IntEventHandler OnThumbnailLoaded;
		public GenericEventHandler OnVideoGroupParsed;

		public YoutubeVideo youtube;
		public List <vData> videoList;
		public Texture2D[] thumbs;
		string YourAPIKey = "YOUR_API_KEY";
		int videoToLoad = 0;
		int loadGeneration = 0;

		void Start ()
		{
				youtube = gameObject.AddComponent <YoutubeVideo>();	
		}

		public void LoadVideoGroup(List<string>videoIdList)
		{
			loadGeneration++;
			videoList = new List <vData> ();
			
			thumbs = new Texture2D[videoIdList.Count];
			
			videoToLoad = videoIdList.Count;
			
			// An empty id list reports completion at once, because no GetVideoInfo would run to
			// decrement videoToLoad.
			if (videoToLoad > 0)
				StartCoroutine (LoadVideos(videoIdList));
			else if (OnVideoGroupParsed != null)
				OnVideoGroupParsed ();
		}

		IEnumerator LoadVideos(List<string>videoIdList)
		{
			int generation = loadGeneration;
			// Yielding the nested iterator finishes each request before the next starts, so
			// videoList keeps id order apart from skipped failures. The generation check ends the
			// loop after a newer LoadVideoGroup call.
			for(int i=0; i<videoIdList.Count && generation == loadGeneration; i++)
				{
					yield return GetVideoInfo (videoIdList[i]);
					yield return null;
				}
		}
	
		IEnumerator GetVideoInfo (string videoId)
		{
			int generation = loadGeneration;
			WWW ncal = new WWW ("https://www.googleapis.com/youtube/v3/videos?key=" + YourAPIKey + "&part=contentDetails,statistics,snippet&id=" + videoId + "");
			yield return ncal;
			// A newer group started while this request was waiting. The stale response is dropped
			// without touching videoList or videoToLoad.
			if (generation != loadGeneration)
				yield break;
			JSONNode youtubeNewReturn = null;
			
			if (ncal != null && ncal.text != null)
			{
				youtubeNewReturn = JSON.Parse (ncal.text);			
			}
			
			JSONNode data = null;
			if (youtubeNewReturn != null 
				&& youtubeNewReturn["items"] != null 
				&& youtubeNewReturn["items"].Count > 0
				&& youtubeNewReturn["items"][0] != null)
			{
				data = JSON.Parse (youtubeNewReturn ["items"] [0].ToString ());
			}
		
			string id = videoId;
			if (data != null)
			{
				string title = (string)data ["snippet"] ["title"];
				string desc = (string)data ["snippet"] ["description"];
				string thumb = (string)data ["snippet"] ["thumbnails"] ["high"] ["url"];
			
				string duration = (string)data ["contentDetails"] ["duration"];
				duration = duration.Replace ("PT", "");
			
			
				string views = (string)data ["statistics"] ["viewCount"];
				string likes = (string)data ["statistics"] ["likeCount"];
				string dislikes = (string)data ["statistics"] ["dislikeCount"];
				string favorites = (string)data ["statistics"] ["favoriteCount"];
				string comments = (string)data ["statistics"] ["commentCount"];
		
				videoList.Add (new vData (title, duration, thumb, id, desc, views, likes, dislikes, favorites, comments));
			}
			
			// Decremented whether or not data parsed, so one failed id still lets the group
			// finish. For example, three ids with one failure give two entries and a single
			// OnVideoGroupParsed.
			videoToLoad--;
			
			if (videoToLoad <= 0 && OnVideoGroupParsed != null)
				OnVideoGroupParsed();
		}
	
		IEnumerator DownloadThumbs (string url, int idx)
		{
			WWW www = new WWW (url);
		
			yield return www;
			
			// Covers thumbs having been replaced by a shorter array, or cleared, while the
			// download was in flight.
			if (thumbs == null || idx >= thumbs.Length || idx < 0)
				yield break;
			
			thumbs [idx] = new Texture2D (480, 360);
			www.LoadImageIntoTexture (thumbs [idx]);
			
			if (OnThumbnailLoaded != null)
				OnThumbnailLoaded (this, idx);
		}

}
