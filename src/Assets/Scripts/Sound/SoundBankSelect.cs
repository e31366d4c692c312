using UnityEngine;

[System.Serializable]
public class SoundBankSelect
{
    public string m_SoundBankID;
    public bool m_IsLoad;
}
