/*
 * Runs an editor scene that opens a project folder's GameDefinition.ftk JSON, rebuilds the
 * game-definition object it describes under m_DataRoot, and builds editing UI from that object's
 * public fields by reflection. Opening a project fills a stage list, and selecting a stage loads a
 * story-event list that can drill down into nested events. It also builds one tab per
 * InspectorShowIf condition name, plus an Image tab and an optional MapLayout tab. Saving writes
 * the edited object and its map layouts back to the same file name. The tabs and the edit dialogs
 * both go through FillUI, which uses the shared sub-quest flag and user-text key list. A Steam
 * Workshop query opens a workshop dialog listing the user's published items.
 */
using FullInspector;
using IOUI.Attributes;
using SQLite4Unity3d;
using Steamworks;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UIWidgets;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FTKMaker : BaseBehavior
{
    /// <summary>
    /// PlayerPrefs key for the last project folder: Awake reads it, and both OpenFileSelected and
    /// SaveFileSelected write it.
    /// </summary>
    public static string LAST_PATH = "FTKMaker_LASTPATH";
    public static string LAST_IMAGE_PATH = "FTKMaker_LASTIMAGEPATH";

    /// <summary>
    /// Set in Awake and read through Instance, so the most recent FTKMaker to wake is the one other
    /// code reaches.
    /// </summary>
    static FTKMaker gInstance;

    /// <summary>
    /// CreateDataSources adds one FTKDataSource per value here, but UpdateDataSources only assigns
    /// a source object to GameDefinition.
    /// </summary>
    public enum SourceType
    {
        GameDefinition,
        GameStage,
        StoryEvent,
        StoryQuest,
    }


    static public FTKMaker Instance { get { return gInstance; } }

    public Dictionary<SourceType, FTKDataSource> m_DataSources;

    /// <summary>
    /// Components found on the loaded game-definition object; GetComponentInChildren returns the
    /// first match in the hierarchy, or null when there is none.
    /// </summary>
    public class EditInfo
    {
        public GameDefinition m_GameDefinition;
        public GameStage m_GameStage;
        public StoryEvent m_StoryEvent;
        public StoryQuest m_StoryQuest;
    }



    public NewProjectDialog m_NewProjectDialog;
    public FileDialog m_FileDialog;
    public FolderDialog m_FolderDialog;
    public EditDialog m_DialogTemplate;
    public ChooseTypeDialog m_ChooseTypeDialog;
    public WaitDialog m_WaitDialog;
    public WorkshopDialog m_WorkshopDialog;



    public Combobox m_ModeTypeCombo;
    public GameObject m_DataRoot;
    public GameObject m_TabPanelPrefab;
    public GameObject m_ImageTabPanelPrefab;
    public GameObject m_MayLayoutEditPrefab;

    public FTKDataUIInput m_InputPrefab;
    public FTKDataUIInput m_MultiLineInputPrefab;

    public GameObject m_ListPrefab;
    public GameObject m_ListBigPrefab;

    public Text m_ProjectName;
    public Text m_UserModGameDefGUID;
    public string m_GameDefName;

    public GameObject m_GameStageGO;
    public GameObject m_StoryEventGO;

    public Button m_DrillDownUpButton;
    public Text m_DrillDownText;

    public Button m_ButtonNew;
    public Button m_ButtonOpen;
    public Button m_ButtonSave;
    public Button m_ButtonClose;
    public Button m_ButtonRunFTK;
    public Button m_ButtonWorkshop;

    public RectTransform m_EditRoot;

    /// <summary>
    /// True while an edit dialog for a story event not parented directly to a GameStage is open;
    /// FillUI then skips fields marked FTKMakerHideIfSubQuest.
    /// </summary>
    bool m_IsUnderSubQuest;


    /// <summary>
    /// Shows the children of a source GameObject as a name-keyed dictionary bound to a list
    /// component of type T2. List edits are replayed onto the transforms by child index, so entry
    /// order must stay equal to sibling order.
    /// </summary>
    public class TransformDictionary<T1, T2> where T2 : FTKDataUIListBase
    {
        public GameObject m_UIObject;

        /// <summary>
        /// Keys are child object names, so Add throws ArgumentException when two children share a
        /// name; a child without a T1 component is still added, with a null value.
        /// </summary>
        Dictionary<string, T1> m_Dictionary = new Dictionary<string, T1>();
        FTKDataUIListBase m_DictionaryUI;

        public GameObject m_SourceGO;

        /// <summary>
        /// Forwarded from the list component so that owners subscribe once here rather than to each
        /// list component that LoadFrom recreates.
        /// </summary>
        public event Action<int> m_OnSelect;
        public event Action<int> m_OnDrillDown;

        public TransformDictionary(GameObject _listObject)
        {
            m_UIObject = _listObject;
        }

        /// <summary>
        /// Destroys only the list component, not m_UIObject, so LoadFrom can add a fresh component
        /// to the same object.
        /// </summary>
        public void Clear()
        {
            if (m_DictionaryUI)
            {
                m_DictionaryUI.m_ListView.Clear();
                UnityEngine.Object.Destroy(m_DictionaryUI);
            }

            m_Dictionary.Clear();
        }

        /// <summary>
        /// Rebuilds the list for a new source object. Clearing first removes the old component, and
        /// with it the handlers subscribed to it, so handlers don't pile up across reloads.
        /// _addCallback is passed in to decide how new entries are created; null is used for
        /// stages.
        /// </summary>
        public void LoadFrom(GameObject _sourceGO, string _title, FTKDataUIListBase.TypeHandler.AddQueryCallback _addCallback)
        {
            m_SourceGO = _sourceGO;
            Clear();

            foreach (Transform t in m_SourceGO.transform)
            {
                m_Dictionary.Add(t.name, t.GetComponent<T1>());
            }

            // assuming T2 is subclass of FTKDataUIListBase
            m_DictionaryUI = m_UIObject.AddComponent<T2>();
            FTKDataListTextInput textInput = new FTKDataListTextInput(m_DictionaryUI, typeof(string), _addCallback);

            m_DictionaryUI.m_ListKeyType = typeof(string);
            m_DictionaryUI.m_ListValueType = typeof(T1);
            m_DictionaryUI.InitUI();
            m_DictionaryUI.Bind(m_Dictionary, null, true, _title, null, null);
            m_DictionaryUI.m_OnRemoveItem += OnRemove;
            m_DictionaryUI.m_OnAddItem += OnAdd;
            m_DictionaryUI.m_OnReorder += OnReorder;
            m_DictionaryUI.m_OnListSelect += OnSelect;
            m_DictionaryUI.m_OnRename += OnRename;

            // Only a drill-down list raises m_DrillDown, so only the story-event list forwards
            // m_OnDrillDown.
            if (typeof(T2) == typeof(FTKDataUIDrillDown))
            {
                FTKDataUIDrillDown drillDown = (FTKDataUIDrillDown)m_DictionaryUI;
                drillDown.m_DrillDown += OnDrillDown;
            }

            m_UIObject.SetActive(true);
        }

        /// <summary>
        /// The list index is taken as the child's sibling index; Destroy takes effect at the end of
        /// the frame.
        /// </summary>
        void OnRemove(int _i)
        {
            UnityEngine.Object.Destroy( m_SourceGO.transform.GetChild(_i).gameObject );
        }

        /// <summary>
        /// The key becomes the new object's name. Setting the parent appends it as the last child
        /// of the source object.
        /// </summary>
        void OnAdd(object _obj, object _val)
        {
            Component val = (Component)_val;
            val.gameObject.name = (string)_obj;
            val.transform.parent = m_SourceGO.transform;
        }

        /// <summary>
        /// Moving the sibling keeps child order in step with the reordered list, which later index
        /// lookups rely on.
        /// </summary>
        void OnReorder(int _old, int _new)
        {
            m_SourceGO.transform.GetChild(_old).SetSiblingIndex(_new);
        }

        void OnRename(int _index, string _newKey)
        {
            m_SourceGO.transform.GetChild(_index).name = _newKey;
        }

        void OnSelect(int _i)
        {
            if (m_OnSelect != null)
                m_OnSelect(_i);
        }

        void OnDrillDown(int _i)
        {
            if (m_OnDrillDown != null)
                m_OnDrillDown(_i);
        }
    }

    /// <summary>
    /// The stage list shows the children of the game-definition object; the event list shows the
    /// children of the selected stage or of the event drilled into.
    /// </summary>
    TransformDictionary<GameStage, FTKDataUIDict> m_GameStages;
    TransformDictionary<StoryEventBase, FTKDataUIDrillDown> m_StoryEvents;

    /// <summary>
    /// Keys of m_UserModTexts, offered to fields marked UserTextLookup. It is rebuilt on open and
    /// refreshed after a UserText entry is added.
    /// </summary>
    UIWidgets.ObservableList<string> m_UserTextLookup = new UIWidgets.ObservableList<string>();

    EditInfo m_EditInfo = new EditInfo();

    /// <summary>
    /// Static switches for the editor: stage list, field UI, and map layout tab. An empty
    /// DebugField means every field is shown.
    /// </summary>
    private static bool ShowGameStage = true;
    private static bool ShowFields = true;
    private static bool ShowMapLayout = true;
    private static string DebugField = string.Empty;

    public Tabs m_GameDefTabRoot;
    GameDefTab[] m_GameDefTabs;

    public GameObject m_GameDefinitionGO;

    MapLayoutEdit m_MapLayoutEdit;

    public string m_LastOpenPath = string.Empty;


    // Steam
    private PublishedFileId_t m_PublishedFileId;
    private UGCUpdateHandle_t m_UGCUpdateHandle;
    private UGCQueryHandle_t m_UGCQueryHandle;
    private WaitDialog m_ConnectWaitDialog;
    private bool m_ReplaceUpload;

    public class CreateUGCItem
    {
        public enum Visibility { Public, FriendsOnly, Private };
        public string m_ItemTitle;
        public string m_Description;
        public string m_Language;
        public string m_Metadata;
        public Visibility m_Visibility;
        public List<string> m_Tags;
    }

    
    /// <summary>
    /// The instance is set before base.Awake so Instance is usable during base initialisation. Save
    /// and Workshop stay disabled and the edit area hidden until OpenFileSelected loads a project.
    /// </summary>
    protected override void Awake()
    {
        gInstance = this;
    
        base.Awake();

        CreateDataSources();

        m_GameStages = new TransformDictionary<GameStage, FTKDataUIDict>(m_GameStageGO);
        m_GameStages.m_OnSelect += OnGameStageSelect;

        m_StoryEvents = new TransformDictionary<StoryEventBase, FTKDataUIDrillDown>(m_StoryEventGO);
        m_StoryEvents.m_OnDrillDown += OnDrillDownStoryEvent;

        m_DrillDownText.text = string.Empty;
        m_LastOpenPath = PlayerPrefs.GetString(LAST_PATH, string.Empty);

        PublishPlatform.Instance.IsInitialized();


        m_ButtonNew.interactable = true;
        m_ButtonOpen.interactable = true;
        m_ButtonSave.interactable = false;
        m_ButtonClose.interactable = true;
        m_ButtonRunFTK.interactable = true;
        m_ButtonWorkshop.interactable = false;

        m_EditRoot.gameObject.SetActive(false);

    }

    void Start()
    {
        
    }

    /// <summary>
    /// Every source is a separate component on the same m_DataRoot object, one per SourceType
    /// value, four in all.
    /// </summary>
    void CreateDataSources()
    {
        m_DataSources = new Dictionary<SourceType, FTKDataSource>();
        SourceType[] sourceTypes = (SourceType[])System.Enum.GetValues(typeof(SourceType));
        foreach (var t in sourceTypes)
        {
            FTKDataSource s = m_DataRoot.gameObject.AddComponent<FTKDataSource>();
            m_DataSources.Add(t, s);
        }
    }

    void Update()
    {
    
    }

    /// <summary>
    /// Shows a clone of the folder dialog rooted at the last opened folder. The chosen folder is
    /// opened as an existing project, and the clone is destroyed afterwards.
    /// </summary>
    public void OnButtonOpen()
    {
        var fd = m_FolderDialog.Clone();

        string person = m_LastOpenPath;
        fd.DirectoryTreeView.RootDirectory = person;
        fd.Show(person, response => {
            OpenFileSelected(response, false);
            Destroy(fd.gameObject);
        });
    }

    /// <summary>
    /// Saves into the folder last opened or saved, which OpenFileSelected sets before Save is
    /// enabled.
    /// </summary>
    public void OnButtonSave()
    {
        SaveFileSelected(m_LastOpenPath);
    }

    public void OnButtonNew()
    {
        NewProjectDialog dlg = (NewProjectDialog) m_NewProjectDialog.Clone();
        dlg.Show2();
    }

    public void OnButtonClose()
    {
        Application.Quit();
    }

    public void OnButtonRunFTK()
    {
        SceneManager.LoadScene("FTK_main");
    }

    /// <summary>
    /// Loads GameDefinition.ftk from the folder _foldername and makes it the edited project. The
    /// project name is the last path segment: "Mods/Alpha" gives "Alpha", while a trailing
    /// separator as in "Mods/Alpha/" gives an empty name.
    /// </summary>
    public void OpenFileSelected(string _foldername, bool _isNew)
    {
        string[] splits = _foldername.Split(Path.DirectorySeparatorChar);
        m_ProjectName.text = splits[splits.Length-1];

        // The path is remembered before reading, so a folder whose file can't be read is still
        // stored as the last path.
        m_LastOpenPath = _foldername;
        PlayerPrefs.SetString(LAST_PATH, m_LastOpenPath);
        
        string s;
        // A read failure only logs and returns, leaving any current project and button states
        // unchanged.
        try
        {
            s = File.ReadAllText(m_LastOpenPath + Path.DirectorySeparatorChar + "GameDefinition.ftk");
        }
        catch (Exception)
        {
            Debug.Log("File Open Error");
            return;
        }
        // A parse exception from malformed JSON isn't caught here and leaves this method.
        GameDefinition.GameDefinitionSerialize gds = JsonUtility.FromJson<GameDefinition.GameDefinitionSerialize>(s);

        GameObject go = gds.LoadGameDefinition();
        if (go)
        {
            m_ButtonNew.interactable = true;
            m_ButtonOpen.interactable = true;
            m_ButtonSave.interactable = true;
            m_ButtonClose.interactable = true;
            m_ButtonRunFTK.interactable = true;
            m_ButtonWorkshop.interactable = true;

            m_EditRoot.gameObject.SetActive(true);

            // Replacing a project destroys the previous object. The event list is cleared here
            // because the stage list is cleared by LoadFrom below.
            if (m_GameDefinitionGO)
            {
                Destroy(m_GameDefinitionGO);

                m_StoryEvents.Clear();
            }

            go.transform.parent = m_DataRoot.transform;
            go.transform.localPosition = Vector3.zero;
            m_GameDefinitionGO = go;
            m_EditInfo.m_GameDefinition = m_GameDefinitionGO.GetComponent<GameDefinition>();
            m_EditInfo.m_GameStage = m_GameDefinitionGO.GetComponentInChildren<GameStage>();
            m_EditInfo.m_StoryQuest = m_GameDefinitionGO.GetComponentInChildren<StoryQuest>();
            m_EditInfo.m_StoryEvent = m_GameDefinitionGO.GetComponentInChildren<StoryEvent>();



            

            // A new project always gets a fresh GUID. An existing one reuses m_GOName when it
            // parses as a GUID; a value such as "abc" or null throws, which is caught, and a fresh
            // GUID is used instead.
            Guid id;
            if (_isNew)
            {
                // new project, we have to generate GUID for the user created game
                id = Guid.NewGuid();
                m_GameDefName = id.ToString();
            }
            else
            {
                try
                {
                    // assuming existing GUID name, use it.
                    id = new Guid(gds.m_GOName);
                    m_GameDefName = id.ToString();
                }
                catch (Exception)
                {
                    // replace with new GUID
                    id = Guid.NewGuid();
                    m_GameDefName = id.ToString();
                }
            }
            m_UserModGameDefGUID.text = m_GameDefName;

            if (ShowGameStage)
            {
                m_GameStages.LoadFrom(m_GameDefinitionGO, "Stages", null);
            }
            m_DrillDownUpButton.interactable = false;

            // A new list instance is made rather than cleared; FillGameDefTabs below binds lookup
            // fields to this instance.
            m_UserTextLookup = new UIWidgets.ObservableList<string>();
            if (m_EditInfo.m_GameDefinition.m_UserModTexts != null)
            {
                m_UserTextLookup.AddRange(m_EditInfo.m_GameDefinition.m_UserModTexts.Keys);
            }

            GameDefinition gd = m_GameDefinitionGO.GetComponent<GameDefinition>();
            gd.m_GUID = id;

            // Order matters: FillGameDefTabs reads the source set by UpdateDataSources, and it
            // assigns m_MapLayoutEdit, which Init uses below.
            UpdateDataSources();
            FillGameDefTabs();

            if (ShowMapLayout)
            {
                // An empty layout set gets a default layout "Map Layout 1" holding one realm
                // caster "Realm 1", so the editor has an entry to show.
                if (gd.m_UserDefinedMapLayout.Count == 0)
                {
                    MapLayoutData layout = new MapLayoutData();
                    layout.m_RealmCasters.Add("Realm 1", new RealmCasterData());
                    gd.m_UserDefinedMapLayout.Add("Map Layout 1", layout);
                }
                m_MapLayoutEdit.Init(gd.m_UserDefinedMapLayout);
            }
        } else
        {
            Debug.Log("Load Failed");
        }
    }

    /// <summary>
    /// _filename is a folder, and the file GameDefinition.ftk is written inside it. The editor's
    /// layouts are copied onto the object first, and m_GameDefName is stored as m_GOName so the
    /// next open reuses the same GUID. A project must already be open, because m_GameDefinitionGO
    /// is dereferenced.
    /// </summary>
    public void SaveFileSelected(string _filename)
    {
        m_LastOpenPath = _filename;
        PlayerPrefs.SetString(LAST_PATH, m_LastOpenPath);

        GameDefinition gameDef = m_GameDefinitionGO.GetComponent<GameDefinition>();

        gameDef.m_UserDefinedMapLayout = m_MapLayoutEdit.MapLayouts;
        GameDefinition.GameDefinitionSerialize gds = new GameDefinition.GameDefinitionSerialize(gameDef);
        gds.m_GOName = m_GameDefName;
        string fileContents = JsonUtility.ToJson(gds, true);
        File.WriteAllText(_filename + Path.DirectorySeparatorChar + "GameDefinition.ftk", fileContents);
    }


    
    void UpdateDataSources()
    {
        m_DataSources[SourceType.GameDefinition].SetSource(m_EditInfo.m_GameDefinition);
    }

    /// <summary>
    /// Rebuilds the tabs: it destroys the old tab objects, then collects distinct InspectorShowIf
    /// member names in field order. With three names and ShowMapLayout on, the array holds 3 + 2 =
    /// 5 tabs: the named ones, then Image, then MapLayout.
    /// </summary>
    void FillGameDefTabs()
    {
        foreach (var tab in m_GameDefTabRoot.TabObjects)
        {
            Destroy(tab.TabObject);
        }

        Type t = typeof(GameDefinition);
        FieldInfo[] fields = t.GetFields(BindingFlags.Public | BindingFlags.Instance);

        List<string> tabNames = new List<string>();
        foreach (FieldInfo f in fields)
        {
            object[] attributes;

            attributes = f.GetCustomAttributes(typeof(InspectorShowIfAttribute), false);
            foreach (var attrib in attributes)
            {
                string conditionalMemberName = ((InspectorShowIfAttribute)attrib).ConditionalMemberName;
                if (!tabNames.Contains(conditionalMemberName))
                    tabNames.Add(conditionalMemberName);
            }

        }

        
        object gdef = m_DataSources[SourceType.GameDefinition].m_SourceObject;

        m_GameDefTabs = new GameDefTab[tabNames.Count];
        Tab[] tabs = new Tab[tabNames.Count + (ShowMapLayout ? 2 : 1)];
        int i = 0;
        foreach (var name in tabNames)
        {
            GameObject g = Instantiate(m_TabPanelPrefab, m_GameDefTabRoot.transform);
            Transform content = g.GetComponent<GameDefTab>().m_Content;

            tabs[i++] = new Tab()
            {
                TabObject = g.gameObject,
                Name = name.Remove(0, 6)
            };

            // Uses the condition name as the filter, so this tab shows only fields whose
            // InspectorShowIf names it.
            FillUI(gdef, name, content, null);
        }

        tabs[i++] = new Tab()
        {
            TabObject = Instantiate(m_ImageTabPanelPrefab, m_GameDefTabRoot.transform),
            Name = "Image"
        };

        if (ShowMapLayout)
        {
            GameObject g = Instantiate(m_MayLayoutEditPrefab, m_GameDefTabRoot.transform);
            tabs[i++] = new Tab()
            {
                TabObject = g,
                Name = "MapLayout"
            };
            // Replaced on every rebuild; OpenFileSelected and SaveFileSelected use this editor.
            m_MapLayoutEdit = g.GetComponent<MapLayoutEdit>();
        }
        
        m_GameDefTabRoot.TabObjects = tabs;
    }

    // Fill UI call. filter applied if not empty
    public void FillUI(object obj, string _filter, Transform _uiRoot, string _listTitle)
    {
        // Creates and binds a data UI under _uiRoot. A generic list or dictionary gets one UI for
        // the whole object; any other object gets one UI per public instance field that passes the
        // skip rules below.
        if (!ShowFields)
            return;

        // If you are a list or a dictionary...
        if (obj.GetType().IsGenericType && (obj is IList || obj is IDictionary))
        {
            // Fill elements if you are a list or dictionary
            {
                FTKDataUI root = FTKDataUI.CreateDataUI(obj.GetType(), _uiRoot);

                if (root)
                {
                    root.gameObject.SetActive(true);
                    root.InitUI();
                    root.Bind(obj, null, true, _listTitle, null, null);
                }
            }
        }
        else
        {
            FieldInfo[] fields = obj.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance);

            foreach (FieldInfo f in fields)
            {

                bool isLookup = false;

                // if this is for debug (show one thing)
                if (!string.IsNullOrEmpty(DebugField) && f.Name != DebugField)
                    continue;

                // Hide if it's subquest
                if (m_IsUnderSubQuest)
                {
                    var hideAttrib = f.GetCustomAttributes(typeof(FTKMakerHideIfSubQuest), false);
                    if (hideAttrib.Length > 0)
                        continue;
                }

                // Hide in maker
                if (f.GetCustomAttributes(typeof(FTKMakerHide), false).Length > 0)
                    continue;

                // With a filter, a field is kept only if one of its InspectorShowIf attributes
                // names the filter; the NonSerialized and HideInInspector checks are applied only
                // in the unfiltered branch.
                if (!string.IsNullOrEmpty(_filter))
                {
                    var depends = f.GetCustomAttributes(typeof(InspectorShowIfAttribute), false);
                    bool isSelected = false;
                    foreach (var dep in depends)
                    {
                        if (((InspectorShowIfAttribute)dep).ConditionalMemberName == _filter)
                        {
                            isSelected = true;
                            break;
                        }
                    }

                    if (!isSelected)
                        continue;

                    var userTextLookup = f.GetCustomAttributes(typeof(UserTextLookup), false);
                    if (userTextLookup.Length > 0)
                    {
                        isLookup = true;
                    }
                }
                else
                {
                    var dontSerialize = f.GetCustomAttributes(typeof(System.NonSerializedAttribute), false);
                    if (dontSerialize.Length > 0)
                        continue;

                    var hideInInspector = f.GetCustomAttributes(typeof(UnityEngine.HideInInspector), false);
                    if (hideInInspector.Length > 0)
                        continue;

                    var userTextLookup = f.GetCustomAttributes(typeof(UserTextLookup), false);
                    if (userTextLookup.Length > 0)
                    {
                        isLookup = true;
                    }
                }


                // We are using this one as tooltip
                var tooltipAttributes = f.GetCustomAttributes(typeof(Tooltip), false);
                string tooltip = null;
                foreach (var tag in tooltipAttributes)
                {
                    Tooltip t = (Tooltip)tag;
                    if (t.ToolTipText != null)
                    {
                        tooltip = tooltip == null ? t.ToolTipText : tooltip + "\n\n" + t.ToolTipText;
                    }
                }

                // Chosen by field name: m_UserText gets a multi-line input and m_UserModTexts gets
                // the big list layout.
                Dictionary<FTKDataUI.UIPreference, object> overrideUI = null;
                if (f.Name == "m_UserText")
                {
                    overrideUI = new Dictionary<FTKDataUI.UIPreference, object>();
                    overrideUI.Add(FTKDataUI.UIPreference.MultiLine, 0);
                }
                else if (f.Name == "m_UserModTexts")
                {
                    overrideUI = new Dictionary<FTKDataUI.UIPreference, object>();
                    overrideUI.Add(FTKDataUI.UIPreference.BigList, 0);
                }

                // When CreateDataUI returns nothing for the field type, the field gets no UI.
                FTKDataUI root = FTKDataUI.CreateDataUI(f.FieldType, _uiRoot, overrideUI);

                if (root)
                {
                    root.InitUI();
                    if (isLookup)
                    {
                        root.Bind(obj, f.Name, true, null, m_UserTextLookup, tooltip);
                    }
                    else
                    {
                        root.Bind(obj, f.Name, true, null, null, tooltip);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Opens a modal dialog that edits the value behind _dataUI, creating the value first if it is
    /// null. The template clone's existing children are removed so only the fields added by FillUI
    /// appear.
    /// </summary>
    public void ShowEditDialog(FTKDataUI _dataUI, Action _afterClosed = null)
    {
        if (_dataUI.GetSourceValue() == null)
            _dataUI.CreateValue();

        Dialog d = m_DialogTemplate.Clone();
        EditDialog ed = d.GetComponent<EditDialog>();

        foreach (Transform child in ed.m_DialogRoot)
        {
            Destroy(child.gameObject);
        }

        bool isSubQuest = false;
        // A story event whose parent has no GameStage is nested under another event, so
        // sub-quest-hidden fields are suppressed while this dialog is open.
        if (_dataUI.m_ValueType == typeof(StoryEventBase))
        {
            StoryEventBase quest = (StoryEventBase)_dataUI.m_Value;
            if (!quest.gameObject.transform.parent.GetComponent<GameStage>())
            {
                isSubQuest = true;
            }
        }

        if (isSubQuest)
            m_IsUnderSubQuest = true;

        // The title is the nicified field name. With no field name, it is built from the parent's
        // field name and the value type name; with no parent either, it stays empty.
        string listTitle = _dataUI.m_FieldName;
        if (string.IsNullOrEmpty(listTitle))
        {
            if (_dataUI.m_ParentData)
            {
                listTitle = FTKDataUI.NicifyName(_dataUI.m_ParentData.m_FieldName) + ": " + FTKDataUI.NicifyName(_dataUI.m_ValueType.Name);
            }
        }
        else
        {
            listTitle = FTKDataUI.NicifyName(listTitle);
        }

        FillUI(_dataUI.GetSourceValue(), null, ed.m_DialogRoot, listTitle);
        ed.Show(listTitle, "Simple Modal Dialog.", new DialogActions
        {
            {
                "Close",
                () => {
                    // The Close action clears the sub-quest flag only if this dialog set it, then
                    // runs _afterClosed.
                    if (isSubQuest)
                        m_IsUnderSubQuest = false;

                    if (_afterClosed != null)
                        _afterClosed.Invoke();

                    return true;
                }
            },
        }, "Close", null, null, true, null, new Color(0, 0, 0, 0.8f));

    }

    /// <summary>
    /// The list index is the sibling index of the stage under the game-definition object.
    /// </summary>
    public void OnGameStageSelect(int _i)
    {
        Transform t = m_GameStages.m_SourceGO.transform.GetChild(_i);
        m_StoryEvents.LoadFrom(t.gameObject, "Events", StoryEventAddCallback);    
    }

    /// <summary>
    /// Decides how a new entry is created when the user adds to a list. A type with no
    /// FTKMakerChooseType attribute gets a default value straight away. Otherwise a dialog lists
    /// the derived types, and the chosen one is created as a component on a new GameObject or as a
    /// plain instance.
    /// </summary>
    public void StoryEventAddCallback(FTKDataUIListBase.TypeHandler _typeHandler, object _k)
    {
        if (_typeHandler.m_ListBase is FTKDataUIDict)
        {
            FTKDataUIDict dictionaryBase = (FTKDataUIDict)_typeHandler.m_ListBase;
            Type genType = dictionaryBase.m_ListValueType;

            // is this list allows sub class types?
            var subClassTypeAttribs = genType.GetCustomAttributes(typeof(FTKMakerChooseType), true);
            // Adding a UserText entry also refreshes the lookup keys. BeginUpdate/EndUpdate group
            // the clear and refill into one change for bound widgets.
            if (genType == typeof(GameDefinition.UserText))
            {
                _typeHandler.OnAdd2(_k, dictionaryBase.CreateDictionaryValue());
                m_UserTextLookup.BeginUpdate();
                m_UserTextLookup.Clear();
                m_UserTextLookup.AddRange(m_EditInfo.m_GameDefinition.m_UserModTexts.Keys);
                m_UserTextLookup.EndUpdate();
            }
            else if (subClassTypeAttribs.Length == 0)
            {
                _typeHandler.OnAdd2(_k, dictionaryBase.CreateDictionaryValue());
            }
            else
            {
                DialogActions actions = new DialogActions();
                Type[] t2 = FTKDataUI.GetAllDeriveClass(genType);

                // populate selections
                foreach (Type t in t2)
                {
                    Func<bool> func = () =>
                        {

                            if (t.IsSubclassOf(typeof(Component)))
                            {
                                // Component types can't be constructed directly, so a GameObject
                                // named after the key _k is made to hold the component.
                                GameObject g = new GameObject(_k.ToString());
                                Component comp = (Component)g.AddComponent(t);
                                _typeHandler.OnAdd2(_k, comp);
                            }
                            else
                            {
                                _typeHandler.OnAdd2(_k, Activator.CreateInstance(t));
                            }
                    return true;
                        };

                    actions.Add(t.Name, func);
                }

                ChooseTypeDialog d = (ChooseTypeDialog)m_ChooseTypeDialog.Clone();
                d.Show(actions);
            }
        }
        else
        {
            // Lists have no separate value: the new element is passed as the key argument and the
            // value as null.
            FTKDataUIListBase listBase = _typeHandler.m_ListBase;
            Type genType = listBase.m_ListKeyType;

            var subClassTypeAttribs = genType.GetCustomAttributes(typeof(FTKMakerChooseType), true);
            if (subClassTypeAttribs.Length == 0)
            {
                _typeHandler.OnAdd2(Activator.CreateInstance(genType), null);
            }
            else
            {
                DialogActions actions = new DialogActions();
                Type[] t2 = FTKDataUI.GetAllDeriveClass(genType);

                // populate selections
                foreach (Type t in t2)
                {
                    Func<bool> func = () =>
                    {

                        if (t.IsSubclassOf(typeof(Component)))
                        {
                            GameObject g = new GameObject(_k.ToString());
                            Component comp = (Component)g.AddComponent(t);
                            _typeHandler.OnAdd2(comp, null);
                        }
                        else
                        {
                            _typeHandler.OnAdd2(Activator.CreateInstance(t), null);
                        }
                        return true;
                    };

                    actions.Add(t.Name, func);
                }

                ChooseTypeDialog d = (ChooseTypeDialog)m_ChooseTypeDialog.Clone();
                d.Show(actions);
                // Rebuilds the dialog's layout at once instead of waiting for the next layout
                // pass, so it is sized for the buttons just added.
                LayoutRebuilder.ForceRebuildLayoutImmediate(d.GetComponent<RectTransform>());
            }
        }
    }
    



    /// <summary>
    /// Reloads the event list with the children of the chosen event, so there is a parent to return
    /// to and Up is enabled.
    /// </summary>
    void OnDrillDownStoryEvent(int _i)
    {
        m_DrillDownUpButton.interactable = true;

        Transform t = m_StoryEvents.m_SourceGO.transform.GetChild(_i);
        m_StoryEvents.LoadFrom(t.gameObject, "Events", StoryEventAddCallback);

        UpdateDrillDownText();
    }

    /// <summary>
    /// Reloads the parent of the current source; once that parent is a stage, there is no higher
    /// level to go to, so Up is disabled.
    /// </summary>
    public void OnDrillDownUp()
    {
        Transform t = m_StoryEvents.m_SourceGO.transform.parent;
        m_StoryEvents.LoadFrom(t.gameObject, "Events", StoryEventAddCallback);

        if (t.GetComponent<GameStage>())
        {
            m_DrillDownUpButton.interactable = false;
        }

        UpdateDrillDownText();
    }

    /// <summary>
    /// Walks up from the current source to the nearest GameStage and prepends each name. For stage
    /// S containing event A containing event B, source B gives "A/B/" and source S gives "". The
    /// source must have a GameStage ancestor, or the walk reaches a null parent.
    /// </summary>
    public void UpdateDrillDownText()
    {
        GameObject g = m_StoryEvents.m_SourceGO;

        string s = string.Empty;
        while (!g.GetComponent<GameStage>())
        {
            s = g.name + "/" + s;
            g = g.transform.parent.gameObject;
        }
        m_DrillDownText.text = s;
    }


    /// <summary>
    /// Queries the first page of items the signed-in user has published for this app, ready to use
    /// and newest first. CallResult routes the completion to OnSteamUGCQueryCompleted, and the
    /// handle is kept so the results can be read there.
    /// </summary>
    public void OnButtonUpload()
    {
        CallResult<SteamUGCQueryCompleted_t> steamUGCQueryCompleted = CallResult<SteamUGCQueryCompleted_t>.Create(this.OnSteamUGCQueryCompleted);
        this.m_UGCQueryHandle = SteamUGC.CreateQueryUserUGCRequest(SteamUser.GetSteamID().GetAccountID(),
            EUserUGCList.k_EUserUGCList_Published, // search published ones belongs to the user
            EUGCMatchingUGCType.k_EUGCMatchingUGCType_Items_ReadyToUse,
            EUserUGCListSortOrder.k_EUserUGCListSortOrder_CreationOrderDesc,
            AppId_t.Invalid,
            SteamUtils.GetAppID(),
            1u);
        SteamAPICall_t hAPICall = SteamUGC.SendQueryUGCRequest(this.m_UGCQueryHandle);
        steamUGCQueryCompleted.Set(hAPICall, null);
        

        m_ConnectWaitDialog = (WaitDialog)Instance.m_WaitDialog.Clone();
        m_ConnectWaitDialog.Show("Steam Workshop", "Connecting To Workshop");
    }

    /// <summary>
    /// Closes the connecting dialog, copies result indices 0 to m_unNumResultsReturned - 1 from the
    /// stored query handle, and passes them to a new workshop dialog.
    /// </summary>
    void OnSteamUGCQueryCompleted(SteamUGCQueryCompleted_t pCallback, bool bIOFailure)
    {
        m_ConnectWaitDialog.Hide();

        // collect query results
        List<SteamUGCDetails_t> results = new List<SteamUGCDetails_t>();

        for (int i = 0; i < pCallback.m_unNumResultsReturned; i++)
        {
            SteamUGCDetails_t nativeResult = new SteamUGCDetails_t();
            bool result = SteamUGC.GetQueryUGCResult(m_UGCQueryHandle, (uint)i, out nativeResult);
            results.Add(nativeResult);
        }

        WorkshopDialog d = (WorkshopDialog)m_WorkshopDialog.Clone();
        d.Show(m_ReplaceUpload, results);
    }
}
