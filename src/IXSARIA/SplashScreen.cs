/*
 * Shows a splash image, swapped for a localized version for Castilian Spanish, Latin American
 * Spanish and Chinese. After two seconds it opens ChapterSelectionScreen and closes itself.
 */
using UnityEngine;
using UnityEngine.UI;
using Framework.Core;
using Framework.UI;
using System.Collections;
using System.Collections.Generic;
using Framework.Localization;
using UnityEngine.Serialization;

namespace IXSARIA
{
	public class SplashScreen : View
	{
		[SerializeField, FormerlySerializedAsAttribute("Skip")]
		bool skip = false;

		[SerializeField] Image splashImage;

		LoadingViewInfo viewInfo;
		WaitForSeconds wait = new WaitForSeconds(3f);

		string path_es_ES = "UI/Visual/Splash/SPLASH_CastallianSpanish";
		string path_es_MX = "UI/Visual/Splash/SPLASH_LatamSpanish";
		string path_zh = "UI/Visual/Splash/SPLASH_Chinese";

		public override void Init(IViewInfo viewInfo)
		{
			base.Init(viewInfo);
			this.viewInfo = viewInfo as LoadingViewInfo;
		}

		public void Awake()
		{
			// Other languages keep the sprite assigned in the scene. For the three listed, the
			// first sprite found at the path is used.
			switch(LocalizationManager.Language)
			{
				case "es_ES":
					splashImage.sprite = Resources.LoadAll<Sprite>(path_es_ES)[0];
					break;
				case "es_MX":
					splashImage.sprite = Resources.LoadAll<Sprite>(path_es_MX)[0];
					break;
				case "zh":
					splashImage.sprite = Resources.LoadAll<Sprite>(path_zh)[0];
					break;
			}
		}
		
		public override void Start()
		{
			base.Start();

			StartCoroutine(WaitSplashScreen());
		}

		IEnumerator WaitSplashScreen()
		{
			// Two seconds after Start, the chapter screen is shown before this view closes.
			yield return new WaitForSeconds(2f);

			UIManager.ShowView<ChapterSelectionScreen> (ViewLayers.Main);
			UIManager.CloseView(this);
		}
	}
}
