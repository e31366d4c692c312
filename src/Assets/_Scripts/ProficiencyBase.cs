using System;
using GridEditor;
using UnityEngine;

// An effect a proficiency (FTK_proficiencyTable row) puts on a combat dummy: a buff read back by the
// dummy (Attack, Armor, Resist, Evade, Time...), a status (Stunned, Confuse...) or damage over turns.
public class ProficiencyBase : MonoBehaviour
{
	public enum Category
	{
		None = -1,
		Poison = 0,
		Curse,
		Stunned,
		Dazed,
		Fire,
		Lightning,
		Ice,
		Water,
		Acid,
		Bleed,
		StealGold,
		StealItem,
		Confuse,
		Scare,
		Death,
		Attack,
		Armor,
		Resist,
		Evade,
		Time,
		Focus,
		Taunt,
		Reflect,
		Protect,
		Illuminate,
		Darkness,
		Entangle,
		LifeDrain,
	}

	public enum SubCategory
	{
		None = 0,
		Buff,
		Debuff,
	}

	public Category m_Category = Category.None;
	public SubCategory m_SubCategory = SubCategory.None;
	// the effect's amount: a multiplier or a flat value depending on the category
	public float m_CustomValue;
	// turns it lasts, and the turn time between two of its events
	public int m_Count = 1;
	public float m_Time = 1f;
	// damage dealt at each event (poison, fire, bleed...)
	public int m_Damage;
	// ends when its dummy's next turn starts
	public bool m_IsEndOnTurn;

	[NonSerialized]
	public FTK_proficiencyTable.ID m_ID = FTK_proficiencyTable.ID.None;

	public virtual bool IsImmune(CharacterDummy _dummy)
	{
		if (_dummy.m_CharacterOverworld)
			return _dummy.m_CharacterOverworld.m_CharacterStats.HasImmunity(m_Category);
		EnemyDummy enemy = _dummy as EnemyDummy;
		if (enemy == null || enemy.m_EnemyCombat == null || enemy.Wet)
			return false;
		switch (m_Category)
		{
			case Category.Bleed: return enemy.m_EnemyCombat.m_ImmuneBleed;
			case Category.Stunned: return enemy.m_EnemyCombat.m_ImmuneStun;
			case Category.Ice: return enemy.m_EnemyCombat.m_ImmuneIce;
			case Category.Lightning: return enemy.m_EnemyCombat.m_ImmuneLightning;
			case Category.Fire: return enemy.m_EnemyCombat.m_ImmuneFire;
			case Category.Water: return enemy.m_EnemyCombat.m_ImmuneWater;
		}
		return false;
	}

	// a dead dummy takes no effect
	public virtual bool IsIgnore(CharacterDummy _dummy)
	{
		return !_dummy.m_IsAlive;
	}

	public virtual void AddToDummy(CharacterDummy _dummy)
	{
		if (m_Category == Category.None || IsImmune(_dummy) || IsIgnore(_dummy))
			return;

		CharacterDummy.ProficiencyRecord record;
		if (_dummy.m_SufferingProficiencies.TryGetValue(m_Category, out record) && record.m_Proficiency != this)
			record.m_Proficiency.End(_dummy);
		record = new CharacterDummy.ProficiencyRecord();
		record.m_Count = Mathf.Max(1, m_Count);
		record.m_FullTime = m_Time;
		record.m_Time = m_Time;
		record.m_Proficiency = this;
		_dummy.m_SufferingProficiencies[m_Category] = record;
		// a hero's poison is his own (CharacterStats), and lasts after the fight
		if (m_Category == Category.Poison && _dummy.m_CharacterOverworld)
			_dummy.m_CharacterOverworld.m_CharacterStats.SetPoison(1, false);

		if (_dummy.m_DummyFX)
		{
			_dummy.m_DummyFX.ProficiencyFXOn(m_ID);
			_dummy.m_DummyFX.SetFollowFx(m_Category, m_SubCategory, true);
		}
	}

	// deals the effect's damage; true when the dummy's hero was revived by a sanctum
	public virtual bool ApplyDamage(CharacterDummy _dummy)
	{
		if (m_Damage <= 0 || !_dummy.m_IsAlive)
			return false;
		if (_dummy.m_CharacterOverworld)
			return _dummy.m_CharacterOverworld.m_CharacterStats.TakeSecondaryDamageCombat(m_Damage, m_ID);
		EnemyDummy enemy = _dummy as EnemyDummy;
		if (enemy)
			enemy.TakeSecondaryDamage(string.Empty, m_Damage, m_ID, true, enemy.FID);
		return false;
	}

	public virtual void ProficiencyEvent(CharacterDummy _dummy)
	{
		if (_dummy.m_DummyFX)
			_dummy.m_DummyFX.ProficiencyFXOn(m_ID);
	}

	public virtual void End(CharacterDummy _dummy)
	{
		if (!_dummy.m_DummyFX)
			return;
		bool on = false;
		if (_dummy.m_CharacterOverworld && m_Category == Category.Poison)
			on = _dummy.m_CharacterOverworld.m_CharacterStats.IsPoisoned;
		else if (_dummy.m_CharacterOverworld && m_Category == Category.Curse)
			on = _dummy.m_CharacterOverworld.m_CharacterStats.IsCursed;
		_dummy.m_DummyFX.SetFollowFx(m_Category, m_SubCategory, on);
	}
}
