// Stand-in for Unity (UnityEngine.Animator, AnimatorStateInfo, AnimatorClipInfo): inert; keeps parameters, layer weights and the current state,
// whose normalized time runs with Time.time. The controller's state graph and clips are assets that are not here: see the stand-in-only routes below.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public enum AnimatorCullingMode { AlwaysAnimate = 0, CullUpdateTransforms = 1, CullCompletely = 2 }

	public struct AnimatorStateInfo
	{
		internal string m_FullPath, m_ShortName;
		internal float m_NormalizedTime, m_Length, m_Speed;
		internal bool m_Loop;

		public bool IsName(string name) { return name == m_FullPath || name == m_ShortName; }
		public int fullPathHash { get { return Animator.StringToHash(m_FullPath ?? ""); } }
		public int nameHash { get { return fullPathHash; } }
		public int shortNameHash { get { return Animator.StringToHash(m_ShortName ?? ""); } }
		public float normalizedTime { get { return m_NormalizedTime; } }
		public float length { get { return m_Length; } }
		public float speed { get { return m_Speed; } }
		public bool loop { get { return m_Loop; } }
	}

	public struct AnimatorClipInfo
	{
		internal AnimationClip m_Clip;
		internal float m_Weight;
		public AnimationClip clip { get { return m_Clip; } }
		public float weight { get { return m_Weight; } }
	}

	public class Animator : Behaviour
	{
		[SerializeField] RuntimeAnimatorController m_Controller;
		[SerializeField] AnimatorCullingMode m_CullingMode;
		[SerializeField] bool m_ApplyRootMotion;
		[SerializeField] float m_Speed = 1f;
		// Stand-in only: the state entered first and returned to when another state's clip has run out,
		// and trigger -> state routes (what the controller's transitions would do).
		[SerializeField] string m_EntryState = "";
		[SerializeField] List<string> m_RouteTriggers = new List<string>();
		[SerializeField] List<string> m_RouteStates = new List<string>();
		// Stand-in only: the clips' animation events, as state -> normalized time -> function sent to the object (SendMessage).
		[SerializeField] List<string> m_EventStates = new List<string>();
		[SerializeField] List<float> m_EventTimes = new List<float>();
		[SerializeField] List<string> m_EventFunctions = new List<string>();
		float m_EventsFiredTo;

		readonly Dictionary<int, object> m_Params = new Dictionary<int, object>();
		readonly Dictionary<int, float> m_LayerWeights = new Dictionary<int, float>();
		string m_State;
		float m_StateStart, m_StateOffset;
		Vector3 m_LookAtPosition;
		float m_LookAtWeight;

		public static int StringToHash(string name) { return (int)Crc32.Compute(Encoding.UTF8.GetBytes(name)); }

		public RuntimeAnimatorController runtimeAnimatorController { get { return m_Controller; } set { m_Controller = value; } }
		public AnimatorCullingMode cullingMode { get { return m_CullingMode; } set { m_CullingMode = value; } }
		public bool applyRootMotion { get { return m_ApplyRootMotion; } set { m_ApplyRootMotion = value; } }
		public float speed { get { return m_Speed; } set { m_Speed = value; } }
		public int layerCount { get { return m_Controller != null ? m_Controller.layerCount : 0; } }

		public string entryState { get { return m_EntryState; } set { m_EntryState = value ?? ""; } }
		public void AddTriggerRoute(string trigger, string state) { m_RouteTriggers.Add(trigger); m_RouteStates.Add(state); }
		public void AddEventRoute(string state, float normalizedTime, string function) { m_EventStates.Add(state); m_EventTimes.Add(normalizedTime); m_EventFunctions.Add(function); }

		public void SetTrigger(string name)
		{
			int i = m_RouteTriggers.IndexOf(name);
			if (i >= 0) { m_Params.Remove(StringToHash(name)); Play(m_RouteStates[i]); }
			else m_Params[StringToHash(name)] = true;
		}
		public void SetTrigger(int id) { m_Params[id] = true; }
		public void ResetTrigger(string name) { m_Params.Remove(StringToHash(name)); }
		public void ResetTrigger(int id) { m_Params.Remove(id); }
		public void SetBool(string name, bool value) { m_Params[StringToHash(name)] = value; }
		public void SetBool(int id, bool value) { m_Params[id] = value; }
		public bool GetBool(string name) { return GetBool(StringToHash(name)); }
		public bool GetBool(int id) { object v; return m_Params.TryGetValue(id, out v) && v is bool && (bool)v; }
		public void SetFloat(string name, float value) { m_Params[StringToHash(name)] = value; }
		public void SetFloat(int id, float value) { m_Params[id] = value; }
		public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
		public float GetFloat(int id) { object v; return m_Params.TryGetValue(id, out v) && v is float ? (float)v : 0f; }
		public void SetInteger(string name, int value) { m_Params[StringToHash(name)] = value; }
		public void SetInteger(int id, int value) { m_Params[id] = value; }
		public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
		public int GetInteger(int id) { object v; return m_Params.TryGetValue(id, out v) && v is int ? (int)v : 0; }

		public void SetLayerWeight(int layerIndex, float weight) { m_LayerWeights[layerIndex] = weight; }
		public float GetLayerWeight(int layerIndex) { float w; return m_LayerWeights.TryGetValue(layerIndex, out w) ? w : layerIndex == 0 ? 1f : 0f; }
		public string GetLayerName(int layerIndex) { return layerIndex == 0 ? "Base Layer" : "Layer " + layerIndex; }

		public void SetLookAtPosition(Vector3 lookAtPosition) { m_LookAtPosition = lookAtPosition; }
		public void SetLookAtWeight(float weight) { m_LookAtWeight = weight; }
		public void SetLookAtWeight(float weight, float bodyWeight) { m_LookAtWeight = weight; }
		public void SetLookAtWeight(float weight, float bodyWeight, float headWeight) { m_LookAtWeight = weight; }

		public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
		public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }
		public void Play(string stateName, int layer, float normalizedTime)
		{
			int dot = stateName.LastIndexOf('.');
			m_State = dot >= 0 ? stateName.Substring(dot + 1) : stateName;
			m_StateStart = Time.time;
			m_StateOffset = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
			m_EventsFiredTo = m_StateOffset;
			if (m_EventStates.Contains(m_State) && !s_Playing.Contains(this)) s_Playing.Add(this);
		}

		// A state with animation events plays on each frame, as Unity's animator does, until its events have been sent.
		internal static readonly List<Animator> s_Playing = new List<Animator>();
		internal static void AdvancePlaying()
		{
			foreach (Animator a in s_Playing.ToArray())
			{
				if (a != null && a.isActiveAndEnabled) a.Advance();
				if (a == null || !a.isActiveAndEnabled || !a.m_EventStates.Where((st, i) => st == a.m_State && a.m_EventTimes[i] >= a.m_EventsFiredTo).Any()) s_Playing.Remove(a);
			}
		}

		AnimationClip ClipOf(string state)
		{
			if (m_Controller == null || string.IsNullOrEmpty(state)) return null;
			foreach (AnimationClip c in m_Controller.animationClips) if (c != null && string.Equals(c.name, state, StringComparison.OrdinalIgnoreCase)) return c;
			return null;
		}
		float Length(AnimationClip c) { return c != null && c.length > 0f ? c.length : 1f; }
		// Brings the current state up to Time.time: its events passed are sent; a state whose clip has run out returns to the entry state.
		void Advance()
		{
			if (m_State == null) { m_State = m_EntryState; m_StateStart = Time.time; m_StateOffset = 0f; m_EventsFiredTo = 0f; }
			AnimationClip c = ClipOf(m_State);
			float now = m_StateOffset + (Time.time - m_StateStart) * m_Speed / Length(c);
			string state = m_State;
			for (int i = 0; i < m_EventStates.Count; i++)
				if (m_EventStates[i] == state && m_EventTimes[i] >= m_EventsFiredTo && m_EventTimes[i] < Math.Min(now, 1f) && m_State == state)
					gameObject.SendMessage(m_EventFunctions[i], SendMessageOptions.DontRequireReceiver);
			if (m_State != state) return;
			m_EventsFiredTo = Math.Max(m_EventsFiredTo, now);
			if (m_State == m_EntryState || m_EntryState == "" || (c != null && c.isLooping)) return;
			float end = m_StateStart + (1f - m_StateOffset) * Length(c) / Math.Max(1e-4f, Math.Abs(m_Speed));
			if (Time.time >= end) { m_State = m_EntryState; m_StateStart = end; m_StateOffset = 0f; m_EventsFiredTo = 0f; }
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			Advance();
			AnimationClip c = ClipOf(m_State);
			float len = Length(c);
			return new AnimatorStateInfo
			{
				m_ShortName = m_State, m_FullPath = GetLayerName(layerIndex) + "." + m_State, m_Length = len, m_Speed = m_Speed, m_Loop = c != null && c.isLooping,
				m_NormalizedTime = m_StateOffset + (Time.time - m_StateStart) * m_Speed / len
			};
		}
		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
		{
			Advance();
			AnimationClip c = ClipOf(m_State);
			return c == null ? new AnimatorClipInfo[0] : new AnimatorClipInfo[] { new AnimatorClipInfo { m_Clip = c, m_Weight = 1f } };
		}
	}
}
