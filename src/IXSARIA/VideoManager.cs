/*
 * Fetches the video feed from the web service and parses it into VideoItemData kept for lookup by
 * id. It passes the ids to the serialized VideoGroupSearch and opens VideoPlayer views on the
 * prompt layer.
 */
using UnityEngine;
using System.Collections.Generic;
using Framework;
using Framework.Web;
using Framework.Serialization.JSon;
using Framework.UI;

namespace IXSARIA{
	public class VideoManager : Manager<VideoManager> {

		public const string VIDEO_FEED = "/api/getcontent?contentType=Video&product=JusticeLeagueApp";

		[SerializeField]
		VideoGroupSearch videoGroupSearch;

		List<VideoItemData> videoDataList;

		public VideoGroupSearch GetVideoGroupSearch(){
			return this.videoGroupSearch;
		}

		public void LoadVideoGroup()
		{
			WebService.Call (VIDEO_FEED, OnVideoGroupDataReceived);
		}

		private void OnVideoGroupDataReceived( WebCall webcall )
		{
			string jSon = webcall.WWW.text;

			// Each response rebuilds videoDataList, and both lists keep the feed's order.
			VideoData vd = JSonManager.ToObject<VideoData> (jSon);
			List<string> ids = new List<string> ();
			videoDataList = new List<VideoItemData>();
			for (int i = 0; i < vd.items.Count; i++) {
				ids.Add( vd.items[i].videoId );
				videoDataList.Add (vd.items [i]);
			}
			this.videoGroupSearch.LoadVideoGroup (ids);
		}

		/// <summary>
		/// Linear search returning the first item with that id, or null.
		/// </summary>
		public VideoItemData GetVideoItemDataById(string videoId){
			for (int i = 0; i < videoDataList.Count; i++) {
				if (videoDataList [i].videoId == videoId) {
					return videoDataList [i];
				}
			}
			return null;
		}

		public void PlayVideo(string url){

			IViewInfo viewInfo = new VideoPlayerInfo (url, true);
			
			UIManager.ShowView<VideoPlayer> ( ViewLayers.Prompt, viewInfo);
		}

		/// <summary>
		/// Passes false where PlayVideo passes true; only this path raises onPlayVideo, after
		/// showing the view.
		/// </summary>
		public void PlayVideoById(string id){
			IViewInfo viewInfo = new VideoPlayerInfo (id, false);
			
			UIManager.ShowView<VideoPlayer> ( ViewLayers.Prompt, viewInfo);
			if (onPlayVideo != null) {
				onPlayVideo ();
			}
		}

		public static System.Action onPlayVideo;
	}
}
