using FullInspector;
using System.Collections.Generic;
using UnityEngine;

public class DioramaManager : BaseBehavior
{
    public string m_LoadDioramaName = string.Empty;

    [System.NonSerialized]
    [HideInInspector]
    public Dictionary<string, Diorama> m_DioramaTable = new Dictionary<string, Diorama>();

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
            if ((Object)_gDioramaManager == (Object)null)
            {
                _gDioramaManager = UnityEngine.Object.FindObjectOfType<DioramaManager>();
            }
            return _gDioramaManager;
        }
    }

    public void LoadDiorama()
    {
        if (!m_DioramaTable.ContainsKey(m_LoadDioramaName))
        {
            Debug.LogError("Diorama not found");
        }
        Diorama diorama = m_DioramaTable[m_LoadDioramaName];
        diorama.gameObject.SetActive(true);
        if (diorama.m_StartSoundEvent != null && diorama.m_StartSoundEvent.m_EventID != 0)
        {
            AudioManager.Instance.AudioEvent(diorama.m_StartSoundEvent, OverlayCamera.Instance.gameObject);
        }
        FTKHub.Instance.OnSetDiorama(diorama, true);
    }

    public Diorama GetDungeonPair(DioramaDungeon _cur)
    {
        using (Dictionary<string, Diorama>.Enumerator enumerator = m_DioramaTable.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                KeyValuePair<string, Diorama> current = enumerator.Current;
                if ((Object)current.Value == (Object)_cur)
                {
                    string key = current.Key;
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
        return m_DioramaTable[m_LoadDioramaName + "-3"];
    }

    public void Initialize()
    {
        m_DioramaRainFX.gameObject.SetActive(false);
        m_DioramaChaosRainFX.gameObject.SetActive(false);
        m_DioramaSandFX.gameObject.SetActive(false);
        m_DioramaTable.Clear();
        Dictionary<SceneDiorama, List<string>> dictionary = new Dictionary<SceneDiorama, List<string>>();
        using (Dictionary<string, SceneDiorama>.Enumerator enumerator = m_SceneDioramas.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                KeyValuePair<string, SceneDiorama> current = enumerator.Current;
                if (!dictionary.ContainsKey(current.Value))
                {
                    dictionary[current.Value] = new List<string>();
                }
                dictionary[current.Value].Add(current.Key);
            }
        }
        using (Dictionary<SceneDiorama, List<string>>.KeyCollection.Enumerator enumerator2 = dictionary.Keys.GetEnumerator())
        {
            while (enumerator2.MoveNext())
            {
                SceneDiorama key = enumerator2.Current;
                Diorama prefab = key.m_Prefab;
                prefab.m_SceneDiorama = key;
                prefab.gameObject.name = key.m_Prefab.name;
                prefab.gameObject.SetActive(false);
                foreach (string item in dictionary[key])
                {
                    m_DioramaTable[item] = prefab;
                }
                if (prefab is DioramaDungeon)
                {
                    Diorama diorama = null;
                    if (prefab is DioramaDungeonHarazuel)
                    {
                        diorama = key.m_Prefab2;
                    }
                    else
                    {
                        Transform transform = key.transform.Find(key.m_Prefab.name + "-2");
                        if ((bool)transform)
                        {
                            diorama = transform.GetComponent<DioramaDungeon>();
                        }
                        if ((Object)diorama == (Object)null)
                        {
                            Debug.LogError("Cannot find dungeon section " + key.m_Prefab.name + "-2");
                        }
                    }
                    diorama.m_SceneDiorama = key;
                    diorama.gameObject.name = key.m_Prefab.name + "-2";
                    diorama.gameObject.SetActive(false);
                    foreach (string item2 in dictionary[key])
                    {
                        m_DioramaTable[item2 + "-2"] = diorama;
                    }
                }
                if (key.m_HasMountainTop)
                {
                    Diorama diorama2 = key.m_Prefab2;
                    diorama2.m_SceneDiorama = key;
                    diorama2.gameObject.name = key.m_Prefab.name + "-3";
                    diorama2.gameObject.SetActive(false);
                    foreach (string item3 in dictionary[key])
                    {
                        m_DioramaTable[item3 + "-3"] = diorama2;
                    }
                }
            }
        }
    }

    private string GetCodeForDio(Diorama _d)
    {
        foreach (KeyValuePair<string, Diorama> item in m_DioramaTable)
        {
            if ((Object)item.Value == (Object)_d)
            {
                return item.Key;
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
