using System.Collections.Generic;
using GridEditor;
using UnityEngine;

public class MiniEncounter : MiniHexInfo
{
	public enum InstantiationDataMiniEncounter
	{
		MiniEncounterID = 3,
		Known,
		SkillRoll,
		Hidden,
		COUNT
	}

	[FTKSerialize]
	public FTK_miniEncounter.ID m_Type = FTK_miniEncounter.ID.None;

	[FTKSerialize]
	public bool m_Known;

	[FTKSerialize]
	public bool m_Identified;

	[FTKSerialize]
	public FTK_weaponStats2.SkillType m_SkillRoll = FTK_weaponStats2.SkillType.none;

	[FTKSerialize]
	[ExplicitSync]
	public bool m_HasBeenConsumed;

	[FTKSerialize]
	public int m_Secondary;

	[FTKSerialize]
	public int m_ArbitraryValue;

	[FTKSerialize]
	public List<FTKPlayerID> m_UsedBy = new List<FTKPlayerID>();

	private bool m_SpawnHidden;

	protected override void Awake()
	{
		m_MiniHexType = MiniHexType.MiniEncounter;
		base.Awake();
	}

	protected override void ResolveInstantiationData()
	{
		object[] data = m_PhotonView.instantiationData;
		m_Type = (FTK_miniEncounter.ID)(int)data[(int)InstantiationDataMiniEncounter.MiniEncounterID];
		m_Known = (bool)data[(int)InstantiationDataMiniEncounter.Known];
		m_SkillRoll = (FTK_weaponStats2.SkillType)(int)data[(int)InstantiationDataMiniEncounter.SkillRoll];
		m_SpawnHidden = data.Length > (int)InstantiationDataMiniEncounter.Hidden && (bool)data[(int)InstantiationDataMiniEncounter.Hidden];
	}

	public override void Awake2()
	{
		base.Awake2();
		FTK_miniEncounter db = GetDBEntry();
		m_EnterSoundEvent = db.m_EnterPoiEvent;
		GameObject art = (db.m_ArtAsset != null) ? Object.Instantiate(db.m_ArtAsset) : new GameObject(m_Type.ToString());
		AttachGameObject(art, false, 0f);
		if (!m_IsDeserializing && db.m_OncePerSession && !GameLogic.Instance.m_MiniEncounterManager.HasOncePerSessionEntry(m_Type))
		{
			GameLogic.Instance.m_MiniEncounterManager.AddToOncePerSession(m_Type);
		}
	}

	public override void Initialize()
	{
		base.Initialize();
		FTK_miniEncounter db = GetDBEntry();
		if (!m_IsDeserializing)
		{
			m_Hidden = m_SpawnHidden;
		}
		if (m_Hidden)
		{
			HidePoi();
		}
		else
		{
			AppearHex(db.m_DecayTime, false);
			if (db.m_AppearEvent.m_EventID != 0)
			{
				AudioManager.Instance.AudioEvent(db.m_AppearEvent);
			}
		}
		if (db.m_UseActiveFx)
		{
			ActiveFxToggle(!m_HasBeenConsumed, false);
		}
		if (db.m_Sell != TownManager.ShopType.None && IsMasterClient && m_ShopItemStockCurrent.m_CountDictionary.Count == 0)
		{
			PopulateShopItems();
		}
	}

	public void PopulateShopItems()
	{
		m_ShopItemStock = new Dictionary<FTK_itembase.ID, int>();
		m_ShopItemStockCurrent = new ItemContainer();
		GameLogic.Instance.m_TownManager.CreateShopInventory(8, GetDBEntry().m_Sell, this, false, false, false, string.Empty);
		SyncShopStock();
	}

	public FTK_miniEncounter GetDBEntry()
	{
		return FTK_miniEncounterDB.GetDB().GetEntry(m_Type);
	}

	public override string GetIDString()
	{
		return m_Type.ToString();
	}

