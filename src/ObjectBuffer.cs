using System.Collections.Generic;
using UnityEngine;

// A pool of components: spawned objects are taken from the unused list (or created from the prefab when it is empty), retired ones are deactivated and kept for reuse.
public class ObjectBuffer<T> where T : Component
{
	public delegate void InitObject(T _obj);

	private T m_Prefab;
	private Transform m_Parent;
	private InitObject m_InitObject;
	private List<T> m_Unused = new List<T>();
	private List<T> m_Used = new List<T>();

	public ObjectBuffer(T _prefab, Transform _parent, int _count, InitObject _initObject = null)
	{
		m_Prefab = _prefab;
		m_Parent = _parent;
		m_InitObject = _initObject;
		for (int i = 0; i < _count; ++i)
		{
			T obj = Create();
			obj.gameObject.SetActive(false);
			m_Unused.Add(obj);
		}
	}

	private T Create()
	{
		T obj;
		if (m_Prefab != null)
		{
			obj = Object.Instantiate(m_Prefab);
		}
		else
		{
			GameObject go = new GameObject(typeof(T).Name);
			obj = go.AddComponent<T>();
		}
		if (m_Parent != null)
		{
			obj.transform.SetParent(m_Parent, false);
		}
		if (m_InitObject != null)
		{
			m_InitObject(obj);
		}
		return obj;
	}

	public T Spawn()
	{
		T obj;
		if (m_Unused.Count > 0)
		{
			obj = m_Unused[m_Unused.Count - 1];
			m_Unused.RemoveAt(m_Unused.Count - 1);
		}
		else
		{
			obj = Create();
		}
		m_Used.Add(obj);
		obj.gameObject.SetActive(true);
		return obj;
	}

	public void Retire(T _obj)
	{
		if (_obj == null)
		{
			return;
		}
		m_Used.Remove(_obj);
		_obj.gameObject.SetActive(false);
		if (!m_Unused.Contains(_obj))
		{
			m_Unused.Add(_obj);
		}
	}

	public void RetireAll()
	{
		List<T> used = new List<T>(m_Used);
		foreach (T obj in used)
		{
			Retire(obj);
		}
	}

	public List<T> GetUnused()
	{
		return m_Unused;
	}
}
