/*
 * Builds a table from string codes to Diorama objects, then activates the selected diorama and
 * tells the hub about it. Initialize must run first: the table is not serialized and starts empty.
 * Each scene's main prefab is stored under its codes. A dungeon's second section is also stored
 * under code + "-2", and a mountain top under code + "-3". GetDungeonPair and GetMountainTop find
 * related dioramas by building these suffixed keys. Instance finds the manager in the scene on
 * first use and caches it.
 */
using FullInspector;
using System.Collections.Generic;
using UnityEngine;

public class DioramaManager : BaseBehavior
{
    public string m_LoadDioramaName = string.Empty;

    [System.NonSerialized]
    [HideInInspector]
    public Dictionary<string, Diorama> m_DioramaTable = new Dictionary<string, Diorama>();

    /// <summary>
    /// Several codes may share one SceneDiorama. Initialize groups them so each scene is set up
    /// once.
    /// </summary>
    public Dictionary<string, SceneDiorama> m_SceneDioramas = new Dictionary<string, SceneDiorama>();

    public GameObject m_DioramaRainFX = null;

    public GameObject m_DioramaSnowFX = null;

    public GameObject m_DioramaAmbientSnowFX = null;

    public GameObject m_DioramaChaosRainFX = null;

    public GameObject m_DioramaSandFX = null;

    public Transform m_DioramaRoot = null;

    public string m_DioramaExtras = string.Empty;

    private static DioramaManager _gDioramaManager = null;

    public static DioramaManager Instance
    {
        get
        {
            // If no DioramaManager exists, this stays null and the search runs again on the next
            // access.
            if (_gDioramaManager == null)
            {
                _gDioramaManager = UnityEngine.Object.FindObjectOfType<DioramaManager>();
            }
            return _gDioramaManager;
        }
    }

    public void LoadDiorama()
    {
        // Logging does not stop the method. For a missing name, the indexer below throws
        // KeyNotFoundException.
        if (!m_DioramaTable.ContainsKey(m_LoadDioramaName))
        {
            Debug.LogError("Diorama not found");
        }
        Diorama diorama = m_DioramaTable[m_LoadDioramaName];
        diorama.gameObject.SetActive(true);
        // An event ID of 0 counts as no start sound.
        if (diorama.m_StartSoundEvent != null && diorama.m_StartSoundEvent.m_EventID != 0)
        {
            AudioManager.Instance.AudioEvent(diorama.m_StartSoundEvent, OverlayCamera.Instance.gameObject);
        }
        FTKHub.Instance.OnSetDiorama(diorama, true);
    }

    /// <summary>
    /// Finds the key of _cur by comparing references, then builds the key of its partner section. A
    /// key ending in "-3" is a mountain top, which has no pair, so it returns null. For example,
    /// "D1" gives "D1-2" and "D1-2" gives "D1". If _cur is not in the table, it returns null. If
    /// the partner key is absent, the indexer throws.
    /// </summary>
    public Diorama GetDungeonPair(DioramaDungeon _cur)
    {
        using (Dictionary<string, Diorama>.Enumerator entryEnumerator = m_DioramaTable.GetEnumerator())
        {
            while (entryEnumerator.MoveNext())
            {
                KeyValuePair<string, Diorama> entry = entryEnumerator.Current;
                if (entry.Value == _cur)
                {
                    string key = entry.Key;
                    if (key.EndsWith("-3"))
                    {
                        return null;
                    }
                    if (key.EndsWith("-2"))
                    {
                        key = key.Replace("-2", string.Empty);
                    }
                    else
                    {
                        key += "-2";
                    }
                    return m_DioramaTable[key];
                }
            }
        }
        return null;
    }

    public Diorama GetMountainTop()
    {
        // Throws if the loaded code has no "-3" entry. Initialize adds one only for scenes with
        // m_HasMountainTop.
        return m_DioramaTable[m_LoadDioramaName + "-3"];
    }

