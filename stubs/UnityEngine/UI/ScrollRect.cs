// Stand-in for UnityEngine.UI's ScrollRect: keeps its content and scroll position (no layout is computed).
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour
	{
		public class ScrollRectEvent : UnityEvent<Vector2> { }

		[SerializeField] RectTransform m_Content;
		[SerializeField] RectTransform m_Viewport;
		[SerializeField] bool m_Horizontal = true;
		[SerializeField] bool m_Vertical = true;
		[SerializeField] bool m_Inertia = true;
		[SerializeField] float m_DecelerationRate = 0.135f;
		[SerializeField] Vector2 m_NormalizedPosition;
		[SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
		Vector2 m_Velocity;

		public RectTransform content { get => m_Content; set => m_Content = value; }
		public RectTransform viewport { get => m_Viewport; set => m_Viewport = value; }
		public bool horizontal { get => m_Horizontal; set => m_Horizontal = value; }
		public bool vertical { get => m_Vertical; set => m_Vertical = value; }
		public bool inertia { get => m_Inertia; set => m_Inertia = value; }
		public float decelerationRate { get => m_DecelerationRate; set => m_DecelerationRate = value; }
		public Vector2 velocity { get => m_Velocity; set => m_Velocity = value; }
		public ScrollRectEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

		// 0 is the left / bottom end, 1 the right / top end.
		public Vector2 normalizedPosition
		{
			get => m_NormalizedPosition;
			set
			{
				if (value == m_NormalizedPosition) return;
				m_NormalizedPosition = value;
				m_OnValueChanged.Invoke(value);
			}
		}
		public float horizontalNormalizedPosition
		{
			get => m_NormalizedPosition.x;
			set => normalizedPosition = new Vector2(value, m_NormalizedPosition.y);
		}
		public float verticalNormalizedPosition
		{
			get => m_NormalizedPosition.y;
			set => normalizedPosition = new Vector2(m_NormalizedPosition.x, value);
		}

		public void StopMovement() => m_Velocity = Vector2.zero;
	}
}
