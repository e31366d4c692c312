// Stand-in for UIWidgets (Combobox): an InputField with a drop-down ListView of strings; picking an item fills the input.
using UnityEngine;
using UnityEngine.UI;

namespace UIWidgets
{
	public class Combobox : MonoBehaviour
	{
		[SerializeField]
		ListView listView;
		[SerializeField]
		Button toggleButton;
		[SerializeField]
		InputField input;
		[SerializeField]
		bool editable = true;

		[System.NonSerialized]
		public bool isComboboxInited;

		// The parts a prefab would hold are found among the children, or made.
		public ListView ListView
		{
			get
			{
				if (listView == null)
				{
					listView = GetComponentInChildren<ListView>(true);
					if (listView == null)
						listView = gameObject.AddComponent<ListView>();
				}
				return listView;
			}
			set { listView = value; }
		}

		public Button ToggleButton
		{
			get
			{
				if (toggleButton == null)
				{
					toggleButton = GetComponentInChildren<Button>(true);
					if (toggleButton == null)
					{
						GameObject g = new GameObject("ToggleButton");
						g.transform.SetParent(transform, false);
						toggleButton = g.AddComponent<Button>();
					}
				}
				return toggleButton;
			}
			set { toggleButton = value; }
		}

		InputField InputComponent
		{
			get
			{
				if (input == null)
				{
					input = GetComponent<InputField>();
					if (input == null)
						input = gameObject.AddComponent<InputField>();
				}
				return input;
			}
		}

		public bool Editable
		{
			get { return editable; }
			set
			{
				editable = value;
				InputComponent.interactable = value;
			}
		}

		public string InputValue
		{
			get { return InputComponent.text; }
			set { InputComponent.text = value; }
		}

		public virtual void Start()
		{
			if (isComboboxInited)
				return;
			isComboboxInited = true;
			ListView.OnSelectString.AddListener(SelectItem);
		}

		void SelectItem(int index, string item)
		{
			InputValue = item;
		}

		public void Clear()
		{
			ListView.DataSource.Clear();
			ListView.SelectedIndex = -1;
			InputValue = string.Empty;
		}
	}
}
