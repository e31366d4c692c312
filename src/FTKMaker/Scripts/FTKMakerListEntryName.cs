/*
 * Attribute that builds a list row label from a name, the row index, optionally the entry's type
 * name and an optional preview string.
 */
using System;
using System.Linq;
using System.Reflection;

public class FTKMakerListEntryName : Attribute
{
	public string m_EntryName;
	public bool m_ShowType;
	public string m_PreviewFunc;
	
	public FTKMakerListEntryName(string _entryName, bool _showType, string _previewFunc = null)
	{
		m_EntryName = _entryName;
		m_ShowType = _showType;
		m_PreviewFunc = _previewFunc;
	}
	
	public string GetListEntry(FTKDataUIInput _dataInput)
	{	
		object entry = _dataInput.m_ParentData.GetChildValue(_dataInput.m_ListComponent.Index);
		
		MethodInfo method = null;
		string s = string.Empty;
		if(!string.IsNullOrEmpty(m_PreviewFunc))
		{
			method = entry.GetType().GetMethod(m_PreviewFunc);
			// The preview method is looked up on the entry's runtime type, invoked with no
			// arguments, and its result is cast to string.
			s = (string)method.Invoke(entry, null);
		}
		
		if(m_ShowType)
		{
			if(string.IsNullOrEmpty(s))
			{
				// Example: name "Step", index 2, type Foo and no preview gives "Step 2: Foo".
				return string.Format("{0} {1}: {2}", m_EntryName, _dataInput.m_ListComponent.Index, entry.GetType().Name);
			}
			return string.Format("{0} {1}: {2} {3}", m_EntryName, _dataInput.m_ListComponent.Index, entry.GetType().Name, s);
		}
		
		if(string.IsNullOrEmpty(s))
		{
			return string.Format("{0} {1}", m_EntryName, _dataInput.m_ListComponent.Index);
		}
		return string.Format("{0} {1} {2}", m_EntryName, _dataInput.m_ListComponent.Index, s);
	}
}
