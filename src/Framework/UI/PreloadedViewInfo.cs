/*
 * Pairs a view prefab with the alpha it starts at.
 */
using UnityEngine;

namespace Framework.UI {

	public class PreloadedViewInfo{
		public float initialAlpha;
		public GameObject viewPrefab;

		public PreloadedViewInfo(GameObject viewPrefab, float initialAlpha){
			this.initialAlpha = initialAlpha;
			this.viewPrefab = viewPrefab;
		}
	}
}
