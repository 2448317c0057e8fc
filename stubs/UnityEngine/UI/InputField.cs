// Stand-in for UnityEngine.UI's InputField: keeps its text and raises its events; the player's `type` command edits it.
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
		public class SubmitEvent : UnityEvent<string> { }
		public class OnChangeEvent : UnityEvent<string> { }

		[SerializeField] protected string m_Text = "";
		[SerializeField] int m_CharacterLimit;
		[SerializeField] Text m_TextComponent;
		[SerializeField] Graphic m_Placeholder;
		[SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
		[SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();

		public string text { get => m_Text; set => SetText(value); }
		// 0 means no limit.
		public int characterLimit { get => m_CharacterLimit; set { m_CharacterLimit = Mathf.Max(0, value); SetText(m_Text); } }
		public Text textComponent { get => m_TextComponent; set { m_TextComponent = value; ShowText(); } }
		public Graphic placeholder { get => m_Placeholder; set { m_Placeholder = value; ShowText(); } }
		public SubmitEvent onEndEdit { get => m_OnEndEdit; set => m_OnEndEdit = value; }
		public OnChangeEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }

		void SetText(string value)
		{
			value ??= "";
			if (m_CharacterLimit > 0 && value.Length > m_CharacterLimit) value = value.Substring(0, m_CharacterLimit);
			if (value == m_Text) return;
			m_Text = value;
			ShowText();
			m_OnValueChanged.Invoke(m_Text);
		}

		// The text shows in the text component; the placeholder only while the field is empty.
		void ShowText()
		{
			if (m_TextComponent != null) m_TextComponent.text = m_Text;
			if (m_Placeholder != null) m_Placeholder.enabled = m_Text.Length == 0;
		}
	}
}
