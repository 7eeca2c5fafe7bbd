// Stand-in for Unity's UnityEngine API: animation, audio, particles and rigidbodies as plain data
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AnimationState
	{
		public float speed { get; set; } = 1f;
	}

	// Play starts the (default) clip; it counts as playing for its length (1 s).
	public sealed class Animation : Behaviour
	{
		internal const float ClipLength = 1f;
		Dictionary<string, AnimationState> m_states = new Dictionary<string, AnimationState>();
		double m_playingUntil = -1;

		public AnimationState this[string name]
		{
			get
			{
				AnimationState s;
				// In this stub any name gets a state, created on first use. Unity returns null for
				// a name with no clip.
				if (!m_states.TryGetValue(name, out s)) m_states[name] = s = new AnimationState();
				return s;
			}
		}

		/// <summary>
		/// This stub always returns true. Unity returns false when there is no default clip to
		/// play.
		/// </summary>
		public bool Play()
		{
			m_playingUntil = Engine.time + ClipLength;
			return true;
		}

		public void Rewind()
		{
			if (isPlaying) m_playingUntil = Engine.time + ClipLength;
		}

		public void Stop() { m_playingUntil = -1; }

		internal bool isPlaying { get { return Engine.time < m_playingUntil; } }

		internal override void AfterClone()
		{
			Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
			foreach (KeyValuePair<string, AnimationState> pair in m_states) states[pair.Key] = new AnimationState { speed = pair.Value.speed };
			m_states = states;
		}
	}

	public sealed class AudioSource : Behaviour
	{
		public float pitch { get; set; } = 1f;
		public float volume { get; set; } = 1f;
	}

	public struct Particle
	{
		public Vector3 position { get; set; }
		public Color color { get; set; }
		public float energy { get; set; }
	}

	public class ParticleEmitter : Component
	{
		Particle[] m_particles = new Particle[0];

		public bool emit { get; set; } = true;

		public Particle[] particles
		{
			get { return (Particle[])m_particles.Clone(); }
			set { m_particles = value == null ? new Particle[0] : (Particle[])value.Clone(); }
		}

		public void Emit(int count)
		{
			if (count <= 0) return;
			Particle[] next = new Particle[m_particles.Length + count];
			Array.Copy(m_particles, next, m_particles.Length);
			for (int i = m_particles.Length; i < next.Length; i++) next[i] = new Particle { color = Color.white, energy = 1f };
			m_particles = next;
		}
	}

	// Alive for a 1 s run after Play/Emit (plays on wake, like Unity's default).
	public sealed class ParticleSystem : Component
	{
		internal const float Duration = 1f;
		double m_aliveUntil = -1;

		public bool enableEmission { get; set; } = true;
		public float time { get; set; }

		public void Play()
		{
			time = 0f;
			m_aliveUntil = Engine.time + Duration;
		}

		public void Stop() { }

		public void Clear() { m_aliveUntil = -1; }

		public void Emit(int count)
		{
			if (count > 0) m_aliveUntil = Math.Max(m_aliveUntil, Engine.time + Duration);
		}

		public bool IsAlive() { return Engine.time < m_aliveUntil; }

		internal override void EngineAwake() { Play(); }
	}

	/// <summary>
	/// Only two of Unity's four modes exist here (Impulse and Acceleration are absent); the two
	/// values match Unity's.
	/// </summary>
	public enum ForceMode
	{
		Force = 0,
		VelocityChange = 2
	}

	// no physics simulation: forces are accepted and ignored
	public sealed class Rigidbody : Component
	{
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode) { }
		public void AddRelativeTorque(Vector3 torque, ForceMode mode) { }
	}
}
