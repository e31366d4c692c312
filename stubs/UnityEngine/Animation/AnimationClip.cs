// Stand-in for Unity (UnityEngine.AnimationClip, AnimationEvent, RuntimeAnimatorController): inert assets; SampleAnimation poses nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AnimationEvent
	{
		public string functionName = "";
		public float time;
		public int intParameter;
		public float floatParameter;
		public string stringParameter = "";
		public Object objectReferenceParameter;
		public SendMessageOptions messageOptions;
	}

	public sealed class AnimationClip : Object
	{
		[SerializeField] float m_Length = 1f;
		[SerializeField] float m_FrameRate = 60f;
		[SerializeField] bool m_Loop;
		List<AnimationEvent> m_Events = new List<AnimationEvent>();

		// length and isLooping are settable in the stand-in only (Unity reads them from the clip's curves and settings).
		public float length { get { return m_Length; } set { m_Length = value; } }
		public bool isLooping { get { return m_Loop; } set { m_Loop = value; } }
		public float frameRate { get { return m_FrameRate; } set { m_FrameRate = value; } }
		public AnimationEvent[] events { get { return m_Events.ToArray(); } set { m_Events = new List<AnimationEvent>(value ?? new AnimationEvent[0]); m_Events.Sort((a, b) => a.time.CompareTo(b.time)); } }
		public void AddEvent(AnimationEvent evt) { List<AnimationEvent> l = new List<AnimationEvent>(m_Events) { evt }; events = l.ToArray(); }
		public void SampleAnimation(GameObject go, float time) { }
	}

	public class RuntimeAnimatorController : Object
	{
		[SerializeField] AnimationClip[] m_AnimationClips = new AnimationClip[0];
		[SerializeField] int m_LayerCount = 1;

		// Settable in the stand-in only: the controller asset's clips and layer count.
		public AnimationClip[] animationClips { get { return (AnimationClip[])m_AnimationClips.Clone(); } set { m_AnimationClips = value ?? new AnimationClip[0]; } }
		public int layerCount { get { return m_LayerCount; } set { m_LayerCount = Math.Max(1, value); } }
	}
}
