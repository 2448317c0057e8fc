/*
 * Shows one news item's title and body in full, opened from the news list with a
 * NewsDetailsViewInfo. Init fills both text fields and, when the item has link text, wraps that
 * text in TextMeshPro link markup that carries the item's URL. OnPointerClick later hit-tests a
 * click against those links and opens the matching URL. The Android back button closes the view,
 * and the static instance lives from construction until OnDestroy.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Framework;
using Framework.Localization;
using Framework.Core;
using Framework.UI;
using UnityEngine.UI;
using Framework.Audio;
using TMPro;

namespace IXSARIA
{
	public class NewsDetailScreen : View, IPointerClickHandler
	{
		/// <summary>
		/// Set in the constructor and cleared in OnDestroy, so Instance is null when no detail view
		/// exists.
		/// </summary>
		static NewsDetailScreen instance;
		public static NewsDetailScreen Instance{get{return instance;}}

		[SerializeField]
		RawImage header;

		[SerializeField]
		TextMeshProUGUI title;

		[SerializeField]
		TextMeshProUGUI body;

		public NewsDetailScreen()
		{
			instance = this;
		}

		public override void Start()
		{
			base.Start();
			GameManager.Instance.AndroidBackButtonPressed += Close;
		}

		public override void Init(IViewInfo viewInfo)
		{
			base.Init(viewInfo);
			NewsDetailsViewInfo newsDetailsViewInfo = viewInfo as NewsDetailsViewInfo;
			// Every occurrence of linkText becomes a TMP link whose ID is linkUrl. Without linkText
			// the title and body are shown as they are.
			if(string.IsNullOrEmpty(newsDetailsViewInfo.item.linkText))
			{
				title.text = newsDetailsViewInfo.item.title;
				body.text = newsDetailsViewInfo.item.body;
				return;
			}
			// Example: with linkText "here" and linkUrl U, every "here" in the title and body
			// becomes a link whose ID is U around the same word. Replace matches case-sensitively
			// and wraps each occurrence.
			title.text = newsDetailsViewInfo.item.title.Replace(newsDetailsViewInfo.item.linkText, "<link=\""+newsDetailsViewInfo.item.linkUrl+"\">"+newsDetailsViewInfo.item.linkText+"</link>");
			body.text = newsDetailsViewInfo.item.body.Replace(newsDetailsViewInfo.item.linkText, "<link=\""+newsDetailsViewInfo.item.linkUrl+"\">"+newsDetailsViewInfo.item.linkText+"</link>");
		}

		public override void OnDestroy()
		{
			GameManager.Instance.AndroidBackButtonPressed -= Close;
			instance = null;
			base.OnDestroy();
		}

		void Close()
		{
			UIManager.CloseView(this);
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			// FindIntersectingLink returns -1 when the click misses every link. The title and body
			// are tested separately, so both are checked on every click.
			int linkIndex = TMP_TextUtilities.FindIntersectingLink(title, eventData.position, eventData.pressEventCamera);
			if(linkIndex != -1)
			{
				TMP_LinkInfo linkInfo = title.textInfo.linkInfo[linkIndex];
				ExternalUtil.Instance.OpenUrl(linkInfo.linkID.ArrayToString());
				Debug.Log("linkInfo : "+linkInfo.linkID.ArrayToString());
			}

			linkIndex = TMP_TextUtilities.FindIntersectingLink(body, eventData.position, eventData.pressEventCamera);
			if(linkIndex != -1)
			{
				TMP_LinkInfo linkInfo = body.textInfo.linkInfo[linkIndex];
				ExternalUtil.Instance.OpenUrl(linkInfo.linkID.ArrayToString());
				Debug.Log("linkInfo : "+linkInfo.linkID.ArrayToString());
			}
		}
	}
}
