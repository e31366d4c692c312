using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace IOUI
{
	// A text shown in a panel over its object while the pointer is on it.
	public class Tooltip : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
	{
		public string m_Text;
		public GameObject m_Panel;
		public Text m_PanelText;

		// _replace: an existing tooltip of the object takes the text instead of a second one being added.
		public static Tooltip Construct(GameObject _target, string _text, bool _replace)
		{
			Tooltip tt = _replace ? _target.GetComponent<Tooltip>() : null;
			if (tt == null)
				tt = _target.AddComponent<Tooltip>();
			tt.SetText(_text);
			return tt;
		}

		public void SetText(string _text)
		{
			m_Text = _text;
			if (m_PanelText)
				m_PanelText.text = m_Text;
		}

		public void Show()
		{
			if (string.IsNullOrEmpty(m_Text))
				return;
			if (m_Panel == null)
			{
				m_Panel = new GameObject("Tooltip");
				m_Panel.transform.SetParent(transform, false);
				m_PanelText = m_Panel.AddComponent<Text>();
			}
			m_PanelText.text = m_Text;
			m_Panel.transform.SetAsLastSibling();
			m_Panel.SetActive(true);
		}

		public void Hide()
		{
			if (m_Panel)
				m_Panel.SetActive(false);
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
			Show();
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			Hide();
		}

		void OnDisable()
		{
			Hide();
		}
	}
}
