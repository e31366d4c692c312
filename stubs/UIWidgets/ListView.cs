// Stand-in for UIWidgets (ListView): a list of strings with a selected index; selecting raises OnSelectString.
using UnityEngine;
using UnityEngine.Events;

namespace UIWidgets
{
	public class ListView : MonoBehaviour
	{
		[System.Serializable]
		public class ListViewEvent : UnityEvent<int, string>
		{
		}

		ObservableList<string> m_DataSource;
		int m_SelectedIndex = -1;

		public ListViewEvent OnSelectString = new ListViewEvent();

		public ObservableList<string> DataSource
		{
			get
			{
				if (m_DataSource == null)
				{
					m_DataSource = new ObservableList<string>();
					m_DataSource.OnChange += ClampSelection;
				}
				return m_DataSource;
			}
			set
			{
				if (m_DataSource != null)
					m_DataSource.OnChange -= ClampSelection;
				m_DataSource = value;
				if (m_DataSource != null)
					m_DataSource.OnChange += ClampSelection;
				ClampSelection();
			}
		}

		public int SelectedIndex
		{
			get { return m_SelectedIndex; }
			set
			{
				int index = value >= 0 && value < DataSource.Count ? value : -1;
				if (index == m_SelectedIndex)
					return;
				m_SelectedIndex = index;
				if (index >= 0)
					OnSelectString.Invoke(index, DataSource[index]);
			}
		}

		void ClampSelection()
		{
			if (m_SelectedIndex >= DataSource.Count)
				m_SelectedIndex = -1;
		}
	}
}
