// Stand-in for UnityEngine.UI's ScrollRect: keeps its content (no layout is computed, nothing scrolls).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour
	{
		[SerializeField] RectTransform m_Content;

		public RectTransform content { get => m_Content; set => m_Content = value; }

		public void StopMovement() { }
	}
}
