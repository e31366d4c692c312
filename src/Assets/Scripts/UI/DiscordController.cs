using UnityEngine;

// Rich presence and join invites for the Discord client. No Discord client is reached here, so it stays
// unconnected; the presence and invite it would publish are kept.
public class DiscordController : MonoBehaviour
{
    private static DiscordController gInstance;

    public static DiscordController Instance
    {
        get
        {
            if (gInstance == null)
            {
                gInstance = FindObjectOfType<DiscordController>();
            }
            return gInstance;
        }
    }

    [System.NonSerialized]
    public bool m_DiscordConnected = false;
    [System.NonSerialized]
    public bool m_InGame;
    [System.NonSerialized]
    public string m_State = string.Empty;
    [System.NonSerialized]
    public string m_JoinSecret = string.Empty;

    private void Awake()
    {
        gInstance = this;
    }

    public void UpdatePresence(bool _inGame)
    {
        m_InGame = _inGame;
        m_State = _inGame ? "In Game" : "Main Menu";
        if (!_inGame)
        {
            m_JoinSecret = string.Empty;
        }
    }

    public void UpdateInvite()
    {
        if (PhotonNetwork.room != null)
        {
            m_JoinSecret = FTKUtil.EncodeJoinSecret(PhotonNetwork.room.Name, PhotonHandler.BestRegionCodeInPreferences, FTKVersion.Instance.GetVersionFull());
        }
        else
        {
            m_JoinSecret = string.Empty;
        }
    }
}
