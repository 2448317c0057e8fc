/*
 * Plays a video full screen, either from a URL or from an ID that VideoManager's YouTube search
 * turns into a URL at 720, and then destroys its own object. Each step waits on an orientation
 * change: the screen turns to landscape, the ChangeOrientationFinish handler plays the movie, and
 * afterwards the screen returns to portrait and the object is destroyed. The play handlers
 * unsubscribe themselves, so each runs once.
 */
using System;
using System.Collections;
using Framework;
using Framework.UI;
using UnityEngine;

	namespace IXSARIA
	{
		/** Simple class that plays a video */
		public class VideoPlayer : View
		{
			private event ChangeOrientationHandler ChangeOrientationFinish;
			private delegate void ChangeOrientationHandler();
		
			[SerializeField]
			private GameObject blackBackground;

			private string videoID;
			private string videoToPlay;

			public override void Init(IViewInfo iViewInfo)
			{
				// The info must be a VideoPlayerInfo; its isUrl flag picks the playback path.
				VideoPlayerInfo playerInfo = iViewInfo as VideoPlayerInfo;
				if(playerInfo.isUrl)
					PlayVideo(playerInfo.url);
				else
					PlayYoutubeVideo(playerInfo.id);
			}

			public void PlayYoutubeVideo(string id)
			{
				blackBackground.SetActive (true);
				videoID = id;
				ChangeOrientationFinish += ShowVideo;
				StartCoroutine (ChangeOrientationAuto());
			}

			public void PlayVideo(string url)
			{
				blackBackground.SetActive (true);
				videoToPlay = url;
				ChangeOrientationFinish += ShowLocalVideo;
				StartCoroutine (ChangeOrientationAuto ());
			
			}

			private void ShowLocalVideo(){
				ChangeOrientationFinish -= ShowLocalVideo;
				StartCoroutine (ShowYoutubeVideo(videoToPlay));
			}

			IEnumerator ShowYoutubeVideo(String url)
			{
				// The coroutine resumes when the full-screen movie ends.
				yield return Handheld.PlayFullScreenMovie(url, Color.black, FullScreenMovieControlMode.Full, FullScreenMovieScalingMode.AspectFit);
				VideoFinished();
			}

			private void VideoFinished()
			{
				blackBackground.SetActive (false);
				ChangeOrientationFinish += OnOrientationToPortrait;
				StartCoroutine (ChangeOrientationPortrait());
			}

			private void OnOrientationToPortrait()
			{
				Destroy(this.gameObject);
			}

			private void ShowVideo()
			{
				ChangeOrientationFinish -= ShowVideo;
				StartCoroutine (ShowYoutubeVideo(Manager<VideoManager>.Instance.GetVideoGroupSearch().youtube.RequestVideo(videoID, 720)));
			}

			private IEnumerator ChangeOrientationPortrait(){

				yield return new WaitForSeconds (0.1f);
				Screen.orientation = ScreenOrientation.Portrait;
				blackBackground.transform.Rotate (0, 0, 0);
				yield return new WaitForSeconds (0.5f);
				if (ChangeOrientationFinish != null)
					ChangeOrientationFinish ();
			}

			private IEnumerator ChangeOrientationAuto(){
				
				// Waits 0.1 s, switches orientation, then waits 0.5 s more before raising the
				// event.
				yield return new WaitForSeconds (0.1f);
				Screen.orientation = ScreenOrientation.LandscapeLeft;
				// The black background is rotated 90 degrees about z to match landscape.
				blackBackground.transform.Rotate (0, 0, 90);
				yield return new WaitForSeconds (0.5f);
				if (ChangeOrientationFinish != null)
					ChangeOrientationFinish ();
			}
		}

		public class VideoPlayerInfo : IViewInfo
		{
			public string url = string.Empty;
			public string id = string.Empty;
			public bool isUrl = true;

			 /// <summary>
			 /// Only one of url or id is set; the other stays empty.
			 /// </summary>
			 public VideoPlayerInfo(string urlOrId, bool isUrl) {
			 	this.isUrl = isUrl;
			 	if(isUrl)
				 	url = urlOrId;
				else
					id = urlOrId;
			}
		}
	}
