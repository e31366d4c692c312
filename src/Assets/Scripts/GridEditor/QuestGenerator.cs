using System;
using System.Collections.Generic;
using Google2u;
using GridEditor;
using UnityEngine;

// Fills in side quests made from the quest templates (where they lead, what is carried or hunted, what they pay and
// what the quest giver says) and finds or spawns the places story quests lead to. Runs on the master client.
public static class QuestGenerator
{
	public const int DEFAULT_DIST_SCALE = 8;

	#region Places

	static HexLand GetHexLand(HexLandID _id)
	{
		return HexLandID.IsNull(_id) ? null : _id.GetHexLand();
	}

	// Destinations the town's other quests already lead to.
	static List<HexLand> GetUsedHexes(HexLand _start, List<int> _currentQuests)
	{
		List<HexLand> used = new List<HexLand>();
		if (_start)
		{
			used.Add(_start);
		}
		if (_currentQuests != null)
		{
			foreach (int id in _currentQuests)
			{
				Quest q;
				if (!GameLogic.Instance.m_QuestTable.TryGetValue(id, out q))
				{
					continue;
				}
				HexLand d = GetHexLand(q.m_Destination);
				if (d) used.Add(d);
				HexLand d2 = GetHexLand(q.m_Destination2);
				if (d2) used.Add(d2);
			}
		}
		return used;
	}

	// Of the candidates, one near _scale hex units from _from (any of the nearest when none is in range).
	static HexLand PickByDistance(List<HexLand> _candidates, HexLand _from, int _scale)
	{
		if (_candidates.Count == 0)
		{
			return null;
		}
		if (_from == null || _scale <= 0)
		{
			return _candidates[UnityEngine.Random.Range(0, _candidates.Count)];
		}
		List<HexLand> inRange = new List<HexLand>();
		HexLand best = null;
		float bestDiff = float.MaxValue;
		foreach (HexLand hl in _candidates)
		{
			float d = (hl.transform.position - _from.transform.position).magnitude / GameLogic.HEX_UNIT;
			float diff = Mathf.Abs(d - _scale);
			if (d >= _scale * 0.5f && d <= _scale * 1.5f)
			{
				inRange.Add(hl);
			}
			if (diff < bestDiff)
			{
				bestDiff = diff;
				best = hl;
			}
		}
		if (inRange.Count > 0)
		{
			return inRange[UnityEngine.Random.Range(0, inRange.Count)];
		}
		return best;
	}

	static List<HexLand> GetPOIHexes(MiniHexInfo.MiniHexType[] _types, List<HexLand> _used, GameStage _stage)
	{
		List<HexLand> inStage = new List<HexLand>();
		List<HexLand> all = new List<HexLand>();
		foreach (MiniHexInfo.MiniHexType t in _types)
		{
			foreach (MiniHexInfo poi in GameLogic.Instance.GetPOIList(t))
			{
				if (poi == null || poi.m_HexLand == null || poi.m_Decaying || poi.m_Deactivated || _used.Contains(poi.m_HexLand))
				{
					continue;
				}
				MiniHexTown town = poi as MiniHexTown;
				if (town != null && town.m_Locked)
				{
					continue;
				}
				all.Add(poi.m_HexLand);
				if (_stage == null || _stage.ContainRealm(poi.m_HexLand.GetRealm()))
				{
					inStage.Add(poi.m_HexLand);
				}
			}
		}
		return inStage.Count > 0 ? inStage : all;
	}

	static readonly MiniHexInfo.MiniHexType[] TownTypes = new MiniHexInfo.MiniHexType[] { MiniHexInfo.MiniHexType.Town };
	static readonly MiniHexInfo.MiniHexType[] PickupTypes = new MiniHexInfo.MiniHexType[]
	{
		MiniHexInfo.MiniHexType.Town, MiniHexInfo.MiniHexType.Sanctum, MiniHexInfo.MiniHexType.StoneHero, MiniHexInfo.MiniHexType.Utility,
	};

