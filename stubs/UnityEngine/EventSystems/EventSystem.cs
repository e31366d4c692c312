// Stand-in for Unity UI (UnityEngine.EventSystems.EventSystem): the current selection with its select/deselect events, and the input module tick.
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> m_EventSystems = new List<EventSystem>();
		static EventSystem() { UnityHost.Resetting += () => m_EventSystems.Clear(); }

		[SerializeField] GameObject m_FirstSelected;
		[SerializeField] bool m_sendNavigationEvents = true;
		[SerializeField] int m_DragThreshold = 10;

		GameObject m_CurrentSelected;
		bool m_SelectionGuard;
		BaseInputModule m_CurrentInputModule;
		readonly List<BaseInputModule> m_SystemInputModules = new List<BaseInputModule>();

		public static EventSystem current
		{
			get { return m_EventSystems.Count > 0 ? m_EventSystems[0] : null; }
			set
			{
				if (!m_EventSystems.Remove(value)) return;
				m_EventSystems.Insert(0, value);
			}
		}

		public GameObject firstSelectedGameObject { get { return m_FirstSelected; } set { m_FirstSelected = value; } }
		public GameObject currentSelectedGameObject { get { return m_CurrentSelected; } }
		public bool sendNavigationEvents { get { return m_sendNavigationEvents; } set { m_sendNavigationEvents = value; } }
		public int pixelDragThreshold { get { return m_DragThreshold; } set { m_DragThreshold = value; } }
		public bool alreadySelecting { get { return m_SelectionGuard; } }
		public BaseInputModule currentInputModule { get { return m_CurrentInputModule; } }

		public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, new BaseEventData(this)); }
		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
		{
			if (m_SelectionGuard)
			{
				Debug.LogError("Attempting to select " + selected + "while already selecting an object.");
				return;
			}
			m_SelectionGuard = true;
			if (selected == m_CurrentSelected) { m_SelectionGuard = false; return; }
			ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
			m_CurrentSelected = selected;
			ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
			m_SelectionGuard = false;
		}

		public bool IsPointerOverGameObject() { return IsPointerOverGameObject(-1); }
		public bool IsPointerOverGameObject(int pointerId) { return m_CurrentInputModule != null && m_CurrentInputModule.IsPointerOverGameObject(pointerId); }

		public void UpdateModules()
		{
			m_SystemInputModules.Clear();
			foreach (BaseInputModule m in GetComponents<BaseInputModule>()) if (m.IsActive()) m_SystemInputModules.Add(m);
		}

		void ChangeEventModule(BaseInputModule module)
		{
			if (m_CurrentInputModule == module) return;
			if (m_CurrentInputModule != null) m_CurrentInputModule.DeactivateModule();
			if (module != null) module.ActivateModule();
			m_CurrentInputModule = module;
		}

		protected override void OnEnable() { base.OnEnable(); m_EventSystems.Add(this); }
		protected override void OnDisable()
		{
			if (m_CurrentInputModule != null) { m_CurrentInputModule.DeactivateModule(); m_CurrentInputModule = null; }
			m_EventSystems.Remove(this);
			base.OnDisable();
		}

		protected virtual void Update()
		{
			if (current != this) return;
			foreach (BaseInputModule m in m_SystemInputModules.ToArray()) if (m != null) m.UpdateModule();
			BaseInputModule next = null;
			foreach (BaseInputModule m in m_SystemInputModules)
				if (m != null && m.IsModuleSupported() && m.ShouldActivateModule()) { next = m; break; }
			if (next == null && m_SystemInputModules.Count > 0 && m_SystemInputModules[0] != null && m_SystemInputModules[0].IsModuleSupported()) next = m_SystemInputModules[0];
			ChangeEventModule(next);
			if (m_CurrentInputModule != null) m_CurrentInputModule.Process();
		}

	}
}
