/*
 * Loads the game definitions that can be played into a name-keyed dictionary when this component
 * wakes. Built-in prefabs from m_GameDefPrefabs are cloned as children first. Then .ftk mod files
 * are read from the streaming-assets mods folder and, when the publish platform is initialized,
 * from its subscribed mods; each replaces any earlier entry with the same name. GetModImageFile
 * finds mod images and LoadImage turns them into textures. The index lookups at the end count keys
 * in the dictionary's enumeration order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using FullInspector;

public class UserTextLookup : System.Attribute
{
}

public class GameDefManager : BaseBehavior
{
    public List<GameDefinition> m_GameDefPrefabs;

    public Guid m_PirateGUID;
    public Guid m_GraveRobberGUID;

    /// <summary>
    /// Rebuilt from scratch by FillList on every Awake, so it is never taken from serialized data.
    /// </summary>
    [NonSerialized]
    [HideInInspector]
    public Dictionary<string, GameDefinition> m_GameDefinitions;

    /// <summary>
    /// Name of the first built-in definition that passed the build filter; mod entries never set
    /// it, and it stays null if no built-in passed.
    /// </summary>
    [NonSerialized]
    public string m_FirstGameDef;

    private static GameDefManager gGameDefManager;
    /// <summary>
    /// Finds the component in the scene on first use and caches it; when none exists it returns
    /// null and searches again on the next access.
    /// </summary>
    public static GameDefManager Instance
    {
        get
        {
            if (gGameDefManager == null)
            {
                gGameDefManager = UnityEngine.Object.FindObjectOfType<GameDefManager>();
            }

            return gGameDefManager;
        }
    }

    private void FillList()
    {
        foreach (GameDefinition templatePrefabGO in m_GameDefPrefabs)
        {
            // create a copy of the Prefab
            GameDefinition gameGO = Instantiate<GameDefinition>(templatePrefabGO, this.transform);
        }

        GameDefinition[] childDefinitionsGO = GetComponentsInChildren<GameDefinition>();

        m_GameDefinitions = new Dictionary<string, GameDefinition>();
        m_FirstGameDef = null;

        foreach (GameDefinition childGO in childDefinitionsGO)
        {
            // Only Release builds filter; every other build type keeps all built-in definitions.
            if (FTKVersion.Instance.m_BuildType == FTKVersion.BuildType.Release)
            {
                // in release builds, only show release game defs
                if (childGO.m_BuildState != FTKVersion.BuildType.Release)
                {
                    // skip non-release game defs
                    continue;
                }
            }

            // Instantiate appends "(Clone)" to the copy's name; stripping it makes the dictionary
            // keys match the prefab names.
            childGO.name = childGO.name.Replace("(Clone)", string.Empty);
            if (m_FirstGameDef == null)
            {
                m_FirstGameDef = childGO.name;
            }
            m_GameDefinitions[childGO.name] = childGO;
        }

        // overrides will be loaded in at runtime
        string modsPath = Application.streamingAssetsPath + Path.DirectorySeparatorChar + "mods" + Path.DirectorySeparatorChar;
        string[] files = null;
        try
        {
            if (Directory.Exists(modsPath))
            {
                files = System.IO.Directory.GetFiles(modsPath, "*.ftk", SearchOption.AllDirectories);
                // Local mods load before subscribed ones, so a subscribed mod with the same object
                // name replaces a local one.
                FillFromFiles(files);
            }
        }
        catch (Exception exception)
        {
            Debug.LogError(exception);
        }

        // now get subscribed mods
		if (PublishPlatform.Instance.IsInitialized())
        {
            files = PublishPlatform.Instance.GetSubscribeMods();

			try
			{
				FillFromFiles(files);
			}
			catch (Exception exception)
			{
				Debug.LogError(exception);
			}
		}
	}

    /// <summary>
    /// Each file holds JSON for a serialized definition, and a file that fails is logged and
    /// skipped without stopping the rest. A loaded definition is keyed by its serialized object
    /// name, so it can override a built-in entry of that name.
    /// </summary>
    private void FillFromFiles(string[] _files)
    {
        if (_files == null)
        {
            return;
        }

        foreach (string sFile in _files)
        {
            try
            {
                Debug.LogFormat("Loading FTK file {0}", sFile);
                string jsonText = File.ReadAllText(sFile);
                GameDefinition.GameDefinitionSerialize gds = JsonUtility.FromJson<GameDefinition.GameDefinitionSerialize>(jsonText);
                GameObject childGO = gds.LoadGameDefinition();
                GameDefinition gd = childGO.GetComponent<GameDefinition>();

                // A mod whose build state has a lower numeric value than the running build type is
                // destroyed and left out of the dictionary.
                if((int)FTKVersion.Instance.m_BuildType > (int)gd.m_BuildState)
                {
                    GameObject.Destroy(childGO);
                    continue;
                }

                childGO.transform.parent = this.transform;
                gd.m_ModFolderPath = Path.GetDirectoryName(sFile);
                m_GameDefinitions[gds.m_GOName] = gd;

                Texture2D img = LoadImage(GetModImageFile(gd.m_ModFolderPath, GameDefinition.ATTRACT_IMAGE));
                if (img)
                {
                    gd.m_AttractImage = Sprite.Create(img, new Rect(0, 0, img.width, img.height), new Vector2(0.5f, 0.5f));
                }
                else
                {
                    // A mod without its own image borrows the image of the "KillVexor" entry; if
                    // that key is absent, the lookup throws and the outer catch logs this file as
                    // failed.
                    gd.m_AttractImage = m_GameDefinitions["KillVexor"].m_AttractImage;
                }

                img = LoadImage(GetModImageFile(gd.m_ModFolderPath, GameDefinition.ENDGAME_IMAGE));
                if (img)
                {
                    gd.m_EndGameImage = Sprite.Create(img, new Rect(0, 0, img.width, img.height), new Vector2(0.5f, 0.5f));
                }
                else
                {
                    gd.m_EndGameImage = m_GameDefinitions["KillVexor"].m_EndGameImage;
                }
            }
            catch (Exception exception)
            {
                Debug.LogErrorFormat("Error Loading mod file {0}: {1}", sFile, exception);
            }
        }
    }

    /// <summary>
    /// Tries .png before .jpg, so a folder holding both returns the .png path; returns null when
    /// neither file exists.
    /// </summary>
    public static string GetModImageFile(string _folderPath, string _imageName)
    {
        string[] imageExtensions =
        {
            ".png", ".jpg"
        };

        foreach (string ext in imageExtensions)
        {
            try
            {
                string path = _folderPath + Path.DirectorySeparatorChar + _imageName + ext;

                if (File.Exists(path))
                {
                    return path;
                }
            }
            catch (Exception)
            {
            }
        }
        return null;
    }

    /// <summary>
    /// Returns null when the path is null or names no file, because File.Exists is false then;
    /// callers test the result with Unity's object truth check.
    /// </summary>
    public static Texture2D LoadImage(string filePath)
    {
        Texture2D tex2D = null;
        try
        {
            if (File.Exists(filePath))
            {
                byte[] fileData = File.ReadAllBytes(filePath);
                tex2D = new Texture2D(2, 2);           // Create new "empty" texture
                tex2D.LoadImage(fileData);           // Load the imagedata into the texture (size is set automatically)
            }
        }
        catch (Exception)
        {
        }
        return tex2D;                 // Return a reference to the new Texture2D
    }

    protected override void Awake()
    {
        base.Awake();

        FillList();
    }

    public GameDefinition GetGameDefByDisplayName(string _dname)
    {
        foreach (GameDefinition dg in m_GameDefinitions.Values)
        {
            string dname = dg.GetDisplayName();
            if (dname == _dname)
            {
                return dg;
            }
        }

        return null;
    }

    /// <summary>
    /// Matches dictionary keys, not display names. It returns 0 both for the first key and for a
    /// name that is not found, so the two cases look the same to callers.
    /// </summary>
    public int GetGameDefIndex(string _dname)
    {
        int index= 0;
        foreach (string sKey in m_GameDefinitions.Keys)
        {
            if (sKey == _dname)
            {
                return index;
            }
            ++index;
        }

        return 0;
    }

    /// <summary>
    /// Walks keys in the same order as GetGameDefIndex, so an index from there maps back to the
    /// same entry while the dictionary is unchanged; an index out of range gives null.
    /// </summary>
    public GameDefinition GetGameDefByIndex(int _index)
    {
        int index = 0;
        foreach (string sKey in m_GameDefinitions.Keys)
        {
            if (_index == index)
            {
                return m_GameDefinitions[sKey];
            }
            ++index;
        }

        return null;
    }
}
