/*
 * Draws one progress dot: a tinted image, a selection highlight, and at most one overlay mark
 * (exclamation, question or check). Awake hides all the overlays. SetDotState then picks the color
 * and mark from the mission flags, and ManageSelection toggles the highlight.
 */
using UnityEngine;
using UnityEngine.UI;

namespace IXSARIA
{
	public class DotProgress : MonoBehaviour
	{
		[SerializeField]
		private Image dot = null;
		[SerializeField]
		private GameObject selected = null;
		[SerializeField]
		private GameObject exclamationMark = null;
		[SerializeField]
		private GameObject questionMark = null;
		[SerializeField]
		private GameObject checkMark = null;

		public static Color QUESTION_MARK_COLOR = new Color(0f, 0.99215686f, 0.39607844f, 1f);
		public static Color EXCLAMATION_MARK_COLOR = new Color(0.93333334f, 0.015686275f, 0.23137255f, 1f);
		public static Color LOCKED_COLOR = new Color(0.12156863f, 0.6313726f, 0.7764706f, 1f);
		public static Color NORMAL_COLOR = Color.white;

		public void Awake() {
			selected.SetActive(false);
			exclamationMark.SetActive(false);
			questionMark.SetActive(false);
			checkMark.SetActive(false);
		}

		/// <summary>
		/// Flags are checked in order: locked, then boss, then reward, and only the first true one
		/// sets the color. A locked dot keeps its marks as they were, and a dot with none of the
		/// three flags keeps its current color. For example, isLocked=false, isBossFight=true,
		/// isReward=true gives the exclamation color and mark, and the reward flag is ignored.
		/// </summary>
		public void SetDotState(bool isLocked, bool isCleared, bool isBossFight, bool isReward) {
			if (isLocked) {
				dot.color = LOCKED_COLOR;
			} else if (isBossFight) {
				dot.color = EXCLAMATION_MARK_COLOR;
				exclamationMark.SetActive(true);
				questionMark.SetActive(false);
				checkMark.SetActive(false);
			} else if (isReward) {
				dot.color = QUESTION_MARK_COLOR;
				exclamationMark.SetActive(false);
				questionMark.SetActive(true);
				checkMark.SetActive(false);
			}

			// Cleared wins over any mark chosen above, but the color stays. A locked, cleared dot
			// therefore shows the check in the locked color.
			if (isCleared) {
				exclamationMark.SetActive(false);
				questionMark.SetActive(false);
				checkMark.SetActive(true);
			}
		}

		public void ManageSelection(bool selected) {
			this.selected.SetActive(selected);
		}
	}
}
