using System;
using System.Collections.Generic;
using System.Linq;
using FTKPlayer;
using HutongGames.PlayMaker;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// A fight played as the person and the combat graphs would: the encounter menu of an enemy the hero walked onto, then each turn of the
// timeline as EncounterSessionMC's and the dummies' FSMs take it (BattleEngage: the dummy steps out, then an enemy's attack, or the hero's battle buttons; the
// dummy's Wait For Stance / WaitForSlots states; AnimationFinished, FleeFinished, SkipFinished: the cycle's end), then the loot screen.
public static class Fight
{
	public static readonly List<string> Loot = new List<string>();
	static readonly Queue<KeyValuePair<Fsm, string>> s_Events = new Queue<KeyValuePair<Fsm, string>>();

	public static EncounterSessionMC MC { get { return EncounterSessionMC.Instance; } }
	public static uiBattleStanceButtons Buttons { get { return FTKUI.Instance.m_BattleStanceButtons; } }

	// A click on a shown button (the encounter menu's and vote buttons share one name).
	public static void Press(Component _c)
	{
		Start.Run("click " + Start.NameOf(_c.gameObject));
	}

	// The enemy _type put on _hex as a quest or the debug spawn does (GameFlowMC's RPC).
	public static void Spawn(string _type, HexLand _hex)
	{
		Start.Call("GameFlowMC.SpawnEnemyHex", _hex.m_ParentIndex.ToString(), _hex.m_Index.ToString(), _type);
		Start.Frames(10);
	}

	// The movement FSM on Arrive_EnemyPOI: the enemy mode set and the encounter menu opened; the menu FSM's initialize (EnableMenu).
	public static uiEncounterMenu OpenEnemyMenu(CharacterOverworld _cow)
	{
		Start.Run("call GameLogic.SetEnemyPOIMode Arrive_EnemyPOI " + Play.Q(_cow));
		Start.Run("call FTKUI.EnableEncounterMenu false Movement:Continue");
		Start.Frames(5);
		Start.Call("uiEncounterMenu.EnableMenu");
		Start.Run("fsm " + Play.Q(FTKUI.Instance.m_EncounterMenu.m_MenuFSM) + " EnableMenu");
		Start.Frames(30);
		return FTKUI.Instance.m_EncounterMenu;
	}

	// The Fight button; the menu FSM closes the menu on menuFinished, the movement FSM starts the combat on menuFight.
	public static void Engage()
	{
		Press(FTKUI.Instance.m_EncounterMenu.m_EnemyPanel.m_Buttons[SubPanelBaseBase.ButtonID.Fight]);
		Start.Frames(10);
		Start.Call("uiEncounterMenu.DisableMenu");
		Listen();
		Start.Run("call GameFlow.LocalInitCombatSession fight Movement:Continue");
	}

	// The FSM events from now on, in order (Fsm.EventLog keeps only the last ones).
	public static void Listen()
	{
		s_Events.Clear();
		Fsm.OnEventSent = (fsm, e) => s_Events.Enqueue(new KeyValuePair<Fsm, string>(fsm, e));
	}

	// Plays the combat until it is over; _choose picks the battle button of the hero whose turn it is.
	public static void Run(Func<CharacterDummy, uiBattleButton> _choose)
	{
		for (int frame = 0; frame < 20000 && MC.m_IsInCombat; frame++)
		{
			if (s_Events.Count == 0)
			{
				Start.Frames(1);
				continue;
			}
			KeyValuePair<Fsm, string> e = s_Events.Dequeue();
			CharacterDummy d = e.Key.GameObject ? e.Key.GameObject.GetComponent<CharacterDummy>() : null;
			if (e.Value == "lootComplete")
				LootScreen();
			if (d == null)
				continue;
			switch (e.Value)
			{
				case "BattleEngage":
					Start.Run("call " + Play.Q(d, "CharacterDummy.StepOut") + " " + Play.Q(e.Key.FsmComponent, "Continue"));
					break;
				case "StepOut":
					Start.Run("fsm " + Play.Q(d.m_CharacterDummyFSM) + " \"Wait For Stance\"");
					if (d is EnemyDummy)
						Start.Run("call " + Play.Q(d, "CharacterDummy.EngageAttack"));
					else
						HeroTurn(d, _choose);
					break;
				case "FleeSelected":
					Start.Run("fsm " + Play.Q(d.m_CharacterDummyFSM) + " WaitForSlots");
					break;
				case "FleeFinished":
					if (!d.m_DidFlee)
						Start.Call("FTKHub.TempCombatCycleEnd");
					else if (d.m_EventListener.gameObject.activeSelf)
						Start.Run("call " + Play.Q(d, "CharacterDummy.FleeDisappear"));
					break;
				case "AnimationFinished":
				case "SkipFinished":
				case "DisappearFinished":
					Start.Call("FTKHub.TempCombatCycleEnd");
					break;
			}
		}
		Fsm.OnEventSent = null;
	}

	// The hero's Wait For Stance engages his attack: the battle buttons shown, the one chosen is pressed, which hides them (Revive: the first fallen hero
	// of the menu; none: _choose pressed it); a confused or scared hero's turn is the game's.
	static void HeroTurn(CharacterDummy _d, Func<CharacterDummy, uiBattleButton> _choose)
	{
		Start.Run("call " + Play.Q(_d, "CharacterDummy.EngageAttack"));
		if (_d.Confused || _d.Scared)
			return;
		uiBattleButton _button = _choose(_d);
		if (_button == null)
			return;
		Press(_button);
		Assert.False(Buttons.m_AttackButton.gameObject.activeInHierarchy, "the battle buttons stay shown out of turn");
		if (_button == Buttons.m_ReviveButton)
			Press(FTKUI.Instance.m_ChooseRewardMenu.m_DisplayRoot.GetComponentInChildren<uiChooseRewardButton>());
	}

	// The loot FSM: XP and gold handed out to each hero, then each loot shown and taken by the hero the vote asks; the session ends.
	public static void LootScreen()
	{
		string xp = Play.Shown(Play.Q(MC.m_LootCollectionFSM), "xpCount")[0], gold = Play.Shown(Play.Q(MC.m_LootCollectionFSM), "goldCount")[0];
		for (int i = 0; i < 3 && MC.m_LootCollectionFSM.Fsm.SentEvents.Last().EventName != "Continue"; i++)
		{
			Start.Run("call EncounterSessionMC.CheckShowXPGold " + xp + " " + gold);
			Start.Frames(30);
		}
		foreach (string loot in Play.Shown(Play.Q(MC), "lootDropItems"))
		{
			Loot.Add(loot);
			Start.Run("set EncounterSession.m_LootItem " + loot);
			Start.Call("EncounterSessionMC.VotePrepare");
			Start.Call("EncounterSessionMC.VoteShowButtons");
			CharacterOverworld voter = FTKInput.Instance.m_CurrentVoteCOW;
			Press(voter.m_UIPlayMainHud.m_LootCollectionButtons.m_VoteButtonTable[VoteButton.VoteOption.Collect]);
			Start.Frames(5);
			Start.Call("EncounterSessionMC.VoteAccept", "false");
			Start.Call("EncounterSession.HideLootItem");
		}
		Start.Call("EncounterSessionMC.EncounterFinished", "true", "false");
	}
}
