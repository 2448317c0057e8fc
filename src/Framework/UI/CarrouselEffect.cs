using System.Collections.Generic;
using UnityEngine;

namespace Framework.UI {

	/// <summary>
	/// A look that a carousel gives its items by their place: the carousel on the same object hands
	/// each effect its items when it is filled, then each item with its offset from the centred
	/// item, in items (0 centred, 1 one item to the right, -0.5 halfway to the left).
	/// </summary>
	public abstract class CarrouselEffect : MonoBehaviour {

		public virtual void RefreshItems(IList<RectTransform> items) {
		}

		public abstract void UpdateItem(RectTransform item, float position);
	}
}
