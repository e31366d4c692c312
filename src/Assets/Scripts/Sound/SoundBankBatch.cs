using System.Collections.Generic;
using UnityEngine;

public class SoundBankBatch : MonoBehaviour
{
    [System.Serializable]
    public class WorkUnit
    {
        public string m_WUPathname;
        public bool m_WULoad;
        public bool m_Foldout;
        public List<string> m_Banks;
        public List<bool> m_Loads;
    };

    public List<WorkUnit> m_BankWorkUnits;

    private static SoundBankBatch gInstance;

    public static SoundBankBatch Instance
    {
        get
        {
            if (gInstance == null)
            {
                gInstance = FindObjectOfType<SoundBankBatch>();
            }
            return gInstance;
        }
    }

    private Dictionary<string, bool> m_LoadedSoundBanks = new Dictionary<string, bool>();

    public void LoadBanks()
    {
        for (int i = m_BankWorkUnits.Count - 1; i >= 0; --i)
        {
            WorkUnit wu = m_BankWorkUnits[i];
            if (wu.m_WULoad)
            {
                for (int j = wu.m_Banks.Count - 1; j >= 0; --j)
                {
                    if (wu.m_Loads[j] && !m_LoadedSoundBanks.ContainsKey(wu.m_Banks[j]))
                    {
                        AkBankManager.LoadBank(wu.m_Banks[j], false, false);
                        m_LoadedSoundBanks[wu.m_Banks[j]] = true;
                    }
                    else
                    {
                        Debug.Log(wu.m_Banks[j] + " not loaded");
                    }
                }
            }
            else
            {
                Debug.Log(wu.m_WUPathname + " not loaded");
            }
        }
    }

    void OnDestroy()
    {
    }
}
