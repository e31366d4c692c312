// Stand-in for Unity (UnityEngine.ParticleSystem): inert (no simulation, nothing drawn); keeps its settings and play state;
// Emit adds particles at the system's origin that live for the start lifetime (counted with Time.time).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

	public class ParticleSystem : Component
	{
		[SerializeField] float m_Duration = 5f;
		[SerializeField] bool m_Loop = true;
		[SerializeField] bool m_PlayOnAwake = true;
		[SerializeField] int m_MaxParticles = 1000;
		[SerializeField] float m_SimulationSpeed = 1f;
		[SerializeField] float m_StartLifetime = 5f;
		[SerializeField] float m_StartSpeed = 5f;
		[SerializeField] float m_StartSize = 1f;
		[SerializeField] Color m_StartColor = Color.white;
		[SerializeField] bool m_EmissionEnabled = true;
		[SerializeField] float m_RateOverTime = 10f;
		[SerializeField] bool m_ShapeEnabled = true;
		[SerializeField] float m_ShapeRadius = 1f;
		[SerializeField] float m_ShapeAngle = 25f;
		enum State { Untouched, Playing, Paused, Stopped }
		State m_State;
		readonly List<KeyValuePair<float, Particle>> m_Particles = new List<KeyValuePair<float, Particle>>();
		static uint s_NextSeed;

		public struct Particle
		{
			public Vector3 position { get; set; }
			public Vector3 velocity { get; set; }
			public float remainingLifetime { get; set; }
			public float startLifetime { get; set; }
			public float startSize { get; set; }
			public Color32 startColor { get; set; }
			public float rotation { get; set; }
			public uint randomSeed { get; set; }
		}

		public struct MainModule
		{
			internal ParticleSystem m_PS;
			public float duration { get { return m_PS.m_Duration; } set { m_PS.m_Duration = value; } }
			public bool loop { get { return m_PS.m_Loop; } set { m_PS.m_Loop = value; } }
			public bool playOnAwake { get { return m_PS.m_PlayOnAwake; } set { m_PS.m_PlayOnAwake = value; } }
			public int maxParticles { get { return m_PS.m_MaxParticles; } set { m_PS.m_MaxParticles = value; } }
			public float simulationSpeed { get { return m_PS.m_SimulationSpeed; } set { m_PS.m_SimulationSpeed = value; } }
			public float startLifetimeMultiplier { get { return m_PS.m_StartLifetime; } set { m_PS.m_StartLifetime = value; } }
			public float startSpeedMultiplier { get { return m_PS.m_StartSpeed; } set { m_PS.m_StartSpeed = value; } }
			public float startSizeMultiplier { get { return m_PS.m_StartSize; } set { m_PS.m_StartSize = value; } }
		}
		public struct EmissionModule
		{
			internal ParticleSystem m_PS;
			public bool enabled { get { return m_PS.m_EmissionEnabled; } set { m_PS.m_EmissionEnabled = value; } }
			public float rateOverTimeMultiplier { get { return m_PS.m_RateOverTime; } set { m_PS.m_RateOverTime = value; } }
		}
		public struct ShapeModule
		{
			internal ParticleSystem m_PS;
			public bool enabled { get { return m_PS.m_ShapeEnabled; } set { m_PS.m_ShapeEnabled = value; } }
			public float radius { get { return m_PS.m_ShapeRadius; } set { m_PS.m_ShapeRadius = value; } }
			public float angle { get { return m_PS.m_ShapeAngle; } set { m_PS.m_ShapeAngle = value; } }
		}

		public MainModule main { get { return new MainModule { m_PS = this }; } }
		public EmissionModule emission { get { return new EmissionModule { m_PS = this }; } }
		public ShapeModule shape { get { return new ShapeModule { m_PS = this }; } }

		public bool isPlaying { get { return m_State == State.Playing || (m_State == State.Untouched && m_PlayOnAwake && gameObject.activeInHierarchy); } }
		public bool isPaused { get { return m_State == State.Paused; } }
		public bool isStopped { get { return !isPlaying && !isPaused; } }
		public bool isEmitting { get { return isPlaying && m_EmissionEnabled; } }
		public int particleCount { get { Prune(); return m_Particles.Count; } }

		void Prune() { float now = Time.time; m_Particles.RemoveAll(p => (now - p.Key) * m_SimulationSpeed >= p.Value.startLifetime); }

		IEnumerable<ParticleSystem> Systems(bool withChildren) { return withChildren ? (IEnumerable<ParticleSystem>)GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }
		public void Play() { Play(true); }
		public void Play(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) p.m_State = State.Playing; }
		public void Pause() { Pause(true); }
		public void Pause(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) p.m_State = State.Paused; }
		public void Stop() { Stop(true, ParticleSystemStopBehavior.StopEmitting); }
		public void Stop(bool withChildren) { Stop(withChildren, ParticleSystemStopBehavior.StopEmitting); }
		public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
		{
			foreach (ParticleSystem p in Systems(withChildren)) { p.m_State = State.Stopped; if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) p.m_Particles.Clear(); }
		}
		public void Clear() { Clear(true); }
		public void Clear(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) p.m_Particles.Clear(); }
		public bool IsAlive() { return IsAlive(true); }
		public bool IsAlive(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) if (p.isPlaying || p.isPaused || p.particleCount > 0) return true; return false; }

		public void Emit(int count)
		{
			Prune();
			for (int i = 0; i < count && m_Particles.Count < m_MaxParticles; i++)
				m_Particles.Add(new KeyValuePair<float, Particle>(Time.time, new Particle { velocity = Vector3.forward * m_StartSpeed, startLifetime = m_StartLifetime, remainingLifetime = m_StartLifetime, startSize = m_StartSize, startColor = m_StartColor, randomSeed = ++s_NextSeed }));
		}
		public int GetParticles(Particle[] particles)
		{
			Prune();
			int n = Math.Min(particles.Length, m_Particles.Count);
			for (int i = 0; i < n; i++)
			{
				Particle p = m_Particles[i].Value;
				p.remainingLifetime = p.startLifetime - (Time.time - m_Particles[i].Key) * m_SimulationSpeed;
				particles[i] = p;
			}
			return n;
		}
	}
}
