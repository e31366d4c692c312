using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

// Sets up the scene's singletons before anything else runs: every component implementing ISingleton,
// active or not, gets InitializeSingleton once.
public class OnOffManager : MonoBehaviour
{
    public interface ISingleton
    {
        void InitializeSingleton();
    }

    private static OnOffManager gInstance;
    public static OnOffManager Instance { get { return gInstance; } }

    private List<ISingleton> m_Initialized = new List<ISingleton>();

    private void Awake()
    {
        gInstance = this;
        InitializeAll();
    }

    public void InitializeAll()
    {
        foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
        {
            foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>(true))
            {
                ISingleton s = mb as ISingleton;
                if (s != null && !m_Initialized.Contains(s))
                {
                    m_Initialized.Add(s);
                    s.InitializeSingleton();
                }
            }
        }
    }
}
