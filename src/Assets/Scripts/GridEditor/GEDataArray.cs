/*
 * A generic database component that keeps an array of entries of one GEDataBase type plus an
 * int-keyed index over them. The int key comes from GetIntFromID, which the base class only stubs
 * to log an error and return -1. Unless a subclass overrides it, every ID maps to -1. Awake builds
 * the index, and AddEntry and DeleteAtIndex keep the array and index in step. The grid-editor
 * methods read m_FieldInfoExtList: UpdateArrayFieldsMaxSizes, CalcColumnWidths and the
 * Update*Filters methods. So UpdateFieldInfoList has to run before them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;         // FieldInfo, PropertyInfo

namespace GridEditor
{
    /// <summary>
    /// The new() constraint lets AddEntry construct blank entries.
    /// </summary>
    public abstract class GEDataArray<T> : GEDataArrayBase where T : GEDataBase, new()
    {
        /// <summary>
        /// Row storage. Position here is the row index used by GetEntryByIndex, IsContainID2 and
        /// DeleteAtIndex.
        /// </summary>
        public T[] m_Array;

        /// <summary>
        /// Maps GetIntFromID(m_ID) to the entry. It stays null until MakeIndex runs. Entries with
        /// equal int keys overwrite each other.
        /// </summary>
        [HideInInspector]
        public Dictionary<int, T> m_Dictionary;


        //Added 6-2-14
        //Get a DB entry by int
        public T GetEntryByInt(int _i)
        {
            // Returns null when there is no index, when _i is negative (after logging), or when
            // the key is absent. The KeyNotFoundException is caught and dropped.
            if(m_Dictionary != null)
            try
            {
                if( _i >= 0)
                {
                    return m_Dictionary[_i];
                }
                else
                {
                    Debug.LogFormat("'{0}' not found in '{1}'", _i, GetType().ToString());
                    return null;
                }
            }
            catch (KeyNotFoundException)
            {
            }
            return null;
        }
        /// <summary>
        /// Uses the int index when the ID maps to a non-negative int. If that finds nothing, it
        /// falls back to a linear scan by string. With the base stub the int is -1, so every call
        /// scans m_Array.
        /// </summary>
        public T GetEntryByStringID(string _id)
        {
            int i = GetIntFromID(_id);
            if (i >= 0)
            {
                T ret = GetEntryByInt(i);
                if(ret == null)
                {
                    foreach (T entry in m_Array)
                    {
                        if (entry.m_ID == _id)
                        {
                            return entry;
                        }
                    }
                }
                return ret;
            }
            else
            {
                foreach (T entry in m_Array)
                {
                    if (entry.m_ID == _id)
                    {
                        return entry;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Direct array access by position, with no range check.
        /// </summary>
        public T GetEntryByIndex(int _index)
        {
            return m_Array[_index];
        }
        void OnValidate() //just for debugging.
        {
        }
        //8-31-16, Hack for scripting
        public override bool VerifyDB()
        {
            // Reports the data as valid without checking anything.
            return true;
        }
        /// <summary>
        /// Reflects the columns again from T and rebuilds the lookup keyed by full name, such as
        /// "\Item\Dims\X".
        /// </summary>
        public override void UpdateFieldInfoList()
        {
            System.Type ty = GetDataType();
            m_FieldInfoExtList = FieldInfoExt.GetFieldsExt(ty);
            m_FieldInfoExtLookup = new Dictionary<string, FieldInfoExt>();
            foreach (var info in m_FieldInfoExtList)
            {
                m_FieldInfoExtLookup[info.m_FullName] = info;
            }
        }
        /// <summary>
        /// Linear search by full column name. Returns null when no entry matches.
        /// </summary>
        public override ArrayFieldInfo GetArrayFieldInfo(string _fullfieldName)
        {
            foreach(var info in m_ArrayFieldInfos)
            {
                if( info.m_FullFieldName == _fullfieldName)
                {
                    return info;
                }
            }
            return null;
        }
        
        //Returns whether a new array size is bigger than the stored one, or the list of array fields changed.
        public override bool UpdateArrayFieldsMaxSizes()
        {
            // Records, for each array column, the longest array found across all entries, and
            // drops records whose column no longer exists. Returns true if a column was added or
            // removed, or if a column's longest array grew.
            if (m_ArrayFieldInfos == null)
                m_ArrayFieldInfos = new List<ArrayFieldInfo>();

            bool ret = false;
            foreach (FieldInfoExt fieldInfo in m_FieldInfoExtList)
            {
                // Array-typed columns are the only ones tracked here.
                if (fieldInfo.m_FieldInfo.FieldType.BaseType == typeof(System.Array))
                {
                    ArrayFieldInfo afi = GetArrayFieldInfo(fieldInfo.m_FullName);
                    int prevArraySize = 0;
                    if (afi != null)
                    {
                        prevArraySize = afi.m_MaxArraySize;
                    }
                    //Find the max Array size in columns
                    int newArraySize = 0;
                    if (m_Array != null)
                    {
                        if (m_Array.Length > 0)
                        {
                            for (int entryIndex = 0; entryIndex < m_Array.Length; ++entryIndex)
                            {
                                object rootObject = fieldInfo.GetObject(m_Array[entryIndex]);
                                // Reads the array from the entry's owning object, and a null array
                                // counts as length 0. For example, lengths 2, null and 5 give
                                // newArraySize 5.
                                Array dataArray = (Array)fieldInfo.m_FieldInfo.GetValue(rootObject);
                                int arrayLen = 0;
                                if (dataArray != null)
                                {
                                    arrayLen = dataArray.Length;
                                }
                                newArraySize = Mathf.Max(newArraySize, arrayLen);
                            }
                        }
                    }
                    {
                        //create the ArrayFieldInfo if missing
                        if (afi == null)
                        {   //We don't care if newSize is zero at this point.
                            // A newly seen array column always reports a change, even when every
                            // entry's array is empty.
                            ret = true;
                            m_ArrayFieldInfos.Add(new ArrayFieldInfo(fieldInfo.m_FullName, newArraySize, true, 100));
                        }
                        else
                        {
                            // Shrinking is stored but not reported. For example, prev 5 and new 3
                            // leaves ret unchanged and stores 3.
                            ret |= newArraySize > prevArraySize;
                            afi.m_MaxArraySize = newArraySize;
                        }
                    }
                }
            }
            //Clean up the array if some columns have been deleted.
            List<ArrayFieldInfo> removeList = new List<ArrayFieldInfo>();
            // Stale records are gathered first and removed afterwards, because removing from a
            // List while enumerating it throws.
            foreach(var arrayFieldInfo in m_ArrayFieldInfos)
            {
                bool found = false;
                //Find the matching fieldInfo in m_FieldInfoExtList
                foreach (FieldInfoExt fieldInfo in m_FieldInfoExtList)
                {
                    if (fieldInfo.m_FullName == arrayFieldInfo.m_FullFieldName)
                    {
                        found = true;
                        break;
                    }
                }
                if( !found )
                {
                    removeList.Add(arrayFieldInfo);
                }
            }
            if( removeList.Count > 0)
            {
                ret = true;
                foreach( var r in removeList)
                {
                    m_ArrayFieldInfos.Remove(r);
                }
            }

            return ret;
        }
        public override void CalcColumnWidths()
        {
            // Widths are reset only when the column count changes. Then every column, including
            // previously sized ones, goes back to 100.
            bool recalc = false;
            if (m_ColumnWidths == null)
            {
                recalc = true;
            }
            else if (m_FieldInfoExtList.Count != m_ColumnWidths.Length)
            {
                recalc = true;
            }
            if (recalc)
            {
                m_ColumnWidths = new int[m_FieldInfoExtList.Count];
                for (int i = 0; i < m_ColumnWidths.Length; ++i)
                {
                    m_ColumnWidths[i] = 100;
                }
            }
        }
        public override void UpdateEnumFilters()
        {
            // Rebuilt from scratch each call. Each filter attribute instance is stamped with its
            // column's full name before it is collected.
            m_EnumFilters = new List<EnumFilter>();
            foreach (FieldInfoExt fe in m_FieldInfoExtList)
            {
                foreach (EnumFilter ef in fe.m_EnumFilters)
                {
                    ef.m_EnumFieldName = fe.m_FullName;
                    m_EnumFilters.Add(ef);
                }
            }
        }
        public override void UpdateIntValFilters()
        {
            // Same rebuild as UpdateEnumFilters, but for int value filters.
            m_IntValFilters = new List<IntValFilter>();
            foreach (FieldInfoExt fe in m_FieldInfoExtList)
            {
                foreach (IntValFilter ef in fe.m_IntValFilters)
                {
                    ef.m_IntFieldName = fe.m_FullName;
                    m_IntValFilters.Add(ef);
                }
            }
        }
        public override void UpdateObjectFilters()
        {
            // Same rebuild again, for object filters.
            m_ObjectFilters = new List<ObjectFilter>();
            foreach (FieldInfoExt fe in m_FieldInfoExtList)
            {
                foreach (ObjectFilter of in fe.m_ObjectFilters)
                {
                    of.m_ObjectFieldName = fe.m_FullName;
                    m_ObjectFilters.Add(of);
                }
            }
        }
        public override object[] GetArray()
        {
            // Returns the live T[] as object[] through array covariance. Storing a non-T element
            // into it throws ArrayTypeMismatchException.
            return m_Array;
        }
        public int GetCount()
        {
            return m_Array.Length;
        }

        public string GetID(int _i)
        {
            return m_Array[_i].m_ID;
        }
        public override void SetArray(object[] _arr)
        {
            // Builds a new T[] and casts each element, which throws InvalidCastException for a
            // wrong type. m_Dictionary is left as it was.
            m_Array = new T[_arr.Length];
            for (int i = 0; i < _arr.Length; ++i)
            {
                m_Array[i] = (T)_arr[i];
            }
        }

        public override Type GetDataType()
        {
            return typeof(T);
        }
        public override Type GetComponentType()
        {
            // Returns the generic base type, not the concrete subclass.
            return typeof(GEDataArray<T>);
        }

        public virtual void Awake()
        {
            // IsIndex is always true, so every Awake builds the index from the serialized array.
            if (IsIndex())
            {
                MakeIndex();
            }
        }
        public bool IsIndex()
        {
            return true;
        }
        public void MakeIndex()
        {
            // Replaces any previous index. With the base GetIntFromID every entry keys to -1, so
            // only the last entry is kept.
            m_Dictionary = new Dictionary<int, T>(m_Array.Length);
            foreach (var item in m_Array)
            {
                m_Dictionary[GetIntFromID(item.m_ID)] = item;
            }
        }
        public override void CheckAndMakeIndex()
        {
            // Builds the index only if none exists yet. An existing index is not refreshed.
            if (IsIndex() && m_Dictionary == null)
                MakeIndex();
        }
        public override bool IsContainInt(int _i)
        {
            // Returns false whenever no index has been built, even if the array holds the key.
            if (m_Dictionary != null)
            {
                return m_Dictionary.ContainsKey(_i);
            }
            return false;
        }
        public override bool IsContainID(string _id)
        {
            if (m_Dictionary != null)
            {
                // With an index, a negative int returns false without scanning the array. Without
                // an index, the array is scanned by string.
                int _i = GetIntFromID(_id);
                if (_i >= 0)
                {
                    return m_Dictionary.ContainsKey(_i);
                }
                else
                {
                    return false;
                }
            }
            else
            {
                for (int i = 0; i < m_Array.Length; ++i)
                {
                    if (m_Array[i].m_ID == _id)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Reports whether any row other than _index already uses _id. For example, IDs [a, b, a]
        /// with _id a and _index 0 return true because of row 2.
        /// </summary>
        public override bool IsContainID2(string _id, int _index)
        {
            bool ret = false;
            for (int i = 0; i < m_Array.Length; ++i)
            {
                if (i != _index && m_Array[i].m_ID == _id)
                {
                    ret = true;
                    break;
                }
            }
            return ret;
        }
        public override void AddEntry(string _id)
        {
            // Grows the array by one, copying the old entries and appending a new T with the given
            // ID. Duplicate IDs are not checked here.
            T[] newArray = new T[m_Array.Length + 1];
            int j = 0;
            foreach (var entry in m_Array)
            {
                newArray[j++] = entry;
            }

            //add new entry
            newArray[j] = new T();
            newArray[j].m_ID = _id;

            m_Array = newArray;
            // The new entry is added to the index only if an index already exists. Its key
            // overwrites any entry with the same int.
            if (m_Dictionary != null)
                m_Dictionary[GetIntFromID(_id)] = newArray[j];

        }
        /// <summary>
        /// Copies every row except _index into an array one shorter. An out-of-range _index
        /// overruns the new array, and an empty array gives a negative length. Both throw.
        /// </summary>
        public override void DeleteAtIndex(int _index)
        {
            //Resize...
            T[] newArray = new T[m_Array.Length - 1];
            int j = 0;
            int i = 0;
            foreach (var entry in m_Array)
            {
                if (i != _index)
                {
                    newArray[j++] = entry;
                }
                i++;
            }

            m_Array = newArray;
            // Rebuilds the whole index rather than removing one key.
            if (m_Dictionary != null)
                MakeIndex();
        }


        /// <summary>
        /// For each column carrying a Calculated attribute, calls the named public method on the
        /// column's owning object in every entry and stores the result in that column. The columns
        /// are reflected fresh here instead of read from m_FieldInfoExtList.
        /// </summary>
        protected void ResetToCalculateValues()
        {
            System.Type ty = GetDataType();
            List<FieldInfoExt> list = FieldInfoExt.GetFieldsExt(ty);
            foreach (var field in list)
            {
                Calculated c = null;
                foreach (var att in field.m_Atts)
                {
                    if (att is Calculated)
                    {
                        c = (Calculated)att;
                        break;
                    }
                }
                if (c != null)
                {
                    // For a top-level field the path is null, so the method is looked up on T
                    // itself.
                    System.Type currentTy = field.GetParentType(ty);
                    MethodInfo mi = currentTy.GetMethod(c.m_FuncName);
                    if (mi != null)
                    {
                        //For each Database
                        foreach (var entry in m_Array)
                        {
                            object rootEntry = entry;
                            object node1 = field.GetObject(rootEntry);  // object that has field

                            // Invokes with no arguments, so the method must take no parameters.
                            // Its return value must fit the field's type for SetValue to succeed.
                            object ret = mi.Invoke(node1, null);
                            field.m_FieldInfo.SetValue(node1, ret); // field.object = calc val
                        }
                    }
                }
            }
        }

    }
}
