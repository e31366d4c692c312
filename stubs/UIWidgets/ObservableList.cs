// Stand-in for UIWidgets (ObservableList<T>): a list that raises OnChange/OnCollectionChange, once per BeginUpdate/EndUpdate batch.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UIWidgets
{
	public class ObservableList<T> : IList<T>
	{
		List<T> m_Items;
		int m_UpdateDepth;
		bool m_Changed;

		public event Action OnChange;
		public event Action OnCollectionChange;

		public ObservableList()
		{
			m_Items = new List<T>();
		}

		// observeItems: UIWidgets also listens to items that report their own changes; the game's items do not.
		public ObservableList(IEnumerable<T> items, bool observeItems = true)
		{
			m_Items = items != null ? new List<T>(items) : new List<T>();
		}

		public T this[int index]
		{
			get { return m_Items[index]; }
			set { m_Items[index] = value; Changed(); }
		}

		public int Count { get { return m_Items.Count; } }
		public bool IsReadOnly { get { return false; } }

		public void BeginUpdate()
		{
			m_UpdateDepth++;
		}

		public void EndUpdate()
		{
			if (m_UpdateDepth > 0)
				m_UpdateDepth--;
			if (m_UpdateDepth == 0 && m_Changed)
				Changed();
		}

		void Changed()
		{
			if (m_UpdateDepth > 0)
			{
				m_Changed = true;
				return;
			}
			m_Changed = false;
			if (OnCollectionChange != null)
				OnCollectionChange();
			if (OnChange != null)
				OnChange();
		}

		public void Add(T item)
		{
			m_Items.Add(item);
			Changed();
		}

		public void AddRange(IEnumerable<T> items)
		{
			m_Items.AddRange(items);
			Changed();
		}

		public void Insert(int index, T item)
		{
			m_Items.Insert(index, item);
			Changed();
		}

		public bool Remove(T item)
		{
			if (!m_Items.Remove(item))
				return false;
			Changed();
			return true;
		}

		public void RemoveAt(int index)
		{
			m_Items.RemoveAt(index);
			Changed();
		}

		public void Clear()
		{
			m_Items.Clear();
			Changed();
		}

		public bool Contains(T item) { return m_Items.Contains(item); }
		public int IndexOf(T item) { return m_Items.IndexOf(item); }
		public void CopyTo(T[] array, int arrayIndex) { m_Items.CopyTo(array, arrayIndex); }
		public IEnumerator<T> GetEnumerator() { return m_Items.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return m_Items.GetEnumerator(); }
	}
}
