/*
 * Shows one news entry: Init fills the title and description and starts a coroutine that downloads
 * the thumbnail from SERVER plus the entry's relative path. The coroutine waits while this item's
 * previous download is still marked as loading, then starts an async WebClient download. The
 * completion callback stores the bytes, and Update decodes them into the texture and shows it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Framework.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Net;

namespace IXSARIA
{
	public class NewsItem : MonoBehaviour
	{
		const string SERVER = "http://stage.newsportal.example";

		private NewsItemData newsItem;
		[SerializeField] private TextMeshProUGUI title;
		[SerializeField] private TextMeshProUGUI description;
		private Texture2D thumbnailTexture = null;
		[SerializeField] private RawImage thumbnail;
		byte[] thumbData;
		private bool imageLoading = false;

		public void Init(NewsItemData newsItem)
		{
			this.newsItem = newsItem;
			title.text = newsItem.title;
			description.text = newsItem.description;
			StartCoroutine (LoadThumbnail (SERVER+newsItem.thumbnail));
		}

		void Start()
		{
			// A 2x2 placeholder; LoadImage resizes it to the decoded image.
			thumbnailTexture = new Texture2D (2, 2);
		}

		private void Update()
		{
			// Bytes are picked up once and then cleared, so each download is decoded only one
			// time.
			if (thumbData != null)
			{
				StopCoroutine("LoadThumbnail");
				thumbnailTexture.LoadImage(thumbData);
				this.thumbnail.texture = thumbnailTexture;
				thumbData = null;
			}
		}

		private IEnumerator LoadThumbnail(string url)
		{
			// Polls every 0.1 seconds so that only one download per item runs at a time.
			while(imageLoading)
			{
				yield return new WaitForSeconds(0.1f);
			}
			imageLoading = true;
			using (var client = new System.Net.WebClient())
			{
				client.DownloadDataCompleted += DownloadDataCompleted;
				var uri = new Uri(url);
				client.DownloadDataAsync(uri);
			}
		}

		private void DownloadDataCompleted(object sender, DownloadDataCompletedEventArgs e)
		{
			if (e.Error == null)
			{
				try
				{
					thumbData = e.Result;
				}
				catch(Exception)
				{
				}
			}
			// Reset even after an error, so any download waiting in the loop above can still go
			// ahead.
			imageLoading = false;
		}
	}
}