    public void Initialize()
    {
        m_DioramaRainFX.gameObject.SetActive(false);
        m_DioramaChaosRainFX.gameObject.SetActive(false);
        m_DioramaSandFX.gameObject.SetActive(false);
        m_DioramaTable.Clear();
        // Turns code → scene into scene → all codes, so each prefab is set up once and then stored
        // under every code.
        Dictionary<SceneDiorama, List<string>> codesByScene = new Dictionary<SceneDiorama, List<string>>();
        using (Dictionary<string, SceneDiorama>.Enumerator entryEnumerator = m_SceneDioramas.GetEnumerator())
        {
            while (entryEnumerator.MoveNext())
            {
                KeyValuePair<string, SceneDiorama> entry = entryEnumerator.Current;
                if (!codesByScene.ContainsKey(entry.Value))
                {
                    codesByScene[entry.Value] = new List<string>();
                }
                codesByScene[entry.Value].Add(entry.Key);
            }
        }
        using (Dictionary<SceneDiorama, List<string>>.KeyCollection.Enumerator sceneEnumerator = codesByScene.Keys.GetEnumerator())
        {
            while (sceneEnumerator.MoveNext())
            {
                SceneDiorama sceneDiorama = sceneEnumerator.Current;
                // The prefab is changed in place and shared by all its codes. It stays inactive
                // until LoadDiorama turns it on.
                Diorama prefab = sceneDiorama.m_Prefab;
                prefab.m_SceneDiorama = sceneDiorama;
                prefab.gameObject.name = sceneDiorama.m_Prefab.name;
                prefab.gameObject.SetActive(false);
                foreach (string code in codesByScene[sceneDiorama])
                {
                    m_DioramaTable[code] = prefab;
                }
                // For dungeons, a DioramaDungeonHarazuel takes its second section from m_Prefab2.
                // Other dungeons use a child transform named after the prefab with "-2" added.
                if (prefab is DioramaDungeon)
                {
                    Diorama diorama = null;
                    if (prefab is DioramaDungeonHarazuel)
                    {
                        diorama = sceneDiorama.m_Prefab2;
                    }
                    else
                    {
                        Transform sectionTransform = sceneDiorama.transform.Find(sceneDiorama.m_Prefab.name + "-2");
                        if (sectionTransform)
                        {
                            diorama = sectionTransform.GetComponent<DioramaDungeon>();
                        }
                        if (diorama == null)
                        {
                            Debug.LogError("Cannot find dungeon section " + sceneDiorama.m_Prefab.name + "-2");
                        }
                    }
                    diorama.m_SceneDiorama = sceneDiorama;
                    diorama.gameObject.name = sceneDiorama.m_Prefab.name + "-2";
                    diorama.gameObject.SetActive(false);
                    foreach (string code in codesByScene[sceneDiorama])
                    {
                        m_DioramaTable[code + "-2"] = diorama;
                    }
                }
                if (sceneDiorama.m_HasMountainTop)
                {
                    // A mountain top also comes from m_Prefab2 and is named with a "-3" suffix.
                    Diorama mountainTop = sceneDiorama.m_Prefab2;
                    mountainTop.m_SceneDiorama = sceneDiorama;
                    mountainTop.gameObject.name = sceneDiorama.m_Prefab.name + "-3";
                    mountainTop.gameObject.SetActive(false);
                    foreach (string code in codesByScene[sceneDiorama])
                    {
                        m_DioramaTable[code + "-3"] = mountainTop;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the first key in enumeration order that maps to _d. Since codes can share a diorama,
    /// this may be any one of several codes. Returns null if none matches.
    /// </summary>
    private string GetCodeForDio(Diorama _d)
    {
        foreach (KeyValuePair<string, Diorama> entry in m_DioramaTable)
        {
            if (entry.Value == _d)
            {
                return entry.Key;
            }
        }
        return null;
    }

    private void ApplyPrefab(GameObject go)
    {
    }

    public void Migrate()
    {
    }
}
