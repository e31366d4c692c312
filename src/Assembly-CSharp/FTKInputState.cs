/*
 * Takes a snapshot of the input setup so that it can be put back later. The constructor records
 * the current input focus, with its save flag, close callback and selected item. It also records,
 * for each Rewired player, the categories of enabled maps and the attached controllers, plus the
 * input module's player ids and flags. Restore writes these back in this order: module settings,
 * then each player, then the focus.
 */
using System;
using Rewired;
using UnityEngine;

public class FTKInputState:object
{
	/// <summary>
	/// Holds one Rewired player's enabled map category ids and attached controllers.
	/// </summary>
	public class PlayerState
	{
		Player m_Player;
		public int[] m_EnabledMapping;
		public Controller[] m_AttachedControllers;

		public PlayerState(Player _p)
		{
			m_Player = _p;
			int enabledCount = 0;
			// A counting pass followed by a filling pass sizes each array exactly.
			foreach(var map in m_Player.controllers.maps.GetAllMaps())
			{
				if(map.enabled)
					enabledCount++;
			}
			m_EnabledMapping = new int[enabledCount];

			int counter = 0;
			foreach(var map in m_Player.controllers.maps.GetAllMaps())
			{
				if(map.enabled)
					m_EnabledMapping[counter++] = map.categoryId;
			}

			int controllerCount = 0;
			foreach(var con in m_Player.controllers.Controllers)
			{
				controllerCount++;
			}
			m_AttachedControllers = new Controller[controllerCount];
			counter = 0;
			foreach(var con in m_Player.controllers.Controllers)
			{
				m_AttachedControllers[counter++] = con;
			}
		}

		public void Restore()
		{
			// Each map is enabled only when its category id appears in the snapshot. For example,
			// with a snapshot of [0,2], a map of category 1 is disabled, and any map of category 2
			// is enabled, even one added after the snapshot.
			foreach(var map in m_Player.controllers.maps.GetAllMaps())
			{
				bool match = false;
				for(int i=0;i<m_EnabledMapping.Length;++i)
				{
					if (m_EnabledMapping[i] == map.categoryId)
					{
						match = true;
						break;
					}
				}
				map.enabled = match;
			}

			// Controllers are cleared, then re-added in the order they were recorded.
			m_Player.controllers.ClearAllControllers();
			foreach(var con in m_AttachedControllers)
			{
				m_Player.controllers.AddController(con,false);
			}
		}
	}

	public PlayerState[] m_PlayerStates;
	public int[] m_RewiredPlayerIds;
	public bool m_AllowMouseInput;
	public bool m_UseRewiredSystemPlayer;
	public bool m_UseAllRewiredGamePlayers;

	public FTKSelectable m_Selectable;
	public FTKInputFocus m_InputFocus;
	public bool m_PreviousSaveState;
	public Action m_Callback;

	public FTKInputState()
	{
		m_InputFocus = FTKInput.Instance.m_CurrentInputFocus;
		// With no focus at snapshot time, the focus fields stay at their defaults and Restore
		// skips SetFocus.
		if(m_InputFocus)
		{
			m_PreviousSaveState = m_InputFocus.m_SaveInputState;
			m_Callback = m_InputFocus.m_CloseCallback;
			m_Selectable = m_InputFocus.m_CurrentSelected;
		}
		m_PlayerStates = new PlayerState[Rewired.ReInput.players.AllPlayers.Count];
		for (int i=0;i<m_PlayerStates.Length;++i)
		{
			m_PlayerStates[i] = new PlayerState(Rewired.ReInput.players.AllPlayers[i]);
		}
		// Cloned here and again in Restore, so later edits to either array cannot change the
		// other.
		m_RewiredPlayerIds = (int[])FTKInput.Instance.m_StandaloneInputModule.RewiredPlayerIds.Clone();
		m_UseRewiredSystemPlayer = FTKInput.Instance.m_StandaloneInputModule.UseRewiredSystemPlayer;
		m_AllowMouseInput = FTKInput.Instance.m_StandaloneInputModule.allowMouseInput;
		m_UseAllRewiredGamePlayers = FTKInput.Instance.m_StandaloneInputModule.UseAllRewiredGamePlayers;
	}

	public void Restore()
	{

		FTKInput.Instance.m_StandaloneInputModule.RewiredPlayerIds = (int[])m_RewiredPlayerIds.Clone();
		FTKInput.Instance.m_StandaloneInputModule.UseRewiredSystemPlayer = m_UseRewiredSystemPlayer;
		FTKInput.Instance.m_StandaloneInputModule.allowMouseInput = m_AllowMouseInput;
		FTKInput.Instance.m_StandaloneInputModule.UseAllRewiredGamePlayers = m_UseAllRewiredGamePlayers;

		for (int i=0;i<m_PlayerStates.Length;++i)
		{
			m_PlayerStates[i].Restore();
		}

		// Focus is restored last, after the players' maps and controllers are back.
		if(m_InputFocus)
		{
			FTKInput.Instance.SetFocus(m_InputFocus,m_Selectable,m_PreviousSaveState,m_Callback,true);
		}
	}

}

/// <summary>
/// Serializable holder for a canvas name; the parameterless constructor leaves the name empty.
/// </summary>
[Serializable]
public class CanvasGroupID
{
	public string m_CanvasName = string.Empty;

	public CanvasGroupID()
	{
	}
	public CanvasGroupID(string _n)
	{
		m_CanvasName = _n;
	}
}
