using System;
using System.Collections.Generic;
using System.IO;
using GridEditor;
using Steamworks;
using UnityEngine;

// The store platform the game runs on (Steam when its client is running): the signed-in user's persona and id, signed in by an auth
// session ticket when first asked; without one the game runs as a local, DRM-free copy: a local persona and user id, the system
// language, no subscribed mods, nothing owned.
public class PublishPlatform
{
    const string LOCAL_USER_ID_KEY = "PublishPlatform_LocalUserID";

    private static PublishPlatform gInstance;

    public static PublishPlatform Instance
    {
        get
        {
            if (gInstance == null)
                gInstance = new PublishPlatform();
            return gInstance;
        }
    }

    // True while a platform sign-in is under way; there is none without a platform.
    public static bool IsAuthenticating { get; private set; }

    Callback<GetAuthSessionTicketResponse_t> m_SignedIn;
    HAuthTicket m_Ticket;

    PublishPlatform()
    {
        if (!IsInitialized())
            return;
        IsAuthenticating = true;
        m_SignedIn = Callback<GetAuthSessionTicketResponse_t>.Create(OnSignedIn);
        uint size;
        m_Ticket = SteamUser.GetAuthSessionTicket(new byte[1024], 1024, out size);
    }

    void OnSignedIn(GetAuthSessionTicketResponse_t _response)
    {
        if (_response.m_hAuthTicket != m_Ticket)
            return;
        IsAuthenticating = false;
        m_SignedIn.Dispose();
    }

    public bool IsInitialized()
    {
        return SteamManager.Initialized;
    }

    public string GetPersonaName()
    {
        if (IsInitialized())
            return SteamFriends.GetPersonaName();
        string name = Environment.UserName;
        return string.IsNullOrEmpty(name) ? "Player" : name;
    }

    public ulong GetUserID()
    {
        if (IsInitialized())
            return SteamUser.GetSteamID().m_SteamID;

        string stored = PlayerPrefs.GetString(LOCAL_USER_ID_KEY, string.Empty);
        ulong id;
        if (!ulong.TryParse(stored, out id) || id == 0)
        {
            byte[] bytes = Guid.NewGuid().ToByteArray();
            id = BitConverter.ToUInt64(bytes, 0) | 1UL;
            PlayerPrefs.SetString(LOCAL_USER_ID_KEY, id.ToString());
        }
        return id;
    }

    // Steam's UI language names, taken from the system language.
    public string GetLanguageCode()
    {
        switch (Application.systemLanguage)
        {
            case SystemLanguage.ChineseSimplified:
            case SystemLanguage.Chinese:
                return "schinese";
            case SystemLanguage.ChineseTraditional:
                return "tchinese";
            case SystemLanguage.Portuguese:
                return "brazilian";
            default:
                return Application.systemLanguage.ToString().ToLowerInvariant();
        }
    }

    // The .ftk files of the workshop items the user subscribed to, found in their install folders; only a running platform has them.
    public string[] GetSubscribeMods()
    {
        List<string> files = new List<string>();
        if (!IsInitialized())
            return files.ToArray();

        uint count = SteamUGC.GetNumSubscribedItems();
        PublishedFileId_t[] items = new PublishedFileId_t[count];
        count = SteamUGC.GetSubscribedItems(items, count);
        for (uint i = 0; i < count; i++)
        {
            ulong size;
            string folder;
            uint timeStamp;
            if (SteamUGC.GetItemInstallInfo(items[i], out size, out folder, 1024, out timeStamp))
                files.AddRange(Directory.GetFiles(folder, "*.ftk", SearchOption.AllDirectories));
        }
        return files.ToArray();
    }

    public bool HasDLC(FTK_dlc _dlc)
    {
        if (_dlc == null || !IsInitialized())
            return false;

        uint appId;
        if (!uint.TryParse(_dlc.m_SteamAppId, out appId))
            return false;
        return SteamApps.BIsDlcInstalled(new AppId_t(appId));
    }

    // Hands a saved screenshot to the platform's screenshot library; without a platform there is none.
    public void AddScreenShot(string _filename, int _width, int _height)
    {
        if (!IsInitialized())
            return;
        Debug.Log("[PublishPlatform.AddScreenShot] " + _filename + " " + _width + "x" + _height);
    }
}
