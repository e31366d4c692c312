using UnityEngine;
using UnityEngine.UI;

// Puts a localized string from one of the Google2u text tables into the Text on its object.
public class FTKLocalizationUI : MonoBehaviour
{
    // Names after "Google2u.Text" (see FTKHub.LocalizeString).
    public enum TableName
    {
        None,
        Menu,
        Misc,
        Info,
        Lore,
        LoreStore,
        Story,
        Quest,
        Enemy,
        EnemyDescription,
        Items,
        ItemsDescription,
        Characters,
        DidYouKnow,
        MiniEncounters,
    }

    public TableName m_Table = TableName.Menu;
    public string m_StringID;

    private void OnEnable()
    {
        Localize();
    }

    public void Localize()
    {
        Text text = GetComponent<Text>();
        if (text != null && m_Table != TableName.None && !string.IsNullOrEmpty(m_StringID))
        {
            text.text = FTKHub.LocalizeString(m_Table.ToString(), m_StringID);
        }
    }
}