	// A town of the realm (any town when the realm has none left) other than those used.
	public static HexLand FindTown(FTK_realm.ID _realm, HexLand _from, List<HexLand> _used)
	{
		List<HexLand> towns = GetPOIHexes(TownTypes, _used, null);
		List<HexLand> inRealm = towns.FindAll(h => h.GetRealm() == _realm && h != _from);
		if (inRealm.Count > 0)
		{
			return inRealm[UnityEngine.Random.Range(0, inRealm.Count)];
		}
		towns.Remove(_from);
		return PickByDistance(towns, _from, DEFAULT_DIST_SCALE);
	}

	public static List<HexLand> GetRealmHexes(FTK_realm.ID _realm, bool _water)
	{
		List<HexLand> ret;
		if (!GameLogic.Instance.m_HexInRealm.TryGetValue(_realm, out ret) || ret.Count == 0)
		{
			ret = new List<HexLand>(_water ? GameLogic.Instance.m_AllWaterHexes : GameLogic.Instance.m_AllLandHexes);
		}
		return ret;
	}

	static HexLand FindEmptyHex(List<HexLand> _hexes, List<HexLand> _used)
	{
		List<HexLand> list = _hexes.FindAll(h => h.m_Type == HexLand.Type.Land && !h.HasPOI() && h.m_PlayersInHex.Count == 0 && !_used.Contains(h));
		if (list.Count == 0)
		{
			return null;
		}
		GameObject go = HexGenerator.Instance ? HexGenerator.Instance.GetPoiTargetFromList(list, 1, false) : null;
		return go ? go.GetComponent<HexLand>() : list[UnityEngine.Random.Range(0, list.Count)];
	}

	// Spawns the enemies (one enemy, or a camp for a set) on a free hex of the list; returns the hex.
	public static HexLand SpawnEnemies(List<HexLand> _hexes, FTK_enemyCombat.ID[] _enemies, List<HexLand> _used)
	{
		if (_enemies == null || _enemies.Length == 0)
		{
			return null;
		}
		HexLand hl = FindEmptyHex(_hexes, _used);
		if (hl == null)
		{
			return null;
		}
		string func = _enemies.Length == 1 ? "SpawnEnemyHex" : "SpawnEnemyCampHex";
		GameFlowMC.Instance.RPC(func, hl.m_ParentIndex, hl.m_Index, _enemies[0].ToString());
		return hl;
	}

	// The realm's mini encounter of that kind if there is one free, else a new one on a free hex of the realm.
	public static HexLand SpawnMiniEncounter(FTK_realm.ID _realm, FTK_miniEncounter.ID _id, bool _hidden, List<HexLand> _used)
	{
		foreach (MiniHexInfo poi in GameLogic.Instance.GetPOIList(MiniHexInfo.MiniHexType.MiniEncounter))
		{
			MiniEncounter me = poi as MiniEncounter;
			if (me && me.m_Type == _id && me.m_HexLand && me.m_HexLand.GetRealm() == _realm && !me.m_Decaying && !_used.Contains(me.m_HexLand))
			{
				return me.m_HexLand;
			}
		}
		if (_id == FTK_miniEncounter.ID.None)
		{
			return null;
		}
		HexLand hl = FindEmptyHex(GetRealmHexes(_realm, false), _used);
		if (hl == null)
		{
			return null;
		}
		GameFlowMC.Instance.RPC("SpawnMiniEncounterHex", hl.m_ParentIndex, hl.m_Index, (int)_id, true, _hidden);
		return hl;
	}

	#endregion

	#region Items and texts

	static FTK_itembase.ID PickDeliveryItem(FTK_itembase.ID _item)
	{
		if (_item != FTK_itembase.ID.None)
		{
			return _item;
		}
		List<FTK_itembase.ID> items = new List<FTK_itembase.ID>();
		foreach (FTK_questDelivery delivery in FTK_questDeliveryDB.GetDB().m_Array)
		{
			if (delivery.m_Delivery != FTK_itembase.ID.None)
			{
				items.Add(delivery.m_Delivery);
			}
		}
		return items.Count > 0 ? items[UnityEngine.Random.Range(0, items.Count)] : FTK_itembase.ID.None;
	}

