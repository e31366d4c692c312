/*
 * Provides a base entry type with a string ID, and a scene manager that finds and caches database
 * components by type. Instance finds the first TableManager in the scene on first use and calls
 * Initialize. Initialize instantiates each distinct database prefab as a child. In play mode it
 * also instantiates the dictionary prefabs and keys them by runtime type. Get<T> and Get(Type)
 * check a type-keyed cache first, then fall back to searching child components and cache any hit.
 * GetDictionary reads only the table Initialize filled, so it works only after Initialize has run
 * while playing.
 */
using System;                   // {}: {get; private set;}
using System.Collections.Generic;   // Lists, Dictionary, KeyNotFound..

using UnityEngine;

namespace GridEditor
{
    //Base class, everything should inherit from this.
    public class GEDataBase
    {
        /// <summary>
        /// The entry's string key. GEDataArray uses it for lookups and for building its int index,
        /// and FieldInfoExt.GetFieldsExt moves the m_ID column to the front.
        /// </summary>
        public string m_ID;
    }


	public class TableManager : FullInspector.BaseBehavior
{
        public List<FTKDictionary> m_DictionaryPrefabs;
        public List<GameObject> m_DatabasePrefabs;
        public string m_CodeDir = "code/FTKData";

        /// <summary>
        /// Cache from exact component type to the found component. The first call on an empty cache
        /// can store a null here.
        /// </summary>
        [HideInInspector]
        public Dictionary<System.Type, GEDataArrayBase> m_Dictionary;

        [HideInInspector]
        public Dictionary<System.Type, FTKDictionary> m_FTKDictionary;

        /// <summary>
        /// Cached lookup by exact type T. For example, the first call creates the cache and
        /// searches the children. A later call with the same T returns the cached component without
        /// searching.
        /// </summary>
        public T Get<T>() where T : GEDataArrayBase
        {
            if (m_Dictionary != null)
            {
                T retVal = null;

                if (m_Dictionary.ContainsKey(typeof(T)))
                {
                    retVal = (T)m_Dictionary[typeof(T)];
                }

                // A missing key and a cached null both lead to a fresh child search. A database
                // added after an earlier miss can still be found this way.
                if (retVal == null)
                {
                    retVal = GetComponentInChildren<T>();
                    if (retVal)
                    {
                        m_Dictionary[typeof(T)] = retVal;
                    }
                }

                return retVal;
            }
            else
            {
                // The first call stores the search result even when it is null. The next call for
                // that type replaces the null once a matching child exists.
                m_Dictionary = new Dictionary<System.Type, GEDataArrayBase>();
                T retVal = GetComponentInChildren<T>();
                m_Dictionary[typeof(T)] = retVal;
                return retVal;
            }
        }
        /// <summary>
        /// Indexes the table directly. It throws when T was not registered by Initialize. Keys are
        /// exact runtime types, so asking for a base type of a registered dictionary does not
        /// match.
        /// </summary>
        public T GetDictionary<T>() where T : FTKDictionary
        {
            return (T)m_FTKDictionary[typeof(T)];
        }

        /// <summary>
        /// Non-generic twin of Get&lt;T&gt;, for callers that only have a Type at runtime. It uses
        /// the same cache and the same fallback search.
        /// </summary>
        public GEDataArrayBase Get(System.Type _dbType)
        {
            if (m_Dictionary != null)
            {
                GEDataArrayBase retVal = null;

                if (m_Dictionary.ContainsKey(_dbType))
                {
                    retVal = m_Dictionary[_dbType];
                }

                if (retVal == null)
                {
                    retVal = (GEDataArrayBase)GetComponentInChildren(_dbType);
                    if (retVal)
                    {
                        m_Dictionary[_dbType] = retVal;
                    }
                }

                return retVal;
            }
            else
            {
                // Unlike the generic version, this searches before creating the cache. The result
                // is stored even if null.
                GEDataArrayBase retVal = (GEDataArrayBase)GetComponentInChildren(_dbType);
                m_Dictionary = new Dictionary<System.Type, GEDataArrayBase>();
                m_Dictionary[_dbType] = retVal;

                return retVal;
            }

        }

        /// <summary>
        /// Always runs a fresh child search and does not touch the cache.
        /// </summary>
        public GEDataArrayBase[] GetAllDatabaseArray()
        {
            return GetComponentsInChildren<GEDataArrayBase>();
        }
        //8-31-16 Hack for scripting
        public List<GEDataArrayBase> GetAllDatabase()
        {
            // Same search as GetAllDatabaseArray, copied into a List in the same order.
            GEDataArrayBase[] all = GetComponentsInChildren<GEDataArrayBase>();
            List<GEDataArrayBase> ret = new List<GEDataArrayBase>(all.Length);
            foreach (GEDataArrayBase item in all)
            {
                ret.Add(item);
            }
            return ret;
        }

        /// <summary>
        /// Holds the scene's manager once found. It stays null until a TableManager exists in the
        /// scene.
        /// </summary>
        static private TableManager gTableManager;

        static public TableManager Instance
        {
            get
            {
                // The search and Initialize run only when no manager is stored yet. While none is
                // found, every access searches again and returns null.
                if (gTableManager == null)
                {
                    gTableManager = UnityEngine.Object.FindObjectOfType<TableManager>();
                    if (gTableManager)
                    {
                        gTableManager.Initialize();
                    }
                }
                return gTableManager;
            }
        }

        private void Initialize()
        {
            // Using the prefabs as dictionary keys makes a prefab listed twice instantiate only
            // once. The stored bool is always false, so every distinct key is instantiated.
            Dictionary<GameObject, bool> dbDict = new Dictionary<GameObject, bool>();
            foreach (GameObject db in m_DatabasePrefabs)
            {
                dbDict[db] = false;
            }

            foreach (var db in dbDict.Keys)
            {
                if (!dbDict[db])
                {
                    GameObject obj = Instantiate(db, this.transform);
                }
            }

            // Dictionary prefabs are instantiated only in play mode. Outside play mode
            // m_FTKDictionary is not built here, and GetDictionary cannot find anything.
            if(Application.isPlaying)
            {
                List<FTKDictionary> dict = new List<FTKDictionary>();
                foreach (FTKDictionary db in m_DictionaryPrefabs)
                {
                    dict.Add(Instantiate(db, this.transform));
                }
                m_FTKDictionary = new Dictionary<System.Type, FTKDictionary>();
                foreach (var _dict in dict)
                {
                    // Keyed by the instance's runtime type. If two prefabs share a type, the later
                    // one in the list replaces the earlier one.
                    m_FTKDictionary[_dict.GetType()] = _dict;
                }
            }
        }
    }
}