	public override string GetPOIDisplayValue()
	{
		if (!m_Known)
		{
			return FTKHub.Localized<Google2u.TextLore>("STR_somethingUnknown");
		}
		return GetDBEntry().GetDisplayName();
	}

	public override MenuPOIDisplayValues GetMenuDisplayValues()
	{
		MenuPOIDisplayValues values = new MenuPOIDisplayValues(this);
		FTK_miniEncounter db = GetDBEntry();
		values.m_Title = db.GetDisplayName();
		values.m_Top = db.GetDisplayTop();
		values.m_Bottom = db.GetDisplayBottom();
		return values;
	}

	public override PoiProfile GetPOIProfile()
	{
		PoiProfile profile = new PoiProfile();
		profile.m_Title = GetPOIDisplayValue();
		if (m_Known)
		{
			profile.m_Effect = FTKHub.Localized<Google2u.TextInfo>(GetDBEntry().m_MouseOver);
			profile.m_SkillRequired = m_SkillRoll;
		}
		else
		{
			profile.m_Effect = string.Empty;
		}
		profile.m_EffectColor = VisualParams.Instance.m_ColorTints.m_CharacterModTypeColor[FTK_characterModifier.ModType.StatMod];
		profile.m_StateCleared = m_HasBeenConsumed;
		profile.m_StateActive = !m_HasBeenConsumed;
		return profile;
	}

	public override HexLand.Type AppearAs()
	{
		return GetDBEntry().m_AppearAs;
	}

	public override bool IsEncounterable()
	{
		return true;
	}

	public override bool ShowLocationMenu()
	{
		return GetDBEntry().m_UseLocationMenu;
	}

	public override float GetCostMultiplier(CharacterOverworld _cow)
	{
		if (GetDBEntry().m_Sell != TownManager.ShopType.None)
		{
			return GameDefinition.Instance.m_MerchantPriceScale + _cow.m_CharacterStats.ShopPriceModifier;
		}
		return 1f;
	}

	public override string GetBuyMenuDisplayTitle()
	{
		return GetDBEntry().GetDisplayName();
	}

	public override int GetCost(CharacterOverworld _cow)
	{
		if (m_Type == FTK_miniEncounter.ID.HoboUnlock)
		{
			return FTKUtil.Price(GameLogic.Instance.m_HoboCharityPrice, GetCostMultiplier(_cow), true);
		}
		return 0;
	}

	public int GetWellCost()
	{
		return FTKUtil.Price(GameLogic.Instance.m_MiniEncounterManager.m_BaseWellCost, 1f, true);
	}

	public int GetBuyIn()
	{
		return FTKUtil.Price(GameLogic.Instance.m_MiniEncounterManager.m_BaseBuyIn, 1f, true);
	}

	public override float GetSkillModifier(FTK_slotOutput.ID _id, CharacterOverworld _cow)
	{
		if (m_Type == FTK_miniEncounter.ID.WishingWell && _id == GetDBEntry().m_SlotRoll && m_Secondary > 0)
		{
			MiniEncounterManager manager = GameLogic.Instance.m_MiniEncounterManager;
			return Mathf.Min(m_Secondary * manager.m_BaseWellGain, manager.m_BaseWellChance);
		}
		return 0f;
	}

	public void SetAsKnown()
	{
		RPCAllSelf("SetAsKnownRPC");
	}

	[PunRPC]
	public void SetAsKnownRPC()
	{
		m_Known = true;
		if (m_HexLand)
		{
			m_HexLand.SetPOIColor();
		}
	}

	[PunRPC]
	public void ActivateMiniEncounterAnimation()
	{
		if (!m_AttachedObject)
		{
			return;
		}
		Animator animator = m_AttachedObject.GetComponentInChildren<Animator>();
		if (animator)
		{
			animator.SetTrigger("Activate");
		}
	}

	public void UseMiniEncounter(FTKPlayerID _player, bool _success = true, bool _destroy = true, bool _consume = true)
	{
		RPCAllSelf("UseMiniEncounterRPC", _player, _success, _destroy, _consume);
	}