	// An unlocked item of the stage's item level that may be dropped, for story quests that reward random items.
	public static FTK_itembase.ID GetRandomRewardItem(GameStage _stage)
	{
		FTK_itemsDB db = FTK_itemsDB.GetDB();
		if (db == null || db.m_Array == null)
		{
			return FTK_itembase.ID.None;
		}
		int level = _stage != null ? _stage.GetItemLevel() : 1;
		List<FTK_itembase.ID> list = new List<FTK_itembase.ID>();
		foreach (FTK_itembase item in db.m_Array)
		{
			if (level < item.m_MinLevel || level > item.m_MaxLevel || item._goldValue <= 0 || item.m_ObjectType == FTK_itembase.ObjectType.story)
			{
				continue;
			}
			FTK_itembase.ID id = FTK_itembase.GetEnum(item.m_ID);
			if (!db.IsItemUnlocked(id) || GameDefinition.Instance.m_DontDropItems.Contains(id))
			{
				continue;
			}
			list.Add(id);
		}
		return list.Count > 0 ? list[UnityEngine.Random.Range(0, list.Count)] : FTK_itembase.ID.None;
	}

	// The TextQuest keys made of the prefix and a number (STR_Visit0, STR_Visit1...).
	public static List<string> GetTextQuestKeys(string _prefix)
	{
		List<string> ret = new List<string>();
		foreach (string name in Enum.GetNames(typeof(TextQuest.rowIds)))
		{
			if (name.Length > _prefix.Length && name.StartsWith(_prefix, StringComparison.Ordinal) && char.IsDigit(name[_prefix.Length]))
			{
				bool digits = true;
				for (int i = _prefix.Length; i < name.Length; ++i)
				{
					digits &= char.IsDigit(name[i]);
				}
				if (digits)
				{
					ret.Add(name);
				}
			}
		}
		return ret;
	}

	public static void AssignRandomDescription(Quest _q)
	{
		string prefix;
		switch (_q.m_Type)
		{
			case Quest.Type.Fetch2:
				prefix = "STR_FetchB";
				break;
			default:
				prefix = "STR_" + _q.m_Type;
				break;
		}
		List<string> keys = GetTextQuestKeys(prefix);
		_q.m_SideQuestDescriptionID = keys.Count > 0 ? keys[UnityEngine.Random.Range(0, keys.Count)] : "STR_" + _q.m_Type + "0";
		_q.SetMessageParams();
	}

	public static void AssignDistQuestReward(Quest _q, GameStage _stage)
	{
		FTK_progressionTier tier = _stage != null ? _stage.GetProgressionTierDB() : null;
		if (tier == null)
		{
			return;
		}
		if (UnityEngine.Random.value < 0.5f)
		{
			tier.AssignDistanceGoldReward(_q, _stage);
		}
		else
		{
			tier.AssignDistanceXPReward(_q, _stage);
		}
	}

	#endregion

	#region Side quests

	public static void GenerateVisitQuest(Quest _q, int _destDistScale, List<int> _currentQuests, GameStage _stage)
	{
		HexLand start = GetHexLand(_q.m_StartHex);
		List<HexLand> used = GetUsedHexes(start, _currentQuests);
		HexLand dest = PickByDistance(GetPOIHexes(TownTypes, used, _stage), start, _destDistScale);
		if (dest == null)
		{
			dest = PickByDistance(GetPOIHexes(PickupTypes, used, _stage), start, _destDistScale);
		}
		if (dest == null)
		{
			List<HexLand> land = GameLogic.Instance.m_AllLandHexes.FindAll(h => !used.Contains(h) && h.CanTravel());
			dest = PickByDistance(land, start, _destDistScale);
		}
		_q.m_Type = Quest.Type.Visit;
		_q.m_GeneratedProperly = dest != null;
		if (dest)
		{
			_q.SetDestinations(dest, null);
			_q.SetMessageParams();
		}
	}

