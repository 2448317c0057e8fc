/*
 * Fades carrousel items by their position: RefreshItems maps each item to a CanvasGroup, adding
 * one when missing, and UpdateItem sets that group's alpha.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Framework.UI {

	public class CarrouselFade : CarrouselEffect{
		
		Dictionary<RectTransform, CanvasGroup> groups = new Dictionary<RectTransform, CanvasGroup>();

		[RangeValue(0, 5)][SerializeField][Inspect] float multiply = 1;
		[RangeValue(0.1f, 100)][SerializeField][Inspect] float power = 1;

		public override void RefreshItems(IList<RectTransform> items) {
			base.RefreshItems(items);
			groups.Clear();
			for (int i = 0; i < items.Count; i++) {
				CanvasGroup group = items [i].GetComponent<CanvasGroup>();
				if(group == null){
					group = items [i].gameObject.AddComponent<CanvasGroup>();
				}
				groups.Add(items[i], group);
			}
		}

		public override void UpdateItem(RectTransform item, float position){
			// Items absent from the last RefreshItems call are ignored.
			if(!groups.ContainsKey(item)){
				return;
			}

			position = Mathf.Abs(position);
			// Example: position -0.5, power 2, multiply 1 gives alpha 1 - 0.25 = 0.75.
			groups[item].alpha = 1 - Mathf.Pow(position, power) * multiply;
		}
	}
}