	[PunRPC]
	public void UseMiniEncounterRPC(FTKPlayerID _player, bool _success, bool _destroy, bool _consume)
	{
		FTK_miniEncounter db = GetDBEntry();
		if (_player != FTKPlayerID.Null && !m_UsedBy.Contains(_player))
		{
			m_UsedBy.Add(_player);
		}
		if (_consume && !db.m_NeverConsume)
		{
			m_HasBeenConsumed = true;
			if (db.m_UseActiveFx)
			{
				ActiveFxToggle(false, false);
			}
		}
		if (_success)
		{
			if (db.m_CompleteEvent.m_EventID != 0)
			{
				AudioManager.Instance.AudioEvent(db.m_CompleteEvent);
			}
			if (db.m_ConsumeStatIDs != null)
			{
				foreach (string stat in db.m_ConsumeStatIDs)
				{
					StatsAchievements.StatsAchievements.TryPlayerStatisticAddValue(stat, 1);
				}
			}
			if (!string.IsNullOrEmpty(db.m_LoreItemUnlock))
			{
				FTK_loreItem loreItem = FTK_loreItemDB.Get(db.m_LoreItemUnlock);
				FTK_statistic loreStat = (loreItem != null) ? loreItem.GetStatistic() : null;
				if (loreStat != null)
				{
					loreStat.DoLoreReveal();
				}
			}
			if (!string.IsNullOrEmpty(db.m_AchievementID))
			{
				FTK_achievement.ID achievementID = (FTK_achievement.ID)FTKUtil.GetGridEditorIDValue<FTK_achievement.ID>(db.m_AchievementID);
				StatsAchievements.StatsAchievements.TryPlayerAchievementSetAchieved(achievementID, true);
			}
		}
		if (_destroy && !db.m_NeverDestroy && !m_Decaying && (db.m_DestroyOnUse || (_success && db.m_DestroyOnSuccess)))
		{
			DecayHexRPC(db.m_DecayTime);
		}
	}

	public void UseMiniEncounterSecondary()
	{
		RPCAllSelf("UseMiniEncounterSecondaryRPC");
	}

	[PunRPC]
	public void UseMiniEncounterSecondaryRPC()
	{
		m_Secondary++;
	}

	public override void OnPlayerExit(CharacterOverworld _cow)
	{
		base.OnPlayerExit(_cow);
		FTK_miniEncounter db = GetDBEntry();
		if (_cow == m_LastStopCOW && _cow.IsOwner && db.m_DestroyOnLeave && !db.m_NeverDestroy && !m_Decaying && m_DestForQuests.Count == 0)
		{
			m_LastStopCOW = null;
			RPCAllSelf("DecayHexRPC", db.m_DecayTime);
		}
	}

	public override void UpdateTurn(bool _isNewRound)
	{
		base.UpdateTurn(_isNewRound);
		if (m_Decaying)
		{
			return;
		}
		FTK_miniEncounter db = GetDBEntry();
		if (db.m_OneAttemptPerTurn && m_HasBeenConsumed)
		{
			RPCAllSelf("ResetAttemptRPC");
		}
		if (m_DestForQuests.Count > 0 || db.m_NeverDestroy)
		{
			return;
		}
		FTK_enemyCombat.DestroyHex[] destroyIf = new FTK_enemyCombat.DestroyHex[] { db.m_DestroyIf1, db.m_DestroyIf2, db.m_DestroyIf3 };
		foreach (FTK_enemyCombat.DestroyHex destroy in destroyIf)
		{
			if (destroy != FTK_enemyCombat.DestroyHex.None && GameLogic.Instance.IsCleanUpHex(destroy, this, _isNewRound))
			{
				RPCAllSelf("DecayHexRPC", db.m_DecayTime);
				break;
			}
		}
	}

	[PunRPC]
	public void ResetAttemptRPC()
	{
		m_HasBeenConsumed = false;
		m_UsedBy.Clear();
		if (GetDBEntry().m_UseActiveFx)
		{
			ActiveFxToggle(true, false);
		}
	}
}
