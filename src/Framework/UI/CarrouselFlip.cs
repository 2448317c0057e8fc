/*
 * Rotates each carrousel item about its X axis according to its position.
 */
using UnityEngine;

namespace Framework.UI {
	public class CarrouselFlip : CarrouselEffect {
		
		[RangeValue(0, 5)][SerializeField][Inspect] float multiply = 1;
		[RangeValue(0.1f, 10)][SerializeField][Inspect] float power = 1;

		public override void UpdateItem(RectTransform item, float position)
		{
			// The sign is reapplied after the power, so both sides mirror: position -1, multiply
			// 1, power 2 gives -90 degrees.
			item.localRotation = Quaternion.Euler(Mathf.Sign(position * multiply) * Mathf.Pow(Mathf.Abs(position * multiply), power) * 90, 0, 0);
		}

	}
}
