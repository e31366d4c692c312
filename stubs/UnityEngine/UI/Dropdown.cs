// Stand-in for Unity UI (UnityEngine.UI.Dropdown): options, a value that fires onValueChanged, the caption, and a list of item toggles made from the template on Show.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Dropdown : Selectable, IPointerClickHandler, ISubmitHandler, ICancelHandler
	{
		[Serializable]
		public class OptionData
		{
			[SerializeField] string m_Text;
			[SerializeField] Sprite m_Image;
			public OptionData() { }
			public OptionData(string text) { m_Text = text; }
			public OptionData(Sprite image) { m_Image = image; }
			public OptionData(string text, Sprite image) { m_Text = text; m_Image = image; }
			public string text { get { return m_Text; } set { m_Text = value; } }
			public Sprite image { get { return m_Image; } set { m_Image = value; } }
		}

		[Serializable]
		public class OptionDataList
		{
			[SerializeField] List<OptionData> m_Options = new List<OptionData>();
			public List<OptionData> options { get { return m_Options; } set { m_Options = value; } }
		}

		[Serializable] public class DropdownEvent : UnityEvent<int> { }

		[SerializeField] RectTransform m_Template;
		[SerializeField] Text m_CaptionText;
		[SerializeField] Image m_CaptionImage;
		[SerializeField] Text m_ItemText;
		[SerializeField] Image m_ItemImage;
		[SerializeField] int m_Value;
		[SerializeField] OptionDataList m_Options = new OptionDataList();
		[SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();

		GameObject m_Dropdown;
		static readonly OptionData s_NoOptionData = new OptionData();

		public RectTransform template { get { return m_Template; } set { m_Template = value; } }
		public Text captionText { get { return m_CaptionText; } set { m_CaptionText = value; RefreshShownValue(); } }
		public Image captionImage { get { return m_CaptionImage; } set { m_CaptionImage = value; RefreshShownValue(); } }
		public Text itemText { get { return m_ItemText; } set { m_ItemText = value; } }
		public Image itemImage { get { return m_ItemImage; } set { m_ItemImage = value; } }
		public List<OptionData> options { get { return m_Options.options; } set { m_Options.options = value; RefreshShownValue(); } }
		public DropdownEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public int value
		{
			get { return m_Value; }
			set
			{
				if (value == m_Value || options.Count == 0) return;
				m_Value = Mathf.Clamp(value, 0, options.Count - 1);
				RefreshShownValue();
				m_OnValueChanged.Invoke(m_Value);
			}
		}

		protected override void Awake()
		{
			base.Awake();
			if (m_CaptionImage != null) m_CaptionImage.enabled = m_CaptionImage.sprite != null;
			if (m_Template != null) m_Template.gameObject.SetActive(false);
		}
		protected override void OnDisable() { DestroyList(); base.OnDisable(); }

		public void RefreshShownValue()
		{
			OptionData data = options.Count > 0 ? options[Mathf.Clamp(m_Value, 0, options.Count - 1)] : s_NoOptionData;
			if (m_CaptionText != null) m_CaptionText.text = data != null && data.text != null ? data.text : "";
			if (m_CaptionImage != null) { m_CaptionImage.sprite = data != null ? data.image : null; m_CaptionImage.enabled = m_CaptionImage.sprite != null; }
		}

		public void AddOptions(List<OptionData> options) { this.options.AddRange(options); RefreshShownValue(); }
		public void AddOptions(List<string> options) { foreach (string s in options) this.options.Add(new OptionData(s)); RefreshShownValue(); }
		public void AddOptions(List<Sprite> options) { foreach (Sprite s in options) this.options.Add(new OptionData(s)); RefreshShownValue(); }
		public void ClearOptions() { options.Clear(); m_Value = 0; RefreshShownValue(); }

		public virtual void OnPointerClick(PointerEventData eventData) { Show(); }
		public virtual void OnSubmit(BaseEventData eventData) { Show(); }
		public virtual void OnCancel(BaseEventData eventData) { Hide(); }

		// The object at the same path under the clone as 'original' is under the template.
		static T Counterpart<T>(Component original, Transform templateRoot, Transform cloneRoot) where T : Component
		{
			if (original == null || !original.transform.IsChildOf(templateRoot)) return null;
			string path = "";
			for (Transform t = original.transform; t != templateRoot; t = t.parent) path = path.Length == 0 ? t.name : t.name + "/" + path;
			Transform c = path.Length == 0 ? cloneRoot : cloneRoot.Find(path);
			return c != null ? c.GetComponent<T>() : null;
		}

		// Shows the list: a copy of the template named "Dropdown List" with one item toggle per option, the current one selected and the
		// items walked up and down; picking one sets value and hides it.
		public void Show()
		{
			if (!IsActive() || !IsInteractable() || m_Dropdown != null || m_Template == null) return;
			m_Dropdown = Instantiate(m_Template.gameObject, transform, false);
			m_Dropdown.name = "Dropdown List";
			m_Dropdown.SetActive(true);
			Toggle item = m_Dropdown.GetComponentInChildren<Toggle>(true);
			if (item == null) return;
			Text text = Counterpart<Text>(m_ItemText, m_Template, m_Dropdown.transform);
			Image image = Counterpart<Image>(m_ItemImage, m_Template, m_Dropdown.transform);
			Toggle prev = null;
			for (int i = 0; i < options.Count; i++)
			{
				int index = i;
				OptionData data = options[i];
				if (text != null) text.text = data.text;
				if (image != null) { image.sprite = data.image; image.enabled = data.image != null; }
				GameObject go = Instantiate(item.gameObject, item.transform.parent, false);
				go.name = "Item " + i + (data.text != null ? ": " + data.text : "");
				go.SetActive(true);
				Toggle toggle = go.GetComponent<Toggle>();
				toggle.isOn = i == m_Value;
				toggle.onValueChanged.AddListener(on => OnSelectItem(toggle, index));
				if (toggle.isOn) toggle.Select();
				if (prev != null)
				{
					Navigation up = prev.navigation, down = toggle.navigation;
					up.mode = down.mode = Navigation.Mode.Explicit;
					up.selectOnDown = up.selectOnRight = toggle;
					down.selectOnUp = down.selectOnLeft = prev;
					prev.navigation = up;
					toggle.navigation = down;
				}
				prev = toggle;
			}
			item.gameObject.SetActive(false);
		}
		void OnSelectItem(Toggle toggle, int index)
		{
			if (!toggle.isOn) toggle.isOn = true;
			value = index;
			Hide();
		}

		public void Hide() { DestroyList(); Select(); }
		void DestroyList() { if (m_Dropdown != null) { Destroy(m_Dropdown); m_Dropdown = null; } }
	}
}
