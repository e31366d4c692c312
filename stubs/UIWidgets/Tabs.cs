// Stand-in for UIWidgets (Tabs, Tab): a Button per tab; the selected tab's object is shown, the others hidden.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UIWidgets
{
	[Serializable]
	public class Tab
	{
		public string Name;
		public GameObject TabObject;
	}

	public class Tabs : MonoBehaviour
	{
		[SerializeField]
		Tab[] tabObjects = new Tab[0];
		[SerializeField]
		Transform buttonsContainer;

		public Tab[] TabObjects
		{
			get { return tabObjects; }
			set
			{
				tabObjects = value ?? new Tab[0];
				UpdateButtons();
				if (tabObjects.Length > 0)
					SelectTab(tabObjects[0].Name);
			}
		}

		void UpdateButtons()
		{
			if (buttonsContainer == null)
			{
				GameObject g = new GameObject("TabButtons");
				g.transform.SetParent(transform, false);
				buttonsContainer = g.transform;
			}
			while (buttonsContainer.childCount > 0)
			{
				Transform old = buttonsContainer.GetChild(0);
				old.SetParent(null);
				Destroy(old.gameObject);
			}
			foreach (Tab tab in tabObjects)
			{
				GameObject g = new GameObject(tab.Name);
				g.transform.SetParent(buttonsContainer, false);
				Button button = g.AddComponent<Button>();
				GameObject label = new GameObject("Text");
				label.transform.SetParent(g.transform, false);
				label.AddComponent<Text>().text = tab.Name;
				string name = tab.Name;
				button.onClick.AddListener(() => SelectTab(name));
			}
		}

		public void SelectTab(string name)
		{
			foreach (Tab tab in tabObjects)
			{
				if (tab.TabObject != null)
					tab.TabObject.SetActive(tab.Name == name);
			}
		}
	}
}
