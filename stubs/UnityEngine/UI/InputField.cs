// Stand-in for UnityEngine.UI's InputField: keeps its text and raises its events; the player's `type` command edits it.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
		public class SubmitEvent : UnityEvent<string> { }
		public class OnChangeEvent : UnityEvent<string> { }

		[SerializeField] protected string m_Text = "";
		[SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
		[SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();

		public string text
		{
			get => m_Text;
			set
			{
				if ((value ??= "") == m_Text) return;
				m_Text = value;
				m_OnValueChanged.Invoke(m_Text);
			}
		}
		public SubmitEvent onEndEdit { get => m_OnEndEdit; set => m_OnEndEdit = value; }
		public OnChangeEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
	}
}
