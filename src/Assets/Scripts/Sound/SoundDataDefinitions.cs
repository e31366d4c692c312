using UnityEngine;

[System.Serializable]
public class AkEventID
{
    public string m_WorkUnitPath;
    public int m_EventID;
}

[System.Serializable]
public class AkVoiceSetID
{
    public int m_VoiceSetID;
}

[System.Serializable]
public class AkFootStepID
{
    public int m_FootStepID;
}

[System.Serializable]
public class AkBodyFallID
{
    public int m_BodyFallID;
}

[System.Serializable]
public class AkClothID
{
    public int m_ClothID;
}

[System.Serializable]
public class AkShieldID
{
    public int m_ShieldID;
}

[System.Serializable]
public class AkLuteSoundID
{
    public int m_SoundID;
}
