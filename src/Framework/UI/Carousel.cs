using System;
using UnityEngine;

namespace Framework.UI {

	/// <summary>
	/// Lays its items out in a row, one item width apart, around the current item, and slides the
	/// row when the current item changes. onValueChange is raised with the new index on each change.
	/// The CarrouselEffect components on the same object shape each item by its place.
	/// </summary>
	public class Carousel : MonoBehaviour {

		// How fast the row slides to the current item.
		const float ITEMS_PER_SECOND = 4f;

		public int CurrentIndex;

		public Action<int> onValueChange;

		protected RectTransform[] items = new RectTransform[0];

		// The index the row is centred on; it follows CurrentIndex.
		protected float shownIndex;

		/// <summary>
		/// Takes these items, keeping CurrentIndex (brought within them), and centres the row on it.
		/// </summary>
		public void initCarousel(RectTransform[] items) {
			this.items = items;
			CurrentIndex = Mathf.Clamp(CurrentIndex, 0, Mathf.Max(0, items.Length - 1));

			foreach (CarrouselEffect effect in GetComponents<CarrouselEffect>()) {
				effect.RefreshItems(items);
			}

			shownIndex = CurrentIndex;
			LayOut();
		}

		public int GetSize() {
			return items.Length;
		}

		public void GoToNext() {
			MoveTo(CurrentIndex + 1);
		}

		public void GoToPrevious() {
			MoveTo(CurrentIndex - 1);
		}

		/// <summary>
		/// The component of that type on the item at that index.
		/// </summary>
		public T GetComponent<T>(int index) {
			return items[index].GetComponent<T>();
		}

		/// <summary>
		/// Makes the item at that index the current one; an index outside the items, or the
		/// current one, changes nothing.
		/// </summary>
		protected void MoveTo(int index) {
			if (index < 0 || index >= items.Length || index == CurrentIndex) {
				return;
			}

			CurrentIndex = index;
			if (onValueChange != null) {
				onValueChange(CurrentIndex);
			}
		}

		void Update() {
			if (shownIndex != CurrentIndex) {
				shownIndex = Mathf.MoveTowards(shownIndex, CurrentIndex, ITEMS_PER_SECOND * Time.deltaTime);
				LayOut();
			}
		}

		protected void LayOut() {
			CarrouselEffect[] effects = GetComponents<CarrouselEffect>();
			for (int i = 0; i < items.Length; i++) {
				RectTransform item = items[i];
				float position = i - shownIndex;
				item.anchoredPosition = new Vector2(position * item.rect.width, item.anchoredPosition.y);

				foreach (CarrouselEffect effect in effects) {
					effect.UpdateItem(item, position);
				}
			}
		}
	}
}
