/*
 * Immediate-mode GUI for searching YouTube videos. The search button calls YoutubeV3Call, which
 * builds a search query and starts VideoSearchV3. That coroutine parses the result items and
 * starts one GetVideoInfo per item. Each of these fetches duration and statistics, appends a vData
 * and counts itself done. The last one to finish sizes thumbs, starts DownloadThumbs for each
 * video and sets generated, so OnGUI then lists the results. Pressing a thumbnail requests a video
 * URL from YoutubeVideo and passes it to PlayVideo, which loads scene 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using UnityEngine.SceneManagement;

public class Search : MonoBehaviour
{

		YoutubeVideo youtube;
		public string searchString;
		public int maxresults;
		public bool useCategoryFilter;
		public string category;
		public Texture2D[] thumbs;
		public List<vData> videos;
		bool generated;
		public Texture2D fenvedorBg;

		public bool filterByDate = true;
		/// <summary>
		/// Number of items the last search returned. GetVideoInfo compares currentLoadCounter with
		/// it to detect the final detail response.
		/// </summary>
		int getDataCounter;
		int currentLoadCounter;
		string YourAPIKey = "YOUR_API_KEY";
		/// <summary>
		/// Status text drawn mid-screen. It shows loading, error or empty-result messages and is
		/// cleared when results are ready.
		/// </summary>
		string loadintStr = string.Empty;


		void Start ()
		{
				videos = new List<vData> ();
				// Sized to maxresults here. It is replaced by an array sized to the parsed videos
				// once all detail requests finish.
				thumbs = new Texture2D[maxresults];

				youtube = new YoutubeVideo ();
		}
	
		void OnGUI ()
		{
				GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), fenvedorBg);
				GUI.Label (new Rect (0, 40, 40, 20), "Search:");
				searchString = GUI.TextField (new Rect (50, 40, 100, 20), searchString, 25);
		
				GUI.Label (new Rect (150, 40, 60, 20), "Category:");
				category = GUI.TextField (new Rect (200, 40, 100, 20), category, 25);
		
		
				if (GUI.Button (new Rect (0, 190, 100, 60), "Filter Category:\n" + useCategoryFilter.ToString ())) {
			
						if (useCategoryFilter == true)
								useCategoryFilter = false;
						else
								useCategoryFilter = true;
				}
		
				if (GUI.Button (new Rect (0, 70, 100, 100), "Search Video"))
						YoutubeV3Call ("video");
		
		
		
				if (GUI.Button (new Rect (0, 270, 100, 60), "Filter By Date:\n" + filterByDate.ToString ())) {
			
						if (filterByDate == true)
								filterByDate = false;
						else
								filterByDate = true;
				}
		
		
		
				// Each result row is 100 pixels tall and starts at y = 70, so the third video's
				// thumbnail is drawn at y = 270.
				if (generated) {
						int pos = 70;
						for (int i = 0; i < videos.Count; i++) {
							
								GUI.DrawTexture (new Rect (100, pos, 100, 100), thumbs [i]);
								// An empty button drawn over the thumbnail makes the image itself
								// clickable.
								if (GUI.Button (new Rect (100, pos, 100, 100), "")) {

										Debug.Log ("Started Video - Only run on mobile");

										StartCoroutine (PlayVideo (youtube.RequestVideo (videos [i].id, 360)));
								}

								GUI.Label (new Rect (210, pos + 2, 200, 20), videos [i].title);
								GUI.Label (new Rect (210, pos + 22, 200, 20), "Duration: " + videos [i].duration);
								GUI.Label (new Rect (210, pos + 42, 200, 20), "Views: " + videos [i].views + " Likes: " + videos [i].likes + "");
								GUI.Label (new Rect (210, pos + 62, 200, 20), "Dislikes: " + videos [i].dislikes + " Fav: " + videos [i].favorites);
								GUI.Label (new Rect (210, pos + 82, 200, 20), "Comments: " + videos [i].comments);
						
								pos += 100;
						}
				}
		
	
				GUI.Label (new Rect (Screen.width / 2, Screen.height / 2, 100, 30), loadintStr);
		}
	
		public IEnumerator PlayVideo (string url)
		{
				Debug.Log ("below this line will run when the video is finished");
		
				VideoFinished ();

				return null;
		}
	
		public void VideoFinished ()
		{
				Debug.Log ("Finished!");

				SceneManager.LoadScene (0);
		}

	
		public void YoutubeV3Call (string searchType)
		{
				// Resets state so OnGUI hides old rows until the new set is ready. Only spaces are
				// encoded, as %20; other characters go into the query as typed.
				generated = false;
				currentLoadCounter = 0;
				videos = new List<vData> ();
				string search = searchString.Replace (" ", "%20");
		
				// There are four query variants. order=date is added when filterByDate is set, and
				// the category parameter only when useCategoryFilter is set. maxresults caps the
				// item count.
				if (filterByDate) {
							
						if (useCategoryFilter)
								StartCoroutine (VideoSearchV3 ("https://www.googleapis.com/youtube/v3/search?q=" + search + "&key=" + YourAPIKey + "&part=snippet,id&order=date&type=video&category=" + category + "&maxResults=" + maxresults + ""));
						else
								StartCoroutine (VideoSearchV3 ("https://www.googleapis.com/youtube/v3/search?q=" + search + "&key=" + YourAPIKey + "&part=snippet,id&order=date&type=video&maxResults=" + maxresults + ""));
				} else {

						if (useCategoryFilter)
								StartCoroutine (VideoSearchV3 ("https://www.googleapis.com/youtube/v3/search?q=" + search + "&key=" + YourAPIKey + "&part=snippet,id&type=video&category=" + category + "&maxResults=" + maxresults + ""));
						else
								StartCoroutine (VideoSearchV3 ("https://www.googleapis.com/youtube/v3/search?q=" + search + "&key=" + YourAPIKey + "&part=snippet,id&type=video&maxResults=" + maxresults + ""));
				}
		
		

		
		}

		IEnumerator VideoSearchV3 (string url)
		{
				// Waits for the HTTP response, then reads its items array. Each item's video id,
				// high thumbnail URL, title and description are passed to its own GetVideoInfo
				// coroutine.
				WWW call = new WWW (url);
				loadintStr = "Loading...";
				yield return call;
		
				JSONNode youtubeReturn = JSON.Parse (call.text);
				youtubeReturn = youtubeReturn ["items"];

				if (call.text == string.Empty || call.text == null)
						loadintStr = "ERROR>>>";

				Debug.Log (call.text);
		
				// Detail coroutines can finish in any order, so completion is tracked by count
				// rather than by index. With zero items none start and generated stays false.
				getDataCounter = youtubeReturn.Count;
			
				if (getDataCounter <= 0)
						loadintStr = "nothing found";

				for (int i = 0; i < youtubeReturn.Count; i++) {
			
						StartCoroutine (GetVideoInfo (
				(string)youtubeReturn [i] ["id"] ["videoId"],
				(string)youtubeReturn [i] ["snippet"] ["thumbnails"] ["high"] ["url"], 
				(string)youtubeReturn [i] ["snippet"] ["title"], 
				(string)youtubeReturn [i] ["snippet"] ["description"]
				));
				}
		
		
		}


		IEnumerator GetVideoInfo (string videoId, string videoThumb, string videoTitle, string videoDescription)
		{

				WWW ncal = new WWW ("https://www.googleapis.com/youtube/v3/videos?key=" + YourAPIKey + "&part=contentDetails,statistics&id=" + videoId + "");
				yield return ncal;
				JSONNode youtubeNewReturn = JSON.Parse (ncal.text);
		
				// Only one id is requested, so only the first item is read.
				// A failed request or one with no items adds no video but still counts as done.
				JSONNode items = youtubeNewReturn != null ? youtubeNewReturn ["items"] : null;
				if (items != null && items.Count > 0) {
				JSONNode data = JSON.Parse (items [0].ToString ());
		
				string title = videoTitle;
				string desc = videoDescription;
				string id = videoId;
				string thumb = videoThumb;
		

				string duration = (string)data ["contentDetails"] ["duration"];
				// The duration keeps its ISO 8601 unit letters once PT is stripped; for example,
				// PT4M13S becomes 4M13S.
				duration = duration.Replace ("PT", "");
		
		
				string views = (string)data ["statistics"] ["viewCount"];
				string likes = (string)data ["statistics"] ["likeCount"];
				string dislikes = (string)data ["statistics"] ["dislikeCount"];
				string favorites = (string)data ["statistics"] ["favoriteCount"];
				string comments = (string)data ["statistics"] ["commentCount"];
		

		
				videos.Add (new vData (title, duration, thumb, id, desc, views, likes, dislikes, favorites, comments));
				}
		
				// Counted for items that yielded no video too, so a failed item does not hold back
				// the thumbnail stage. As a result, videos may hold fewer entries than
				// getDataCounter.
				currentLoadCounter++;
		
				if (currentLoadCounter >= getDataCounter) {
			
						// Thumbnail slots follow the order in which detail responses arrived,
						// matching the videos indices that OnGUI draws.
						thumbs = new Texture2D[videos.Count];
			
						for (int i = 0; i < videos.Count; i++) {
				
								StartCoroutine (DownloadThumbs (videos [i].thumbnail, i));
				
						}
						loadintStr = string.Empty;
						generated = true;
				}


		
		}
	
		public IEnumerator DownloadThumbs (string url, int idx)
		{
			
				WWW www = new WWW (url);
			
				yield return www;
				// A fresh 480x360 texture is created per thumbnail. LoadImageIntoTexture replaces
				// its size and contents with the downloaded image.
				thumbs [idx] = new Texture2D (480, 360);
				www.LoadImageIntoTexture (thumbs [idx]);
		
		}

}
