/*
 * Keeps the ordered list of progress dots and the single selected index. Each instance registers
 * itself as the static Instance when constructed. ChangeSection highlights only the dot at the new
 * index and raises SectionChanged, which other code uses to move a carousel. ClearList resets
 * everything before the dots are rebuilt.
 */
using System.Collections.Generic;
using Framework;
using UnityEngine;

namespace IXSARIA
{
	public class DotProgressManager : MonoBehaviour
	{
		private static DotProgressManager instance = null;
		private int index = -1;

		private List<DotProgress> dotList = new List<DotProgress>();

		public DotProgressManager() {
			instance = this;
		}

	public event IntEventHandler SectionChanged = null;

		public static DotProgressManager Instance {
			get {
				return instance;
			}
		}

		public void AddToList(DotProgress dot) {
			dotList.Add(dot);
		}

		public void ChangeStateFromClick(int index) {
			ChangeSection(index);
		}

		public void ChangeSection(int newState) {
			// Repeating the current index does nothing and raises no event. An index outside the
			// list deselects every dot but is still stored and reported.
			if (newState != index) {
				index = newState;
				for (int i = 0; i < dotList.Count; i++) {
					if (i == index) {
						dotList [i].ManageSelection(true);
					} else {
						dotList [i].ManageSelection(false);
					}
				}
				if (SectionChanged != null) {
					SectionChanged (this, index);
				}
			}
		}

		public void ClearList() {
			// Resetting to -1 makes the next ChangeSection with any valid index count as a change.
			dotList = new List<DotProgress>();
			index = -1;
		}
	}
}
