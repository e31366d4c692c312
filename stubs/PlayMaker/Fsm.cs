// Stand-in for PlayMaker (HutongGames.PlayMaker.Fsm): a state machine without its graph; events sent to it are recorded with the active state.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	public class Fsm
	{
		public const int MaxLog = 64;

		// Every event sent to any Fsm, newest last; the start plays the graphs' part through OnEventSent.
		public static readonly List<FsmEventRecord> EventLog = new List<FsmEventRecord>();
		public static Action<Fsm, string> OnEventSent;
		static Fsm() { UnityHost.Resetting += () => EventLog.Clear(); }

		public string Name { get; set; }
		public string ActiveStateName { get; set; } = string.Empty;
		public bool Active { get; set; } = true;
		public List<Fsm> SubFsmList { get; } = new List<Fsm>();
		public FsmVariables Variables { get; } = new FsmVariables();
		public PlayMakerFSM FsmComponent { get; private set; }
		public MonoBehaviour Owner { get { return FsmComponent; } }
		public GameObject GameObject { get { return FsmComponent != null ? FsmComponent.gameObject : null; } }
		public readonly List<FsmEventRecord> SentEvents = new List<FsmEventRecord>();

		public Fsm() { }
		public Fsm(PlayMakerFSM component, string name) { FsmComponent = component; Name = name; }

		public void Event(string fsmEventName)
		{
			Record(SentEvents, new FsmEventRecord(this, fsmEventName, ActiveStateName));
			Record(EventLog, new FsmEventRecord(this, fsmEventName, ActiveStateName));
			if (OnEventSent != null)
				OnEventSent(this, fsmEventName);
		}

		public void Event(FsmEventTarget eventTarget, string fsmEventName)
		{
			if (eventTarget == null || eventTarget.target != FsmEventTarget.EventTarget.SubFSMs || SubFsmList.Count == 0)
			{
				Event(fsmEventName);
				return;
			}
			foreach (Fsm sub in SubFsmList.ToArray())
				sub.Event(fsmEventName);
		}

		static void Record(List<FsmEventRecord> log, FsmEventRecord entry)
		{
			log.Add(entry);
			if (log.Count > MaxLog)
				log.RemoveAt(0);
		}

		public override string ToString() { return Name + " [" + ActiveStateName + "]"; }
	}

	public class FsmEventRecord
	{
		public readonly Fsm Fsm;
		public readonly string EventName;
		public readonly string StateName;

		public FsmEventRecord(Fsm fsm, string eventName, string stateName) { Fsm = fsm; EventName = eventName; StateName = stateName; }

		public override string ToString() { return Fsm.Name + ": " + EventName + " in " + StateName; }
	}

	public class FsmEventTarget
	{
		public enum EventTarget { Self, SubFSMs }

		public EventTarget target;
	}
}
