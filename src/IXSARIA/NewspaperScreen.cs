/*
 * Shows a newspaper page's image and title with a sound, and decides where closing it leads. When
 * a ChapterSelectionScreen is open, closing just removes this view. Otherwise, closing by the back
 * button, or by the close button listener that Init adds, goes to the mission result screen.
 */
using UnityEngine;
using UnityEngine.UI;
using Framework;
using Framework.Audio;
using Framework.Core;
using Framework.UI;
using TMPro;

namespace IXSARIA
{
	public class NewspaperScreen : View
	{
		[SerializeField] RawImage newspaperImage;
		[SerializeField] TextMeshProUGUI title;
		[SerializeField] UButton closeButton;
		[SerializeField] GameObject blocker;

		public override void Start()
		{
			base.Start();
			GameManager.Instance.AndroidBackButtonPressed += Close;
		}

		public override void OnDestroy()
		{
			GameManager.Instance.AndroidBackButtonPressed -= Close;
			
			base.OnDestroy();
		}

		void Close()
		{
			//Closing Newspaper CreateMissionView//
			if (UIManager.GetInstance<ChapterSelectionScreen>() != null)
			{
				UIManager.CloseView(this);
			}
			//Closing Newspaper in CreateMissionView in FTUE//
			else
			{
				GameManager.Instance.ShowMissionResultScreen();
			}
		}

		public override void Init(IViewInfo vInfo)
		{
			base.Init(vInfo);
			NewspaperViewInfo viewInfo = vInfo as NewspaperViewInfo;

			// The audio tag from the view info plays as soon as the page is initialised.
			AudioManager.Play(viewInfo.audio);

			newspaperImage.texture = viewInfo.newspaperData.NewspaperImage;
			title.text = viewInfo.newspaperData.Title.ToString();

			blocker.SetActive(true);

			//Adding close button function for newspaper in CreateMissionView in FTUE//
			if (UIManager.GetInstance<ChapterSelectionScreen>() == null)
			{
				closeButton.onClick.AddListener(() => {
					GameManager.Instance.ShowMissionResultScreen();
				});
			}
		}
	}
}
