/*
 * Builds the row and list-view widgets for an editable data list. Each row spawns a key input from
 * a prefab and binds it to the parent list. Rows support click-to-select, a remove button and drag
 * reordering through a shared drop indicator. The list view wraps its entries in an observable
 * list, and assigning a new data source destroys the old rows and creates one row per entry. Each
 * new row gets Initialize right after it is instantiated, then Initialize2 on Start, which reads
 * its description from the parent's string list at its sibling index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using System.Linq;


public class FTKDataUIListItem : MonoBehaviour, IPointerClickHandler, IBeginDragHandler, IEndDragHandler, IDragHandler
{
	public FTKDataUIInput m_InputFieldPrefab;
	public bool m_HasValueInput = false;
	[System.NonSerialized]
	public FTKDataUIInput m_KeyInput;
	[System.NonSerialized]
	public FTKDataUIListBase m_Parent;
	[System.NonSerialized]
	public FTKDataUIListItem m_ListComponent;
	[System.NonSerialized]
	public bool m_ForceUpdate = false;
	public string m_Description;
	public Button m_RemoveButton;


	/// <summary>
	/// Position among the container's children; the parent's selection and string list are indexed
	/// by it, so visual order must match data order.
	/// </summary>
	public int Index { get { return transform.GetSiblingIndex(); } }

	/// <summary>
	/// Initialize must already have run, because Initialize2 dereferences m_Parent and m_KeyInput.
	/// </summary>
	public void Start()
	{
		Initialize2(Index);
		OnSelected(false);
	}
	public void Initialize( FTKDataUIListBase _parent, UIWidgets.ListViewItem _item=null)
	{

		m_ListComponent = this;
	
		m_Parent = _parent;

		// Clearing first keeps a re-initialized row from stacking several OnRemove listeners on
		// the button.
		m_RemoveButton.onClick.RemoveAllListeners();
		m_RemoveButton.onClick.AddListener(OnRemove);

		if (m_KeyInput == null)
		{
			m_KeyInput = Object.Instantiate(m_InputFieldPrefab, transform);
			m_KeyInput.transform.SetSiblingIndex(0);
		}
		else {
			// Clears the reused input's m_Binded and m_InitUI flags before Initialize2 calls
			// InitUI and Bind on it again.
			m_KeyInput.m_Binded = false;
			m_KeyInput.m_InitUI = false;
		}
	}

	public void Initialize2(int _index)
	{
		m_ForceUpdate = false;
		// Keys are passed to Bind as locked when the parent is a dictionary list.
		bool isKeyLocked = m_Parent is FTKDataUIDict;
		m_KeyInput.m_ListItem = this;
		m_KeyInput.InitUI();
		m_KeyInput.Bind(m_Parent, this, isKeyLocked);

		// An index outside the parent's m_DataStringList throws here.
		m_Description = m_Parent.m_DataStringList[_index].s;

		m_RemoveButton.gameObject.SetActive(false);

	}
	/// <summary>
	/// Shows the remove button only while selected and forwards the selection state to the key
	/// input.
	/// </summary>
	public void OnSelected(bool _en)
	{
		if (_en)
		{
			m_RemoveButton.gameObject.SetActive(true);
		}
		else
		{
			m_RemoveButton.gameObject.SetActive(false);
		}
		if (m_KeyInput)
		{
			m_KeyInput.OnSelected(true, _en);
		}
	}

	public void OnRemove()
	{
		// Finds the nearest list among the ancestors instead of using m_Parent.
		FTKDataUIListBase parent = GetComponentInParent<FTKDataUIListBase>();
		parent.OnRemove(this);
	}

	void Update()
	{
		if(m_ForceUpdate)
		{
			Initialize2(m_ListComponent.Index);
		}

		if (m_ListComponent.Index != transform.GetSiblingIndex())
		{
			transform.SetSiblingIndex(m_ListComponent.Index);
		}
	}

	public void OnPointerClick(PointerEventData _ed)
	{
		m_Parent.OnListSelect(Index);
	}

	/// <summary>
	/// Drag state: m_OldParent lets OnEndDrag return the drop indicator to where it came from,
	/// m_OldIndex is the dragged row's start slot and m_NewIndex is the slot OnDrag last chose.
	/// </summary>
	Transform m_OldParent;
	int m_OldIndex = 0;
	int m_NewIndex = 0;
	public void OnBeginDrag(PointerEventData _ed)
	{
		m_OldIndex = transform.GetSiblingIndex();
		m_Parent.m_ListView.m_DropIndicator.gameObject.SetActive(true);
		m_OldParent = m_Parent.m_ListView.m_DropIndicator.transform.parent;
		// Moving the indicator into the row container lets its sibling index mark the drop slot.
		m_Parent.m_ListView.m_DropIndicator.transform.SetParent(transform.parent);
		foreach (Transform child in m_Parent.m_ListView.Container)
		{
			FTKDataUIListItem item = child.GetComponent<FTKDataUIListItem>();
			if (item)
			{
				// Key inputs stay disabled for the whole drag and are re-enabled in OnEndDrag.
				item.m_KeyInput.enabled = false;
			}
		}

	}

	public void OnEndDrag(PointerEventData _ed)
	{
		m_Parent.m_ListView.m_DropIndicator.gameObject.SetActive(false);
		m_Parent.m_ListView.m_DropIndicator.transform.SetParent(m_OldParent);
		// When moving down, taking the row out of its old slot shifts the target up by one; e.g.
		// old index 1 and m_NewIndex 4 reorder 1 to 3.
		if (m_NewIndex > m_OldIndex)
		{
			m_NewIndex--;
		}
		m_Parent.m_ListView.m_DataParent.Reorder(m_OldIndex, m_NewIndex);
		// Runs after the indicator has gone back to its old parent, so the loop sees only rows.
		foreach (Transform child in m_Parent.m_ListView.Container)
		{
			child.GetComponent<FTKDataUIListItem>().m_KeyInput.enabled = true;
		}
	}

	/// <summary>
	/// Finds, among rows at or above the pointer (UI y grows upward), the one with the lowest y,
	/// and puts the indicator just after it.
	/// </summary>
	public void OnDrag(PointerEventData _ed)
	{
		Transform closestItem = m_Parent.m_ListView.Container.transform.GetChild(0);
		RectTransform container = m_Parent.m_ListView.Container.GetComponent<RectTransform>();
		Vector2 pos;
		RectTransformUtility.ScreenPointToLocalPointInRectangle(container, _ed.position, null, out pos);
		bool atTheTopOfTheList = true;
		foreach (Transform dragItem in container)
		{
			if (dragItem == m_Parent.m_ListView.m_DropIndicator.transform)
				continue;
			if (pos.y <= dragItem.localPosition.y)
			{
				atTheTopOfTheList = false;
				
				if (dragItem.localPosition.y < closestItem.localPosition.y)
				{
					closestItem = dragItem;
				}
			}
			
		}

		// No row is at or above the pointer, so the slot is the top of the list.
		if (atTheTopOfTheList)
		{
			m_NewIndex = 0;
			m_Parent.m_ListView.m_DropIndicator.transform.SetSiblingIndex(m_NewIndex);
		}
		else
		{
			m_NewIndex = closestItem.GetSiblingIndex() + 1;
			m_Parent.m_ListView.m_DropIndicator.transform.SetSiblingIndex(m_NewIndex);
		}
	}

}

/// <summary>
/// Wraps one display string; rows use its s field as their description.
/// </summary>
public class FTKDataUIListDisplay
{
	public string s;
	public FTKDataUIListDisplay(string _s)
	{
		s = _s;
	}
}


public class FTKDataUIListView : MonoBehaviour
{ 

	public Transform Container;
	public FTKDataUIListItem DefaultItem;
	public GameObject m_DropIndicator;

	[SerializeField]
	protected List<FTKDataUIListDisplay> customItems = new List<FTKDataUIListDisplay>();
    public FTKDataUIListView.ListViewCustomEvent OnSelectObject = new FTKDataUIListView.ListViewCustomEvent();
    public FTKDataUIListView.ListViewCustomEvent OnDeselectObject = new FTKDataUIListView.ListViewCustomEvent();
    [System.NonSerialized]
    private bool isListViewCustomInited;

	[System.NonSerialized]
	public FTKDataUIListBase m_DataParent;

	protected UIWidgets.ObservableList<FTKDataUIListDisplay> dataSource;


	/// <summary>
	/// The getter builds the observable list lazily from customItems; the setter runs Init once,
	/// then rebuilds all rows.
	/// </summary>
	public virtual UIWidgets.ObservableList<FTKDataUIListDisplay> DataSource
	{
		get
		{
			if (dataSource == null)
			{
				dataSource = new UIWidgets.ObservableList<FTKDataUIListDisplay>(customItems, true);
				dataSource.OnChange += UpdateItems;
				customItems = null;
			}

			return dataSource;
		}

		set
		{
			if (!isListViewCustomInited)
			{
				Init();
			}
			SetNewItems(value, true);
		}
	}

	protected virtual void SetNewItems(UIWidgets.ObservableList<FTKDataUIListDisplay> newItems, bool updateView = true)
	{
		// Unsubscribes from the old list before swapping; the handler is re-attached to the new
		// list at the end.
		DataSource.OnChange -= UpdateItems;
		while (Container.childCount > 0)
		{
			var t = Container.GetChild(0);
			// Destroy only takes effect at frame end, so detaching first is what makes childCount
			// fall and the loop finish.
			t.transform.SetParent(null);
			Destroy(t.gameObject);
		}

		dataSource = newItems;
		foreach (var s in newItems)
		{
			// One row per entry; each is initialized with m_DataParent before its Start reads a
			// description.
			var item = Object.Instantiate(DefaultItem, Container).GetComponent<FTKDataUIListItem>();
			item.Initialize(m_DataParent,null);
		}
		DataSource.OnChange += UpdateItems;
	}

    public void Init()
    {
		if (isListViewCustomInited)
		{
			return;
		}
		isListViewCustomInited = true;
	}

	public void UpdateItems()
	{
	}


	/// <summary>
	/// Unlike SetNewItems, keeps the same list object and only empties it.
	/// </summary>
	public void Clear()
	{
		while (Container.childCount > 0)
		{
			var t = Container.GetChild(0);
			t.transform.SetParent(null);
			Destroy(t.gameObject);
		}
		dataSource.Clear();
	}


	// Start is called before the first frame update
	void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

	/// <summary>
	/// A concrete UnityEvent&lt;int&gt; subclass so the event can be serialized; the int is an item
	/// index.
	/// </summary>
	[System.Serializable]
	public class ListViewCustomEvent : UnityEvent<int>
	{
	}

}

public class ListUIs : MonoBehaviour
{
	public EnumComboBox m_ComboBox;
	public Button m_AddButton;
	public FTKDataUIListView m_ListView;


}
