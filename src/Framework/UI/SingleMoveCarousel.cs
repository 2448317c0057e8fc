using UnityEngine;
using UnityEngine.UI;

namespace Framework.UI {

	/// <summary>
	/// A carousel laid out in a scroll view, whose index can also be set from outside, sliding to
	/// it or at once.
	/// </summary>
	[RequireComponent(typeof(ScrollRect))]
	public class SingleMoveCarousel : Carousel {

		/// <summary>
		/// Takes these items; unless keepIndex is set, the first one becomes the current one.
		/// </summary>
		public void initCarousel(RectTransform[] items, bool keepIndex) {
			if (!keepIndex) {
				CurrentIndex = 0;
			}
			initCarousel(items);
		}

		public void ChangeCurrentIndex(int index, bool immediate) {
			MoveTo(index);
			if (immediate) {
				shownIndex = CurrentIndex;
				LayOut();
			}
		}

		public void ForceImmediateIndex(int index) {
			ChangeCurrentIndex(index, true);
		}
	}
}