	public static void GenerateDeliveryQuest(Quest _q, int _destDistScale, bool _removeGivenItems, List<int> _currentQuests, GameStage _stage, FTK_itembase.ID _item)
	{
		GenerateVisitQuest(_q, _destDistScale, _currentQuests, _stage);
		// the package comes from the quest giver's town
		if (_q.m_GeneratedProperly)
		{
			_q.SetDestinations(GetHexLand(_q.m_Destination), GetHexLand(_q.m_StartHex));
		}
		_q.m_Type = Quest.Type.Delivery;
		_q.m_DeliveryItem = PickDeliveryItem(_item);
		_q.m_DeliveryType = Quest.DeliveryType.None;
		_q.m_RemoveGivenItems = _removeGivenItems;
		_q.m_GeneratedProperly &= _q.m_DeliveryItem != FTK_itembase.ID.None;
		_q.SetMessageParams();
	}

	// Fetch: pick the item up and bring it back to the quest giver; Fetch2: bring it on to another town.
	public static void GenerateFetchQuest(Quest _q, int _destDistScale, bool _removeGivenItems, List<int> _currentQuests, bool _isFetch2, GameStage _stage, FTK_itembase.ID _item)
	{
		HexLand start = GetHexLand(_q.m_StartHex);
		List<HexLand> used = GetUsedHexes(start, _currentQuests);
		HexLand dest = PickByDistance(GetPOIHexes(PickupTypes, used, _stage), start, _destDistScale);
		HexLand dest2 = start;
		if (dest && _isFetch2)
		{
			used.Add(dest);
			dest2 = PickByDistance(GetPOIHexes(TownTypes, used, _stage), dest, _destDistScale);
		}
		_q.m_Type = _isFetch2 ? Quest.Type.Fetch2 : Quest.Type.Fetch;
		_q.m_DeliveryItem = PickDeliveryItem(_item);
		_q.m_RemoveGivenItems = _removeGivenItems;
		_q.m_GeneratedProperly = dest != null && dest2 != null && _q.m_DeliveryItem != FTK_itembase.ID.None;
		if (_q.m_GeneratedProperly)
		{
			_q.SetDestinations(dest, dest2);
			_q.SetMessageParams();
		}
	}

	public static void GenerateBountyQuest(Quest _q, FTK_questTemplateSpecial _template, List<int> _currentQuests, GameStage _stage)
	{
		_q.m_Type = Quest.Type.Bounty;
		_q.m_GeneratedProperly = false;
		FTK_enemySet set = _template.m_Bounty != FTK_enemySet.ID.None ? FTK_enemySetDB.Get(_template.m_Bounty) : null;
		if (set == null)
		{
			return;
		}
		_q.m_EnemySetID = _template.m_Bounty;
		_q.m_Enemies = set.GetEnemySet();
		HexLand start = GetHexLand(_q.m_StartHex);
		if (start == null)
		{
			return;
		}
		List<HexLand> used = GetUsedHexes(start, _currentQuests);
		int scale = Mathf.Max(_template.m_DestDistScale, 2);
		List<HexLand> ring = new List<HexLand>();
		start.GetDestSpeicalQuestBounty(Mathf.Max(scale - 2, 1), scale + 2, ring);
		HexLand dest = SpawnEnemies(ring, _q.m_Enemies, used);
		if (dest == null)
		{
			dest = SpawnEnemies(GetRealmHexes(start.GetRealm(), false), _q.m_Enemies, used);
		}
		if (dest)
		{
			_q.SetDestinations(dest, null);
			_q.m_GeneratedProperly = true;
			_q.SetMessageParams();
		}
	}

	#endregion
}
