/*
 * PlayMaker action in the "FTK DB" category that declares slots for a weapon stats row: a database
 * GameObject, a row name and int, float, string and bool outputs. OnEnter only logs a debug
 * message and finishes, so none of the outputs are filled.
 */
using UnityEngine; // generated, DO NOT MODIFY!

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("FTK DB")]
    public class Get_weaponStats2 : FsmStateAction
    {
        /// <summary>
        /// RequiredField makes the editor flag the action until this is set. UIHint.Variable
        /// restricts the field to FSM variables.
        /// </summary>
        [RequiredField,UIHintAttribute(UIHint.Variable)]
         public FsmGameObject databaseObj;
         [RequiredField,UIHintAttribute(UIHint.Variable)]
         public FsmString rowName;
         [UIHintAttribute(UIHint.Variable)]
         public FsmInt _slots;
         [UIHintAttribute(UIHint.Variable)]
         public FsmFloat _maxdmg;
         [UIHintAttribute(UIHint.Variable)] // should not be FsmEnum, until Enum name can be specified, see http://hutonggames.com/playmakerforum/index.php?topic=8581.0
         public FsmString _skilltest;
         [UIHintAttribute(UIHint.Variable)]
         public FsmFloat _accmod;
         [UIHintAttribute(UIHint.Variable)]
         public FsmFloat _dmggain;
         [UIHintAttribute(UIHint.Variable)]
         public FsmString _display;
         [UIHintAttribute(UIHint.Variable)]
         public FsmBool _istwohanded;
         [UIHintAttribute(UIHint.Variable)]
         public FsmString _proftype;
         [UIHintAttribute(UIHint.Variable)]
         public FsmInt _value;
         [UIHintAttribute(UIHint.Variable)]
         public FsmString _weaponfx;

        /// <summary>
        /// Resets each slot to null, meaning unassigned, when PlayMaker resets the action.
        /// </summary>
        public override void Reset()
        {
			databaseObj = null;
			rowName = null;
			_slots = null;
			_maxdmg = null;
			_skilltest = null;
			_accmod = null;
			_dmggain = null;
			_display = null;
			_istwohanded = null;
			_proftype = null;
			_value = null;
			_weaponfx = null;
        }
        /// <summary>
        /// Finish lets the FSM move on in the same frame.
        /// </summary>
        public override void OnEnter()
        {
            Debug.Log("Shouldn't happen");
			Finish();
        }
    }
}
