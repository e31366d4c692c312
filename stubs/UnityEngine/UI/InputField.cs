// Stand-in for Unity UI (UnityEngine.UI.InputField): text kept to its line type, limit and content type, shown on its Text; onValueChanged and onEndEdit; focus state
// (Escape cancels an edit).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class InputField : Selectable, IPointerClickHandler, ISubmitHandler, IUpdateSelectedHandler
	{
		public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
		public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
		public enum CharacterValidation { None, Integer, Decimal, Alphanumeric, Name, EmailAddress }

		[Serializable] public class SubmitEvent : UnityEvent<string> { }
		[Serializable] public class OnChangeEvent : UnityEvent<string> { }

		[SerializeField] protected Text m_TextComponent;
		[SerializeField] protected Graphic m_Placeholder;
		[SerializeField] ContentType m_ContentType;
		[SerializeField] LineType m_LineType;
		[SerializeField] CharacterValidation m_CharacterValidation;
		[SerializeField] int m_CharacterLimit;
		[SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
		[SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
		[SerializeField] protected string m_Text = "";

		bool m_AllowInput;
		string m_TextBeforeEdit;

		public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; UpdateLabel(); } }
		public Graphic placeholder { get { return m_Placeholder; } set { m_Placeholder = value; UpdateLabel(); } }
		public int characterLimit { get { return m_CharacterLimit; } set { m_CharacterLimit = Math.Max(0, value); SetText(m_Text, true); } }
		public LineType lineType { get { return m_LineType; } set { m_LineType = value; SetText(m_Text, true); } }
		public ContentType contentType
		{
			get { return m_ContentType; }
			set
			{
				m_ContentType = value;
				switch (value)
				{
					case ContentType.IntegerNumber: case ContentType.Pin: m_LineType = LineType.SingleLine; m_CharacterValidation = CharacterValidation.Integer; break;
					case ContentType.DecimalNumber: m_LineType = LineType.SingleLine; m_CharacterValidation = CharacterValidation.Decimal; break;
					case ContentType.Alphanumeric: m_LineType = LineType.SingleLine; m_CharacterValidation = CharacterValidation.Alphanumeric; break;
					case ContentType.Name: m_LineType = LineType.SingleLine; m_CharacterValidation = CharacterValidation.Name; break;
					case ContentType.EmailAddress: m_LineType = LineType.SingleLine; m_CharacterValidation = CharacterValidation.EmailAddress; break;
					case ContentType.Custom: break;
					default: m_CharacterValidation = CharacterValidation.None; break;
				}
			}
		}
		public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
		public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public bool isFocused { get { return m_AllowInput; } }
		bool multiLine { get { return m_LineType != LineType.SingleLine; } }
		public string text { get { return m_Text; } set { SetText(value, true); } }

		protected void SetText(string value, bool sendCallback)
		{
			if (value == null) value = "";
			if (!multiLine) value = value.Replace("\n", "").Replace("\t", "");
			string t = "";
			if (m_CharacterValidation != CharacterValidation.None)
			{
				foreach (char ch in value)
				{
					if (m_CharacterLimit > 0 && t.Length >= m_CharacterLimit) break;
					char c = Validate(t, t.Length, ch);
					if (c != 0) t += c;
				}
			}
			else t = m_CharacterLimit > 0 && value.Length > m_CharacterLimit ? value.Substring(0, m_CharacterLimit) : value;
			if (t == m_Text) { UpdateLabel(); return; }
			m_Text = t;
			UpdateLabel();
			if (sendCallback) m_OnValueChanged.Invoke(m_Text);
		}

		// The character accepted at pos, or 0 when refused (integer, decimal, alphanumeric, name, email rules).
		protected char Validate(string text, int pos, char ch)
		{
			switch (m_CharacterValidation)
			{
				case CharacterValidation.Integer:
				case CharacterValidation.Decimal:
					if (ch >= '0' && ch <= '9') return ch;
					if (ch == '-' && pos == 0 && !text.Contains("-")) return ch;
					if ((ch == '.' || ch == ',') && m_CharacterValidation == CharacterValidation.Decimal && !text.Contains(".") && !text.Contains(",")) return ch;
					return (char)0;
				case CharacterValidation.Alphanumeric:
					return char.IsLetterOrDigit(ch) && ch < 128 ? ch : (char)0;
				case CharacterValidation.Name:
					if (char.IsLetter(ch)) return pos == 0 || text[pos - 1] == ' ' ? char.ToUpper(ch) : char.ToLower(ch);
					return (ch == ' ' || ch == '\'') && pos > 0 && text[pos - 1] != ' ' && text[pos - 1] != '\'' ? ch : (char)0;
				case CharacterValidation.EmailAddress:
					return char.IsLetterOrDigit(ch) || "@.!#$%&'*+-/=?^_`{|}~".IndexOf(ch) >= 0 ? ch : (char)0;
			}
			return ch;
		}

		void UpdateLabel()
		{
			if (m_TextComponent != null) m_TextComponent.text = m_ContentType == ContentType.Password || m_ContentType == ContentType.Pin ? new string('*', m_Text.Length) : m_Text;
			if (m_Placeholder != null) m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
		}

		protected override void OnEnable() { base.OnEnable(); SetText(m_Text, false); }
		protected override void OnDisable() { DeactivateInputField(); base.OnDisable(); }

		// Focus: typing goes to this field until it is deactivated, which sends onEndEdit.
		public void ActivateInputField()
		{
			if (m_TextComponent == null || !IsActive() || !IsInteractable()) return;
			m_AllowInput = true;
			m_TextBeforeEdit = m_Text;
		}
		public void DeactivateInputField()
		{
			if (!m_AllowInput) return;
			m_AllowInput = false;
			if (m_Placeholder != null) m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
			if (m_TextComponent != null && IsInteractable()) m_OnEndEdit.Invoke(m_Text);
		}

		public override void OnSelect(BaseEventData eventData) { base.OnSelect(eventData); ActivateInputField(); }
		public override void OnDeselect(BaseEventData eventData) { DeactivateInputField(); base.OnDeselect(eventData); }
		public virtual void OnPointerClick(PointerEventData eventData) { if (eventData.button == PointerEventData.InputButton.Left) ActivateInputField(); }
		// Escape while editing: the edit ends with the text it began with.
		public virtual void OnUpdateSelected(BaseEventData eventData)
		{
			if (!m_AllowInput || !Input.GetKeyDown(KeyCode.Escape)) return;
			SetText(m_TextBeforeEdit, true);
			DeactivateInputField();
		}
		public virtual void OnSubmit(BaseEventData eventData) { if (IsActive() && IsInteractable() && !isFocused) ActivateInputField(); }
	}
}
