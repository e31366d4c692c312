/*
 * Non-generic base that lets TableManager and the editor handle any database component without
 * knowing its entry type. It holds the editor's per-database state (column widths, array column
 * records, filter lists and the column lookup) and declares the operations GEDataArray<T>
 * implements. m_FieldInfoExtList is not serialized, so after loading it is empty until
 * UpdateFieldInfoList runs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;         // FieldInfo, PropertyInfo

using GridEditor;

public abstract class GEDataArrayBase : MonoBehaviour
{
    //Column Header Sizes
    public int[] m_ColumnWidths;
    //Array editors Lengths.
    [Serializable]
    public class ArrayFieldInfo
    {
        /// <summary>
        /// Matches a FieldInfoExt.m_FullName. UpdateArrayFieldsMaxSizes drops records whose name
        /// matches no current column.
        /// </summary>
        public string m_FullFieldName;
        public int m_MaxArraySize;      //4-27-15, these really don't do anything anymore, but they are still serialized.
        public int m_ColumnWidth;
        public bool m_IsArrayOpen;
        public ArrayFieldInfo(string _fullFieldName, int _maxArraySize, bool _isOpen, int _columnWidth)
        {
            m_FullFieldName = _fullFieldName;
            m_MaxArraySize = _maxArraySize;
            m_IsArrayOpen = _isOpen;
            m_ColumnWidth = _columnWidth;
        }
    }

    //Filters.
    public List<ArrayFieldInfo> m_ArrayFieldInfos;
    public List<EnumFilter> m_EnumFilters;
    public List<IntValFilter> m_IntValFilters;
    public List<ObjectFilter> m_ObjectFilters;

    /// <summary>
    /// Keyed by full column name and rebuilt by UpdateFieldInfoList.
    /// </summary>
    public Dictionary<string, FieldInfoExt> m_FieldInfoExtLookup;

    //Ths is not needed once recalced.
    [NonSerialized]
    public List<FieldInfoExt> m_FieldInfoExtList;

    public abstract void UpdateFieldInfoList();
    public abstract Type GetDataType();
    public abstract Type GetComponentType();
    public abstract object[] GetArray();
    public abstract void SetArray(object[] _arr);
    public abstract void CalcColumnWidths();
    public abstract bool UpdateArrayFieldsMaxSizes();
    public abstract void UpdateEnumFilters();
    public abstract void UpdateIntValFilters();
    public abstract void UpdateObjectFilters();
    public abstract ArrayFieldInfo GetArrayFieldInfo(string _fieldName);
    public abstract bool IsContainInt(int _i);
    public abstract bool IsContainID(string _id);
    public abstract bool IsContainID2(string _id, int _index);
    public abstract void AddEntry(string _id);
    public abstract void DeleteAtIndex(int _index);
    public abstract bool VerifyDB();
    public abstract void CheckAndMakeIndex();
    /// <summary>
    /// The default logs an error and returns -1. The lookups treat a negative result as having no
    /// int key and fall back to string scans.
    /// </summary>
    virtual public int GetIntFromID(string _id)
    {
        Debug.LogError("Should Not be called.");
        return -1;
    }
}
