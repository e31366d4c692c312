/*
 * PlayMaker action in the "FTK DB" category that looks up a row of the FTK_playerGameStartDB
 * component on a chosen GameObject and copies its starting stats and gold into FSM variables. The
 * row is chosen by rowName. Outputs with no assigned variable are skipped, and the action always
 * finishes on entry.
 */
using UnityEngine;
using GridEditor; // generated, DO NOT MODIFY!

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("FTK DB")]
    public class Get_playerGameStart : FsmStateAction
    {
        [RequiredField,UIHintAttribute(UIHint.Variable)]
         public FsmGameObject databaseObj;
         [RequiredField,UIHintAttribute(UIHint.Variable)]
         public FsmString rowName;
         [UIHintAttribute(UIHint.Variable)]
         public FsmFloat _toughness;
         [UIHintAttribute(UIHint.Variable)]
         public FsmFloat _fortitude;
         [UIHintAttribute(UIHint.Variable)]
         public FsmFloat _awareness;
         [UIHintAttribute(UIHint.Variable)]
         public FsmFloat _talent;
         [UIHintAttribute(UIHint.Variable)]
         public FsmFloat _quickness;
         [UIHintAttribute(UIHint.Variable)]
         public FsmFloat _vitality;
         [UIHintAttribute(UIHint.Variable)]
         public FsmInt _startinggold;
         [UIHintAttribute(UIHint.Variable)]
         public FsmString _startingweapon;

        /// <summary>
        /// Nulling the slots on reset leaves the outputs unbound until the designer assigns
        /// variables.
        /// </summary>
        public override void Reset()
        {
			databaseObj = null;
			rowName = null;
			_toughness = null;
			_fortitude = null;
			_awareness = null;
			_talent = null;
			_quickness = null;
			_vitality = null;
			_startinggold = null;
			_startingweapon = null;
        }
        public override void OnEnter()
        {
			// The lookup runs only with a database slot and a non-empty row name. Otherwise
			// nothing is written, but Finish still runs.
			if(databaseObj != null && rowName != null && rowName.Value != string.Empty) {
				FTK_playerGameStartDB cachedDB = databaseObj.Value.GetComponent<FTK_playerGameStartDB>();
				FTK_playerGameStart cachedObj = cachedDB.GetEntryByStringID(rowName.Value);
				// Each copy is guarded. For example, if only _startinggold is bound, only the
				// entry's _startinggold is written and the float stats are left alone.
				if(_toughness != null)
					_toughness.Value = cachedObj._toughness;
				if(_fortitude != null)
					_fortitude.Value = cachedObj._fortitude;
				if(_awareness != null)
					_awareness.Value = cachedObj._awareness;
				if(_talent != null)
					_talent.Value = cachedObj._talent;
				if(_quickness != null)
					_quickness.Value = cachedObj._quickness;
				if(_vitality != null)
					_vitality.Value = cachedObj._vitality;
				if(_startinggold != null)
					_startinggold.Value = cachedObj._startinggold;
			}
            Finish();
        }
    }
}
