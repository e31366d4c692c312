/*
 * PlayMaker action in the "FTK DB" category that declares slots for one dungeon encounter row: a
 * database GameObject, a row name, string and float outputs, and two int outputs. Reset clears the
 * slots. OnEnter finishes at once without reading the database, so the state moves on in the same
 * frame.
 */
using UnityEngine; // generated, DO NOT MODIFY!

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("FTK DB")]
    public class Get_dungeonEncounter : FsmStateAction
    {
        /// <summary>
        /// RequiredField makes the PlayMaker editor flag the action until this is set.
        /// UIHint.Variable limits the field to picking an FSM variable.
        /// </summary>
        [RequiredField,UIHintAttribute(UIHint.Variable)]
         public FsmGameObject databaseObj;
         [RequiredField,UIHintAttribute(UIHint.Variable)]
         public FsmString rowName;
         /// <summary>
         /// These outputs have no RequiredField, so they may stay unassigned.
         /// </summary>
         [UIHintAttribute(UIHint.Variable)]
         public FsmString _en1;
         [UIHintAttribute(UIHint.Variable)]
         public FsmFloat _en1w;
         [UIHintAttribute(UIHint.Variable)]
         public FsmString _en2;
         [UIHintAttribute(UIHint.Variable)]
         public FsmFloat _en2w;
         [UIHintAttribute(UIHint.Variable)]
         public FsmString _en3;
         [UIHintAttribute(UIHint.Variable)]
         public FsmFloat _en3w;
         [UIHintAttribute(UIHint.Variable)]
         public FsmString _en4;
         [UIHintAttribute(UIHint.Variable)]
         public FsmFloat _e4w;
         [UIHintAttribute(UIHint.Variable)]
         public FsmString _fl1;
         [UIHintAttribute(UIHint.Variable)]
         public FsmFloat _fl1w;
         [UIHintAttribute(UIHint.Variable)]
         public FsmString _fl2;
         [UIHintAttribute(UIHint.Variable)]
         public FsmFloat _fl2w;
         [UIHintAttribute(UIHint.Variable)]
         public FsmString _sp;
         [UIHintAttribute(UIHint.Variable)]
         public FsmFloat _spw;
         [UIHintAttribute(UIHint.Variable)]
         public FsmFloat _axe;
         [UIHintAttribute(UIHint.Variable)]
         public FsmFloat _spike;
         [UIHintAttribute(UIHint.Variable)]
         public FsmFloat _door;
         [UIHintAttribute(UIHint.Variable)]
         public FsmInt _roommin;
         [UIHintAttribute(UIHint.Variable)]
         public FsmInt _roommax;

        /// <summary>
        /// PlayMaker calls Reset when the action is added or reset in the editor. Each slot goes
        /// back to null, which means unassigned.
        /// </summary>
        public override void Reset()
        {
			databaseObj = null;
			rowName = null;
			_en1 = null;
			_en1w = null;
			_en2 = null;
			_en2w = null;
			_en3 = null;
			_en3w = null;
			_en4 = null;
			_e4w = null;
			_fl1 = null;
			_fl1w = null;
			_fl2 = null;
			_fl2w = null;
			_sp = null;
			_spw = null;
			_axe = null;
			_spike = null;
			_door = null;
			_roommin = null;
			_roommax = null;
        }
        /// <summary>
        /// Finish ends the action right away so the FSM can take its next transition.
        /// </summary>
        public override void OnEnter()
        {
            Finish();
        }
    }
}
