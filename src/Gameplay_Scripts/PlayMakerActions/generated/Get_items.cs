/*
 * PlayMaker action in the "FTK DB" category that declares a database GameObject, a row name and
 * item outputs. OnEnter only logs a debug message and finishes, so no output variable is written.
 */
using UnityEngine; // generated, DO NOT MODIFY!

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("FTK DB")]
    public class Get_items : FsmStateAction
    {
        [RequiredField,UIHintAttribute(UIHint.Variable)]
         public FsmGameObject databaseObj;
         [RequiredField,UIHintAttribute(UIHint.Variable)]
         public FsmString rowName;
         [UIHintAttribute(UIHint.Variable)]
         public FsmString _display;
         [UIHintAttribute(UIHint.Variable)]
         public FsmBool _useable;
         [UIHintAttribute(UIHint.Variable)]
         public FsmBool _equippable;
         [UIHintAttribute(UIHint.Variable)]
         public FsmBool _beltable;
         [UIHintAttribute(UIHint.Variable)]
         public FsmBool _handable;
         [UIHintAttribute(UIHint.Variable)]
         public FsmInt _value;
         [UIHintAttribute(UIHint.Variable)] // should not be FsmEnum, until Enum name can be specified, see http://hutonggames.com/playmakerforum/index.php?topic=8581.0
         public FsmString _type;

        /// <summary>
        /// Returns each slot to null, the unassigned state, when PlayMaker resets the action.
        /// </summary>
        public override void Reset()
        {
			databaseObj = null;
			rowName = null;
			_display = null;
			_useable = null;
			_equippable = null;
			_beltable = null;
			_handable = null;
			_value = null;
			_type = null;
        }
        /// <summary>
        /// Finish completes the action in the same frame it was entered.
        /// </summary>
        public override void OnEnter()
        {
			Debug.Log("Shouldn't happen");
            Finish();
        }
    }
}
