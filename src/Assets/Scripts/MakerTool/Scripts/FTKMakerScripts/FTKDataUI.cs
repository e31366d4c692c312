/*
 * Builds and binds editor widgets that show and edit one value taken from one of three sources: a
 * public instance field found by reflection, an entry of a parent list widget picked by index, or
 * a whole object. Bind records the source and value type, then UpdateUI reads the current value.
 * OnValueChange writes edits back through CommitDataToSource unless the change came from a
 * refresh. Update runs every frame and refreshes when the source no longer matches the cached
 * value. The static factories choose a prefab by type, giving List<> and Dictionary<,> list
 * widgets whose handler depends on the element or key type.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FTKDataUI : MonoBehaviour
{
	/// <summary>
	/// Only the presence of a key is checked, as with MultiLine and BigList in the factories; the
	/// mapped value is never read here.
	/// </summary>
	public enum UIPreference
	{
		None,
		MultiLine,
		BigList,
		LookupTable
	}

	/// <summary>
	/// Debug
	/// </summary>
	private static bool _EnableSimpleType = true;
	/// <summary>
	/// When a flag is false, CreateDataUI returns null for that category of type.
	/// </summary>
	private static bool _EnableGenericList = true;
	private static bool _EnableGenericDict = true;
	private static bool _EnableObjectType = true;

	public Text m_Label;
	public string m_FieldName;
	/// <summary>
	/// Cached copy of the shown value; HasSourceChanged compares it with the live source.
	/// </summary>
	public object m_Value;
	/// <summary>
	/// The object that owns the field when m_FieldInfo is set; otherwise it is the value itself.
	/// </summary>
	protected object m_SourceObject;

	private FieldInfo m_FieldInfo;

	public FTKDataUIListBase m_ParentData;
	public FTKDataUIListItem m_ListComponent;

	[System.NonSerialized]
	public bool 	m_UpdatingUI;
	public Type		m_ValueType;
	[System.NonSerialized]
	public bool 	m_InitUI = false;
	[System.NonSerialized]
	public bool 	m_Binded = false;

	protected MethodInfo m_FieldCheckInteractableMethod;

	public virtual void InitUI(){
		m_InitUI = true;
	}

	public Type GetValueType(){
		return m_ValueType;
	}

	/// <summary>
	/// Checks in order the field type, the parent list's key type, then the runtime type of the
	/// source, and returns null when none is set.
	/// </summary>
	public Type _GetValueType(){
		if (m_FieldInfo != null)
			return m_FieldInfo.FieldType;

		if (m_ParentData)
			return m_ParentData.m_ListKeyType;

		if (m_SourceObject != null)
			return m_SourceObject.GetType();

		return null;
	}

	/// <summary>
	/// Activator needs a public parameterless constructor on the value type. A list entry also
	/// becomes its own source object, and the new value is then written back through
	/// CommitDataToSource.
	/// </summary>
	public void CreateValue(){

		if (m_FieldInfo != null)
			m_Value = (System.Activator.CreateInstance(GetValueType()));
		else if (m_ParentData){
			m_SourceObject = m_Value = System.Activator.CreateInstance(GetValueType());
		} else {
			if (m_SourceObject != null){
				// probabily list or something else 
				Debug.LogError(string.Empty);
			}
		}

		CommitDataToSource();
	}

	/// <summary>
	/// The label is hidden in both branches. Dictionary entries edit the parent's value type, while
	/// other entries edit its key type.
	/// </summary>
	public virtual void Bind(FTKDataUIListBase _parent, FTKDataUIListItem _listComponent, bool _isDictEntry){
		m_Binded		 = true;
		m_ParentData 	 = _parent;
		m_ListComponent	 = _listComponent;

		if (_isDictEntry){
			// we don't need a label for this object
			m_Label.gameObject.SetActive(false);
			m_ValueType	 = _parent.m_ListValueType;
		}else{
			m_Label.gameObject.SetActive(false);
			m_ValueType	 = _parent.m_ListKeyType;
		}

		m_SourceObject = m_Value = m_ParentData.GetChildValue(m_ListComponent.Index);

		UpdateUI();
	}

	/// <summary>
	/// Matches the public instance fields by exact name. On a match it also reads an
	/// FTKMakerFieldInteractable attribute, if present, into a method looked up on the source's
	/// type. Without a match both outputs are null.
	/// </summary>
	void BindObjectField(object _source, string _fieldname, out FieldInfo _fieldInfo, out object _dataobject){
		FieldInfo foundField = null;
		Type t = _source.GetType();
		var fields = t.GetFields(BindingFlags.Public | BindingFlags.Instance);
		bool found = false;
		foreach (var f in fields){
			if (f.Name == _fieldname){
				t = f.FieldType;
				foundField = f;
				found = true;
				break;
			}
		}
		if (found) {
			_fieldInfo = foundField;
			_dataobject = _source;
				
			object[] FTKMakerFieldInteractableObjs = _fieldInfo.GetCustomAttributes(typeof(FTKMakerFieldInteractable), false);
			if (FTKMakerFieldInteractableObjs.Length > 0){
				m_FieldCheckInteractableMethod = ((FTKMakerFieldInteractable)FTKMakerFieldInteractableObjs[0]).GetMethodInfo(_source.GetType());
			}

		}
		else{
			_fieldInfo 	= null;
			_dataobject = null;
		}
	}

	/// <summary>
	/// An empty field name binds the whole object as the value. List widgets use _labelText when
	/// given and otherwise the nicified field name, while other widgets always show the nicified
	/// field name.
	/// </summary>
	public virtual void Bind (object _dataObject, string _fieldname, bool _showLabel, string _labelText, UIWidgets.ObservableList<string> _lookupTable, string _toolTip = null)
	{
		if (_toolTip != null) {
			IOUI.Tooltip tt = IOUI.Tooltip.Construct (this.gameObject, _toolTip, true);
		}

		m_Binded = true;
		m_FieldName 	 = _fieldname;
		if (!string.IsNullOrEmpty(m_FieldName)){
			BindObjectField(_dataObject, _fieldname, out m_FieldInfo, out m_SourceObject);

			m_ValueType = m_FieldInfo.FieldType;
		}else{
			m_SourceObject	= _dataObject;
			m_ValueType		= _dataObject.GetType();

			m_FieldInfo		= null;
		}

		if (m_Label){
			if (this is FTKDataUIListBase){
				m_Label.enabled = _showLabel;
				if (_showLabel){
					if (!string.IsNullOrEmpty(_labelText))
						m_Label.text = _labelText;
					else if (!string.IsNullOrEmpty(m_FieldName))
						m_Label.text = NicifyName(m_FieldName);
				}
			}else {
				m_Label.gameObject.SetActive(_showLabel);
				if (_showLabel)
					m_Label.text = NicifyName(m_FieldName);
			}
		}

		// For a field this is again its declared type; for a whole object it is the runtime type.
		m_ValueType = _GetValueType();

		UpdateUI();
	}

	/// <summary>
	/// Uses the same source priority as CommitDataToSource and GetSourceValue: field, then parent
	/// list, then the object itself.
	/// </summary>
	public void GetDataFromSource(){
		if (m_FieldInfo != null){
			m_Value = m_FieldInfo.GetValue(m_SourceObject);
		}else if (m_ParentData != null){
			m_Value = m_ParentData.GetChildValue(m_ListComponent.Index);
		}else{
			m_Value = m_SourceObject;
		}
	}

	public virtual void UpdateUI()
	{
		m_UpdatingUI = true;
		GetDataFromSource();
	}

	public virtual void CommitDataToSource()
	{
		if (m_FieldInfo != null){
			m_FieldInfo.SetValue(m_SourceObject, m_Value);
		}else if (m_ParentData != null){
			m_ParentData.SetChildValue(m_ListComponent.Index, m_Value);
		}else {
			m_SourceObject = m_Value;
		}
	}

	public object GetSourceValue(){
		if (m_FieldInfo != null){
			return m_FieldInfo.GetValue(m_SourceObject);
		}else if (m_ParentData){
			return m_ParentData.GetChildValue(m_ListComponent.Index);
		}else {
			return m_SourceObject;
		}
	}

	/// <summary>
	/// Value types are compared with Equals on the boxed values and strings by content. Every other
	/// type is compared by reference, so changing members of the same object in place is not
	/// detected. m_ValueType must already be set by Bind.
	/// </summary>
	public virtual bool HasSourceChanged(){
		var sourceValue = GetSourceValue();
		bool changed = false;
		if (GetValueType().IsValueType){
			changed = (!sourceValue.Equals(m_Value));
		}else if (GetValueType() == typeof(string)){
			changed = (string.Compare((string)sourceValue, (string)m_Value) != 0);
		}else {
			changed = (!object.ReferenceEquals(sourceValue, m_Value));
		}
		return changed;
	}

	/// <summary>
	/// Called when the user edits the widget. It skips the commit when the event was caused by
	/// UpdateUI.
	/// </summary>
	protected void OnValueChange(){
		if (!m_UpdatingUI)
		{
			CommitDataToSource();
		}
		m_UpdatingUI = false;
	}

	public virtual void Update(){
		if (HasSourceChanged()){
			UpdateUI();
		}
		m_UpdatingUI = false;
	}

	/// <summary>
	/// Example: List&lt;int&gt; is not simple but is generic, so it goes to CreateGenericDataUI,
	/// which gives a list prefab with an int text-input handler. An enum gets the input prefab, and
	/// its EnumComboBox receives the enum's full type name. Other non-generic types also get the
	/// plain input prefab.
	/// </summary>
	public static FTKDataUI CreateDataUI(System.Type _t, Transform _uiRoot, Dictionary<UIPreference, object> _uipreference = null){
		FTKDataUI result = null;
		if (IsSimpleType(_t)) {
			if (_EnableSimpleType) {
				if (_uipreference != null && _uipreference.ContainsKey (UIPreference.MultiLine)) {
					result = GameObject.Instantiate (FTKMaker.Instance.m_MultiLineInputPrefab, _uiRoot) as FTKDataUIInput;
					(result as FTKDataUIInput).m_MultiLineInput = true;
				} else {
					result = GameObject.Instantiate (FTKMaker.Instance.m_InputPrefab, _uiRoot) as FTKDataUIInput;
				}

				if (_t.IsEnum){
					EnumComboBox enumcb = result.GetComponentInChildren<EnumComboBox>(true);
					enumcb.m_TypeName = _t.FullName;
				}
			}
		} else if (_t.IsGenericType) {
			if (_EnableGenericList || _EnableGenericDict) {
				result = CreateGenericDataUI (_t, _uiRoot, _uipreference);
			}
		}else if (_EnableObjectType){
			result = GameObject.Instantiate (FTKMaker.Instance.m_InputPrefab, _uiRoot) as FTKDataUIInput;
		}

		return result;
	}

	/// <summary>
	/// Returns null for generic types other than List&lt;&gt; and Dictionary&lt;,&gt;.
	/// </summary>
	public static FTKDataUI CreateGenericDataUI(Type _t, Transform _uiRoot, Dictionary<UIPreference, object> _uipreference){
		FTKDataUIListBase result = null;
		var genericType = _t.GetGenericTypeDefinition();
		if (genericType == typeof(List<>) && _EnableGenericList) {
			result = CreateGenericList (_t, _uiRoot, _uipreference);
		} else if (genericType == typeof(Dictionary<,>) && _EnableGenericDict) {
			result = CreateGenericDictionary (_t, _uiRoot, _uipreference);
		}
		return result;
	}
	/// <summary>
	/// The handler object is built around the new list component and is not stored here. The enum
	/// handler gets no add callback, while the other handlers get StoryEventAddCallback.
	/// </summary>
	public static FTKDataUIListBase CreateGenericList(Type _type, Transform _uiRoot, Dictionary<UIPreference, object> _uipreference){
		var t = _type.GetGenericArguments();
		var prefab = FTKMaker.Instance.m_ListPrefab;

		if (_uipreference != null && _uipreference.ContainsKey(UIPreference.BigList)) {
			prefab = FTKMaker.Instance.m_ListBigPrefab;
		}

		FTKDataUIListBase result = null;
		if (t.Length == 1) {
			if (t [0].IsEnum) {
				var comp = GameObject.Instantiate (prefab, _uiRoot);
				result = comp.AddComponent<FTKDataUIListBase> ();

				new FTKDataListEnum (result, null, null);
			} else if (t [0] == typeof(int)) {
				var comp = GameObject.Instantiate (prefab, _uiRoot);
				result = comp.AddComponent<FTKDataUIListBase> ();

				new FTKDataListTextInput (result, typeof(int), FTKMaker.Instance.StoryEventAddCallback);
			} else if (t [0] == typeof(string)) {
				var comp = GameObject.Instantiate (prefab, _uiRoot);
				result = comp.AddComponent<FTKDataUIListBase> ();

				new FTKDataListTextInput (result, typeof(string), FTKMaker.Instance.StoryEventAddCallback);
			}else {
				var comp = GameObject.Instantiate (prefab, _uiRoot);
				result = comp.AddComponent<FTKDataUIListBase> ();

				new FTKDataListObject (result, null, FTKMaker.Instance.StoryEventAddCallback);
			}

			if (result) {
				result.m_ListKeyType = t [0];
			}
		}

		return result;
	}
	/// <summary>
	/// The handler is chosen by the key type only. Both the key type and the value type are stored
	/// so that bound entries can pick theirs.
	/// </summary>
	public static FTKDataUIDict CreateGenericDictionary(Type _type, Transform _uiRoot, Dictionary<UIPreference, object> _uipreference){
		var t = _type.GetGenericArguments();
		var prefab = FTKMaker.Instance.m_ListPrefab;

		if (_uipreference != null && _uipreference.ContainsKey(UIPreference.BigList)) {
			prefab = FTKMaker.Instance.m_ListBigPrefab;
		}

		var comp = GameObject.Instantiate (prefab, _uiRoot);
		FTKDataUIDict result = comp.AddComponent<FTKDataUIDict> ();

		if (t [0].IsEnum) {
			new FTKDataListEnum(result, null, FTKMaker.Instance.StoryEventAddCallback);
		} else if (t [0] == typeof(int)) {
			new FTKDataListTextInput (result, typeof(int), FTKMaker.Instance.StoryEventAddCallback);
		} else if (t [0] == typeof(string)) {
			new FTKDataListTextInput (result, typeof(string), FTKMaker.Instance.StoryEventAddCallback);
		}else {
			new FTKDataListObject (result, null, FTKMaker.Instance.StoryEventAddCallback);
		}

		if (result) {
			result.m_ListKeyType = t [0];
			result.m_ListValueType = t [1];
		}

		return result;
	}

	/// <summary>
	/// Only enums, bool, string, int and float count as simple; types such as double or long fall
	/// through to the object branch.
	/// </summary>
	public static bool IsSimpleType(Type t){
		if (t.IsEnum || t == typeof(bool) || t == typeof(string) || t == typeof(int) || t == typeof(float)){
			return true;
		}
		return false;
	}

	/// <summary>
	/// Example: "m_MaxHealth" becomes "MaxHealth". The capital at index 0 gets no space and start
	/// becomes 2. "H" at index 3 gets a space, giving "Max Health", and start becomes 5, past the
	/// inserted space and the capital. The rest has no capitals, so the result is "Max Health".
	/// </summary>
	public static string NicifyName(string _n){
		string result = _n;

		if (string.IsNullOrEmpty(result))
			return string.Empty;

		if (result.StartsWith("m_")){
			result = result.Remove(0, 2);
		}
		int	start 	= 0;
		int i		= start;
		do {
			i = start;
			for (; i < result.Length; ++i){
				var c = result[i];
				if (char.IsUpper(c)){
					break;
				}
			}

			if (i != 0 && i < result.Length)
				result = result.Insert(i, " ");

			start = i + 2;
		}while(start < result.Length);
		return result;

	}

	/// <summary>
	/// A linear scan that compares each entry's s field to _s with ordinal string equality.
	/// </summary>
	public static bool Contains(UIWidgets.ObservableList<FTKDataUIListDisplay> _l, string _s){
		foreach (FTKDataUIListDisplay s in _l){
			if (s.s == _s){
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Searches only the executing assembly. IsSubclassOf excludes _b itself and finds nothing when
	/// _b is an interface.
	/// </summary>
	public static System.Type[] GetAllDeriveClass (Type _b){
		List<Type> typesInNamespace = new List<Type>();
		foreach (Type type in Assembly.GetExecutingAssembly().GetTypes()) 
		{
			if (type.IsSubclassOf(_b)) 
			{
				typesInNamespace.Add(type);
			}
		}

		return FTKUtil.ListToArray<Type>(typesInNamespace);
	}
}
