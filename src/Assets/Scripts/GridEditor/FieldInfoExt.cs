/*
 * Flattens a data type's public instance fields, by reflection, into a list of leaf columns. Each
 * column holds the chain of fields from the root entry to the object that owns it, and a
 * backslash-joined full name. It also holds the field's attributes, its filter attributes and the
 * property pages it appears on. GetFieldsExt starts the recursion with no path, then moves the
 * m_ID column to index 0. To read or write a column, call GetObject on a root entry first, then
 * use m_FieldInfo on the object it returns.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;         // FieldInfo, PropertyInfo
using System;

namespace GridEditor
{
    //------------------------------------------------
    //5-5 New styles
    // class for holding FieldInfo (added for enums 5-5)
    [System.Serializable]
    public struct FieldInfoExt
    {
        public string m_FullName;               //  Full \Item\Dims\X
        //added 10/28, List of inspector properties that apply to this column. If none it shows up on all inspector pages.
        public List<string> m_Pages;
        // list from the parent to the most current field info
        public List<FieldInfo> m_FieldInfoExt;  //  i.e. Item, Dims, X

        public FieldInfo m_FieldInfo;           //  X
        public object[] m_Atts;                 //  [Calculated, Enum....]

        // added for filters
        public EnumFilter[] m_EnumFilters;
        /// <summary>
        /// Read from the leaf field's attributes. Each EnumFilterIf's field name is rewritten in
        /// GetFieldRecur to a full path under the same parent.
        /// </summary>
        public EnumFilterIf[] m_EnumFilterIfs;
        public IntValFilter[] m_IntValFilters;
        public ObjectFilter[] m_ObjectFilters;

        //Gets the object to be updated from the root
        public object GetObject(object rootObject)
        {
            // A null path means the leaf sits directly on the root entry.
            if (m_FieldInfoExt == null)
                return rootObject;

            object curObj = rootObject;
            foreach(var field in m_FieldInfoExt)
            {
                // Each step reads the next nested value. For a path of Item then Dims, this
                // returns rootObject.Item.Dims.
                curObj = field.GetValue(curObj);
            }

            return curObj;
        }
        //Get the Type of the Parent from the
        public Type GetParentType(Type rootType)
        {
            if (m_FieldInfoExt == null)
                return rootType;

            // The last path field's type owns the leaf. For the path Item, Dims, this returns the
            // declared type of Dims. With no path it is the root type.
            int i = m_FieldInfoExt.Count - 1;
            return m_FieldInfoExt[i].FieldType;
        }
        /// <summary>
        /// Covers primitives, enums, string, decimal and UnityEngine.Object subclasses. These are
        /// shown as one column and never expanded.
        /// </summary>
        static public bool IsSimple(Type type)
        {
            return type.IsPrimitive
              || type.IsEnum 
              || type.Equals(typeof(string))
              || type.Equals(typeof(decimal))
                || type.IsSubclassOf(typeof(UnityEngine.Object));
        }

        /// <summary>
        /// Leaf columns are simple types plus Color and AkEventID fields. Any other field type is
        /// recursed into as nested members.
        /// </summary>
        static public bool IsLeaveType(FieldInfo _finfo)
        {
            return IsSimple(_finfo.FieldType)
                    || _finfo.FieldType == typeof(UnityEngine.Color)
                    || _finfo.FieldType == typeof(AkEventID)
                    || _finfo.FieldType.IsSubclassOf(typeof(UnityEngine.Object))
                    ;
        }

        /// <summary>
        /// Walks each public instance field of ty. Leaves are added to _list, and every other field
        /// is recursed into with the path extended by that field. A leaf's pages are its own
        /// PropertyPage names, then the names passed in from the field directly containing it, each
        /// kept once. Pages on fields further up the chain are not passed down.
        /// </summary>
        static public void GetFieldRecur(Type ty, List<FieldInfoExt> _list, List<FieldInfo> _path, List<string> _parentProps)
        {
            //member_info is exact property
            FieldInfo[] myFieldInfo = ty.GetFields(BindingFlags.Public | BindingFlags.Instance);
            foreach (var info in myFieldInfo)
            {
                object[] ppage = info.GetCustomAttributes(typeof(PropertyPage), false);

                //Leave Type
                if (IsLeaveType(info) || (info.FieldType.BaseType == typeof(System.Array) && IsSimple(info.FieldType.GetElementType())))
                {
                    FieldInfoExt f = new FieldInfoExt();
                    // construct names
                    string fullName = string.Empty;
                    if (_path != null)
                    {
                        foreach (var path in _path)
                        {
                            // Example: with the path Item, Dims and a leaf X, the prefix becomes
                            // "\Item\Dims\", giving "\Item\Dims\X". A top-level ID gives "\m_ID".
                            fullName += "\\" + path.Name;
                        }
                    }
                    fullName += "\\";
                    f.m_FullName = fullName + info.Name;

                    // Sibling leaves share this path list instance. It does not change afterwards,
                    // because the recursive branch copies the path before appending.
                    f.m_FieldInfoExt = _path;
                    f.m_FieldInfo = info;
                    f.m_Atts = info.GetCustomAttributes(typeof(System.Attribute), false);
                    f.m_EnumFilters = (EnumFilter[])info.GetCustomAttributes(typeof(EnumFilter), false);
                    f.m_EnumFilterIfs = (EnumFilterIf[])info.GetCustomAttributes(typeof(EnumFilterIf), false);
                    f.m_IntValFilters = (IntValFilter[])info.GetCustomAttributes(typeof(IntValFilter), false);
                    f.m_ObjectFilters = (ObjectFilter[])info.GetCustomAttributes(typeof(ObjectFilter), false);
                    foreach (var filterif in f.m_EnumFilterIfs)
                    {
                        // Turns the attribute's relative field name into a full path. For example,
                        // prefix "\Item\" plus "m_Type" gives "\Item\m_Type".
                        filterif.m_EnumFieldName = fullName + filterif.m_EnumFieldName;
                    }
                    //Added 10/28.
                    f.m_Pages = new List<string>(ppage.Length);
                    foreach (PropertyPage attr in ppage)
                    {
                        string page = attr.m_PageName;
                        if( !f.m_Pages.Contains(page))
                        {
                            f.m_Pages.Add(page);
                        }
                    }
                    // Pages from the containing field come after the leaf's own pages, and
                    // duplicates are skipped.
                    foreach(var parent in _parentProps)
                    {
                        if( !f.m_Pages.Contains(parent))
                        {
                            f.m_Pages.Add(parent);
                        }
                    }
                        

                    _list.Add(f);
                }
                else
                {
                    List<FieldInfo> list = null;
                    if(_path != null)
                    {
                        // Copies the path so that leaves already recorded keep their own path
                        // list.
                        list = new List<FieldInfo>(_path);
                    }
                    else
                    {
                        list = new List<FieldInfo>();
                    }
                    list.Add(info);
                    // Only this field's own pages are handed down. The _parentProps received here
                    // are not merged in.
                    List<string> pagenames = new List<string>();
                    //Added 10/28.
                    foreach (PropertyPage attr in ppage)
                    {
                        string page = attr.m_PageName;
                        if (!pagenames.Contains(page))
                        {
                            pagenames.Add(page);
                        }
                    }

                    GetFieldRecur(info.FieldType, _list, list,pagenames); // members
                }
            }
        }

        /// <summary>
        /// The result lists columns in reflection order, except that the first leaf named m_ID is
        /// moved to index 0. That leaf can be at any depth.
        /// </summary>
        static public List<FieldInfoExt> GetFieldsExt(System.Type ty)
        {
            List<FieldInfoExt> _list = new List<FieldInfoExt>();
            List<string> pagenames = new List<string>();
            GetFieldRecur(ty, _list, null,pagenames);

            // always put date-base ID at the front

            int i = 0;
            // Stops at the first leaf whose own field name is m_ID. If none exists, i ends equal
            // to the count and the indexer below throws.
            foreach (FieldInfoExt item in _list)
            {
                if (item.m_FieldInfo.Name == "m_ID")
                    break;
                i++;
            }

            FieldInfoExt id = (FieldInfoExt)_list[i];
            _list.RemoveAt(i);
            _list.Insert(0, id);
            return _list;

        } // end of GetFieldsExt()
    }
}
