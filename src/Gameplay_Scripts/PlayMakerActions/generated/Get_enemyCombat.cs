/*
 * PlayMaker action in the "FTK DB" category that reads one row of the FTK_enemyCombatDB component
 * on a chosen GameObject and copies selected stats into FSM variables. The row is picked by its
 * string ID in rowName. Each output is written only when its variable slot is assigned, and the
 * action finishes in the same frame.
 */
using UnityEngine;
using GridEditor; // generated, DO NOT MODIFY!

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("FTK DB")]
    public class Get_enemyCombat : FsmStateAction
    {
        [RequiredField,UIHintAttribute(UIHint.Variable)]
         public FsmGameObject databaseObj;
         [RequiredField,UIHintAttribute(UIHint.Variable)]
         public FsmString rowName;
         [UIHintAttribute(UIHint.Variable)]
         public FsmString _display;
         [UIHintAttribute(UIHint.Variable)]
         public FsmString _enemyclass;
         [UIHintAttribute(UIHint.Variable)]
         public FsmInt _hp;
         [UIHintAttribute(UIHint.Variable)]
         public FsmInt _basereg;
         [UIHintAttribute(UIHint.Variable)]
         public FsmInt _baseevd;
         [UIHintAttribute(UIHint.Variable)]
         public FsmInt _basemag;
         [UIHintAttribute(UIHint.Variable)]
         public FsmBool _fleeable;
         [UIHintAttribute(UIHint.Variable)]
         public FsmFloat _enemyquickness;
         [UIHintAttribute(UIHint.Variable)]
         public FsmFloat m_AwarenessMod;
         [UIHintAttribute(UIHint.Variable)]
         public FsmFloat _critical;
         [UIHintAttribute(UIHint.Variable)]
         public FsmFloat _proficiency;
         [UIHintAttribute(UIHint.Variable)]
         public FsmString _weapon;
         [UIHintAttribute(UIHint.Variable)]
         public FsmString _weaponname;

        /// <summary>
        /// PlayMaker calls this when the action is added or reset. Nulling the slots leaves the
        /// outputs unassigned, so OnEnter's guards skip them.
        /// </summary>
        public override void Reset()
        {
			databaseObj = null;
			rowName = null;
			_display = null;
			_hp = null;
			_basereg = null;
			_baseevd = null;
			_basemag = null;
			_fleeable = null;
			_enemyquickness = null;
			m_AwarenessMod = null;
			_critical = null;
			_proficiency = null;
			_weapon = null;
			_weaponname = null;
        }
        public override void OnEnter()
        {
			// A missing or empty row name skips the lookup entirely. Finish still runs, so the
			// state does not stall.
			if(databaseObj != null && rowName != null && rowName.Value != string.Empty) {
				FTK_enemyCombatDB cachedDB = databaseObj.Value.GetComponent<FTK_enemyCombatDB>();
				FTK_enemyCombat cachedObj = cachedDB.GetEntryByStringID(rowName.Value);
				// Each guard skips an output the designer left unassigned. For example, with only
				// _hp bound, only m_HealthTotal is copied.
				if(_hp != null)
					_hp.Value = cachedObj.m_HealthTotal;
				if(_basereg != null)
					_basereg.Value = cachedObj.m_BaseDefPhys;
				if(_basemag != null)
					_basemag.Value = cachedObj.m_BaseDefMag;
				if(m_AwarenessMod != null)
					m_AwarenessMod.Value = cachedObj.m_AwarenessMod;
				if(_critical != null)
					_critical.Value = cachedObj.m_ChanceToCrit;
				if(_proficiency != null)
					_proficiency.Value = cachedObj.m_ChanceToProf;
			}
            Finish();
        }
    }
}
