// Stand-in for Unity UI (UnityEngine.EventSystems input modules): BaseInputModule and PointerInputModule with their pointer records.
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.EventSystems
{
	[RequireComponent(typeof(EventSystem))]
	public abstract class BaseInputModule : UIBehaviour
	{
		EventSystem m_EventSystem;
		BaseEventData m_BaseEventData;
		AxisEventData m_AxisEventData;

		protected EventSystem eventSystem { get { return m_EventSystem; } }

		protected override void OnEnable()
		{
			base.OnEnable();
			m_EventSystem = GetComponent<EventSystem>();
			if (m_EventSystem != null) m_EventSystem.UpdateModules();
		}
		protected override void OnDisable()
		{
			if (m_EventSystem != null) m_EventSystem.UpdateModules();
			base.OnDisable();
		}

		public abstract void Process();
		public virtual bool IsModuleSupported() { return true; }
		public virtual bool ShouldActivateModule() { return enabled && gameObject.activeInHierarchy; }
		public virtual void ActivateModule() { }
		public virtual void DeactivateModule() { }
		public virtual void UpdateModule() { }
		public virtual bool IsPointerOverGameObject(int pointerId) { return false; }

		protected virtual BaseEventData GetBaseEventData()
		{
			if (m_BaseEventData == null) m_BaseEventData = new BaseEventData(eventSystem);
			m_BaseEventData.Reset();
			return m_BaseEventData;
		}
		protected virtual AxisEventData GetAxisEventData(float x, float y, float moveDeadZone)
		{
			if (m_AxisEventData == null) m_AxisEventData = new AxisEventData(eventSystem);
			m_AxisEventData.Reset();
			m_AxisEventData.moveVector = new Vector2(x, y);
			m_AxisEventData.moveDir = DetermineMoveDirection(x, y, moveDeadZone);
			return m_AxisEventData;
		}
		protected static MoveDirection DetermineMoveDirection(float x, float y) { return DetermineMoveDirection(x, y, 0.6f); }
		protected static MoveDirection DetermineMoveDirection(float x, float y, float deadZone)
		{
			if (x * x + y * y < deadZone * deadZone) return MoveDirection.None;
			if (Mathf.Abs(x) > Mathf.Abs(y)) return x > 0 ? MoveDirection.Right : MoveDirection.Left;
			return y > 0 ? MoveDirection.Up : MoveDirection.Down;
		}

		// Sends exit to the objects the pointer leaves and enter to the ones it reaches, up to their common parent.
		protected void HandlePointerExitAndEnter(PointerEventData currentPointerData, GameObject newEnterTarget)
		{
			GameObject old = currentPointerData.pointerEnter;
			if (newEnterTarget == old && old != null) return;
			Transform common = null;
			if (old != null && newEnterTarget != null)
				for (Transform t = old.transform; t != null && common == null; t = t.parent)
					if (newEnterTarget.transform.IsChildOf(t)) common = t;
			for (Transform t = old != null ? old.transform : null; t != null && t != common; t = t.parent)
				ExecuteEvents.Execute(t.gameObject, currentPointerData, ExecuteEvents.pointerExitHandler);
			currentPointerData.pointerEnter = newEnterTarget;
			for (Transform t = newEnterTarget != null ? newEnterTarget.transform : null; t != null && t != common; t = t.parent)
				ExecuteEvents.Execute(t.gameObject, currentPointerData, ExecuteEvents.pointerEnterHandler);
		}
	}

	public abstract class PointerInputModule : BaseInputModule
	{
		public const int kMouseLeftId = -1;
		public const int kMouseRightId = -2;
		public const int kMouseMiddleId = -3;
		public const int kFakeTouchesId = -4;

		protected Dictionary<int, PointerEventData> m_PointerData = new Dictionary<int, PointerEventData>();

		protected bool GetPointerData(int id, out PointerEventData data, bool create)
		{
			if (!m_PointerData.TryGetValue(id, out data) && create)
			{
				data = new PointerEventData(eventSystem) { pointerId = id };
				m_PointerData.Add(id, data);
				return true;
			}
			return false;
		}
		protected void RemovePointerData(PointerEventData data) { m_PointerData.Remove(data.pointerId); }

		public override bool IsPointerOverGameObject(int pointerId)
		{
			PointerEventData d;
			m_PointerData.TryGetValue(pointerId, out d);
			return d != null && d.pointerEnter != null;
		}

		protected void ClearSelection()
		{
			BaseEventData b = GetBaseEventData();
			foreach (PointerEventData p in m_PointerData.Values) HandlePointerExitAndEnter(p, null);
			m_PointerData.Clear();
			eventSystem.SetSelectedGameObject(null, b);
		}

		protected void DeselectIfSelectionChanged(GameObject currentOverGo, BaseEventData pointerEvent)
		{
			GameObject selectHandlerGO = ExecuteEvents.GetEventHandler<ISelectHandler>(currentOverGo);
			if (selectHandlerGO != eventSystem.currentSelectedGameObject) eventSystem.SetSelectedGameObject(null, pointerEvent);
		}
	}
}
