// Stand-in for Rewired (Rewired.Integration.UnityUI.RewiredStandaloneInputModule): sends move, submit and cancel from the
// chosen Rewired players' UI actions to the selected object. Pointer input is left to the Unity UI stand-in.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Rewired.Integration.UnityUI
{
	public class RewiredStandaloneInputModule : PointerInputModule
	{
		[SerializeField] int[] rewiredPlayerIds = new int[] { 0 };
		[SerializeField] bool useAllRewiredGamePlayers;
		[SerializeField] bool useRewiredSystemPlayer;
		[SerializeField] bool m_AllowMouseInput = true;
		[SerializeField] string m_HorizontalAxis = "UIHorizontal";
		[SerializeField] string m_VerticalAxis = "UIVertical";
		[SerializeField] string m_SubmitButton = "UISubmit";
		[SerializeField] string m_CancelButton = "UICancel";
		[NonSerialized] MoveDirection m_LastMove;

		public int[] RewiredPlayerIds { get { return rewiredPlayerIds; } set { rewiredPlayerIds = value; } }
		public bool UseAllRewiredGamePlayers { get { return useAllRewiredGamePlayers; } set { useAllRewiredGamePlayers = value; } }
		public bool UseRewiredSystemPlayer { get { return useRewiredSystemPlayer; } set { useRewiredSystemPlayer = value; } }
		public bool allowMouseInput { get { return m_AllowMouseInput; } set { m_AllowMouseInput = value; } }
		public string horizontalAxis { get { return m_HorizontalAxis; } set { m_HorizontalAxis = value; } }
		public string verticalAxis { get { return m_VerticalAxis; } set { m_VerticalAxis = value; } }
		public string submitButton { get { return m_SubmitButton; } set { m_SubmitButton = value; } }
		public string cancelButton { get { return m_CancelButton; } set { m_CancelButton = value; } }

		// The game's own addition to this module (Rewired ships it as source): the protected ClearSelection made public.
		public void MyClearSelection()
		{
			if (eventSystem != null) ClearSelection();
			else if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(null);
		}

		List<Player> ActivePlayers()
		{
			List<Player> r = new List<Player>();
			if (useRewiredSystemPlayer) r.Add(ReInput.players.GetSystemPlayer());
			if (useAllRewiredGamePlayers) r.AddRange(ReInput.players.Players);
			else if (rewiredPlayerIds != null)
				foreach (int id in rewiredPlayerIds)
				{
					Player p = ReInput.players.GetPlayer(id);
					if (p != null && !r.Contains(p)) r.Add(p);
				}
			return r;
		}

		public override void Process()
		{
			if (eventSystem == null) return;
			GameObject selected = eventSystem.currentSelectedGameObject;
			if (selected != null) ExecuteEvents.Execute(selected, GetBaseEventData(), ExecuteEvents.updateSelectedHandler);
			if (!eventSystem.sendNavigationEvents) return;

			float h = 0f, v = 0f;
			bool submit = false, cancel = false;
			foreach (Player p in ActivePlayers())
			{
				if (!string.IsNullOrEmpty(m_HorizontalAxis)) h += p.GetAxis(m_HorizontalAxis);
				if (!string.IsNullOrEmpty(m_VerticalAxis)) v += p.GetAxis(m_VerticalAxis);
				if (!string.IsNullOrEmpty(m_SubmitButton)) submit |= p.GetButtonDown(m_SubmitButton);
				if (!string.IsNullOrEmpty(m_CancelButton)) cancel |= p.GetButtonDown(m_CancelButton);
			}

			MoveDirection dir = DetermineMoveDirection(h, v);
			bool moved = dir != MoveDirection.None && dir != m_LastMove;
			m_LastMove = dir;
			selected = eventSystem.currentSelectedGameObject;
			if (selected == null) return;
			if (moved) ExecuteEvents.Execute(selected, GetAxisEventData(h, v, 0.6f), ExecuteEvents.moveHandler);
			else if (submit) ExecuteEvents.Execute(selected, GetBaseEventData(), ExecuteEvents.submitHandler);
			else if (cancel) ExecuteEvents.Execute(selected, GetBaseEventData(), ExecuteEvents.cancelHandler);
		}
	}
}
