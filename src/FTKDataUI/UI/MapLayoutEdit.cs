/*
 * Edits a dictionary of map layouts. A dictionary list widget shows the layout names, and
 * selecting one sizes the map image to that layout's aspect ratio. Selection also rebuilds a
 * second dictionary widget for the layout's realm casters and places one marker per caster on the
 * image. After any realm caster add, remove or edit, that widget is recreated as a new component
 * and the markers are redrawn. Init must be called first; with an empty dictionary it hides the
 * image and the name.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MapLayoutEdit : MonoBehaviour  {
    
	public Image    m_MapImage;
    public Text     m_MapLayoutName;
    /// <summary>
    /// Display height of the map image; the width is derived from the layout's aspect ratio.
    /// </summary>
    public float    m_MaxHeight;
    public FTKDataUIDict m_MapLayout;
    public GameObject m_RealmCasterGO;
    public RealmCasterUI m_RealmCasterPrefab;

    public System.Collections.Generic.Dictionary<string, MapLayoutData> MapLayouts { get; private set; }

    private MapLayoutData m_CurrentMapLayout;
    /// <summary>
    /// Position in the dictionary's enumeration order, not a key.
    /// </summary>
    private int         m_CurrentMapLayoutIndex;
    private FTKDataUIDict   m_RealmCasters;

   public void Init(System.Collections.Generic.Dictionary<string, MapLayoutData> _maplayoutList )
   {
        MapLayouts = _maplayoutList;
        new FTKDataListTextInput(m_MapLayout,typeof(string), null);
        m_MapLayout.m_ListKeyType = typeof(string);
        m_MapLayout.m_ListValueType = typeof(MapLayoutData);
        m_MapLayout.InitUI();
        m_MapLayout.Bind(_maplayoutList , null, true, "Map Layouts",null, null);

        m_MapLayout.m_OnListSelect += OnMapLayoutListSelect;
        // After an edit, the layout at the edited index is reselected and everything is redrawn.
        m_MapLayout.m_OnAfterEdit += OnMapLayoutListSelect;

        m_MapLayout.m_OnRemoveItem += OnMapLayoutRemove;

        if (MapLayouts.Count > 0)
        {
            OnMapLayoutListSelect(0);
        }
        else
        {
            SetNoMapLayout();
        }
    }

    void SetNoMapLayout()
    {
        m_MapImage.gameObject.SetActive(false);
        if(m_RealmCasters)
        {
            m_RealmCasters.m_ListView.Clear();
        }
        m_MapLayoutName.gameObject.SetActive(false);
    }

    void RefreshImage()
    {
        m_MapImage.gameObject.SetActive(true);

        // E.g. a 2000x1000 map with m_MaxHeight 400 gives ratio 2 and width 800.
        float ratio = (float)m_CurrentMapLayout.m_MapWidth / (float)m_CurrentMapLayout.m_MapHeight;
        float width = ratio * m_MaxHeight;

        m_MapImage.rectTransform.sizeDelta = new Vector2(width, m_MaxHeight);

    }



    void OnMapLayoutListSelect(int _i)
    {
        SetCurrentMapLayout(_i);
        RefreshImage();
        RefreshCastorList();
        RefreshRealmCastorDisplay();
    }
    void OnMapLayoutRemove(int _i)
    {
        // Reacts only when the removed entry is the current one, falling back to the first layout
        // or the empty state.
        if(m_CurrentMapLayoutIndex == _i)
        {
            if(MapLayouts.Count > 0)
            {
                OnMapLayoutListSelect(0);
            }
            else
            {
                SetNoMapLayout();
            }
        }
    }

    void SetCurrentMapLayout(int _i)
    {
        m_CurrentMapLayoutIndex = _i;
        // A dictionary has no index access, so the enumerator is advanced _i+1 times; e.g. _i 2
        // takes three MoveNext calls.
        System.Collections.Generic.Dictionary<string, MapLayoutData>.Enumerator enumerator = MapLayouts.GetEnumerator();
        enumerator.MoveNext();
        for (int i = 0; i< _i; i++)
        {
            enumerator.MoveNext();
        }
        m_MapLayoutName.text = enumerator.Current.Key;
        m_MapLayoutName.gameObject.SetActive(true);
        m_CurrentMapLayout = enumerator.Current.Value;
    }

    void RefreshCastorList()
    {
        if (m_RealmCasters)
        {
            m_RealmCasters.m_ListView.Clear();
            // Destroy is deferred, so the old widget still exists when the new component is added
            // on the same object.
            Destroy(m_RealmCasters);
        }
        m_RealmCasters = m_RealmCasterGO.AddComponent<FTKDataUIDict>();
        new FTKDataListTextInput(m_RealmCasters, typeof(string), null);
        m_RealmCasters.m_ListKeyType = typeof(string);
        m_RealmCasters.m_ListValueType = typeof(RealmCasterData);
        m_RealmCasters.InitUI();
        m_RealmCasters.Bind(m_CurrentMapLayout.m_RealmCasters, null, true, "Realm Casters", null, null);

        m_RealmCasters.m_OnRemoveItem += OnRealmCasterRemove; ;
        m_RealmCasters.m_OnAddItem += OnRealmCasterAdd;
        m_RealmCasters.m_OnListSelect += OnRealmCasterSelect;
        m_RealmCasters.m_OnAfterEdit += OnRealmCasterAfterEdit;
    }

    void RefreshRealmCastorDisplay()
    {
        // Markers are children of the map image and only the shortfall is created; e.g. 5 casters
        // and 3 markers create 2, while 2 casters and 3 markers create none and one stays
        // inactive.
        int realmCount = m_CurrentMapLayout.m_RealmCasters.Count - m_MapImage.transform.childCount;
        for (int i=0; i< realmCount; i++)
        {
            Instantiate(m_RealmCasterPrefab, m_MapImage.transform);
        }
        // Deactivate all Realms
        foreach (Transform tr in m_MapImage.transform)
        {
            tr.gameObject.SetActive(false);
        }

        int childIndex = 0;
        // Markers are assigned to casters in enumeration order by child index.
        foreach (var pair in m_CurrentMapLayout.m_RealmCasters)
        {
            
            Transform child = m_MapImage.transform.GetChild(childIndex);
            childIndex++;
            RealmCasterUI ui = child.GetComponent<RealmCasterUI>();
            // The image size lets the marker convert map coordinates to display coordinates.
            ui.Set(m_CurrentMapLayout, pair.Key, pair.Value, m_MapImage.rectTransform.sizeDelta);
            ui.gameObject.SetActive(true);
        }


    }

    /// <summary>
    /// Remove, add and edit all rebuild both the caster list and the markers.
    /// </summary>
    void OnRealmCasterRemove(int _i)
    {
        RefreshCastorList();
        RefreshRealmCastorDisplay();
    }

    void OnRealmCasterAdd(object _k, object _v)
    {
        RefreshCastorList();
        RefreshRealmCastorDisplay();
    }
    void OnRealmCasterSelect(int _i)
    {

    }

    void OnRealmCasterAfterEdit(int _i)
    {
        RefreshCastorList();
        RefreshRealmCastorDisplay();
    }
}
