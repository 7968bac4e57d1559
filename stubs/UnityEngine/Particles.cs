// Stand-in for Unity's UnityEngine (not the real engine): particle components keep their values; a ParticleSystem keeps the particles emitted into it.
using System;

namespace UnityEngine {
	public class ParticleEmitter : Component {
		public bool emit = true;
		public float minSize = 0.1f;
		public float maxSize = 0.1f;
		public float minEmission = 50f;
		public float maxEmission = 50f;
		public float emitterVelocityScale = 0.05f;
		public bool useWorldSpace = true;
		public Vector3 worldVelocity;

		/// <summary>
		/// Empty here, as are ClearParticles and Simulate; Unity's legacy emitter spawns, clears or
		/// advances particles.
		/// </summary>
		public void Emit() {
		}

		public void ClearParticles() {
		}

		public void Simulate(float deltaTime) {
		}
	}

	public class ParticleAnimator : Component {
		Color[] colors = { Color.white, Color.white, Color.white, Color.white, Color.white };

		public Color[] colorAnimation {
			get { return (Color[])colors.Clone(); }
			set { colors = value == null ? new Color[0] : (Color[])value.Clone(); }
		}
	}

	public class ParticleRenderer : Renderer {
	}

	public class ParticleSystem : Component {
		public struct Particle {
			public Vector3 position;
		}

		const int maxParticles = 1000;
		Particle[] particles = new Particle[0];
		/// <summary>
		/// Only stored; a playing Unity system emits this many particles per second, this stub
		/// none.
		/// </summary>
		public float emissionRate = 10f;
		public bool enableEmission = true;

		public int particleCount {
			get { return particles.Length; }
		}

		// New particles appear at the system's position; the oldest go past Unity's default maximum of 1000.
		public void Emit(int count) {
			int keep = Math.Min(particles.Length, Math.Max(0, maxParticles - count));
			Particle[] p = new Particle[keep + Math.Min(Math.Max(0, count), maxParticles)];
			Array.Copy(particles, particles.Length - keep, p, 0, keep);
			for (int i = keep; i < p.Length; i++)
				p[i].position = transform.position;
			particles = p;
		}

		public int GetParticles(Particle[] result) {
			int n = Math.Min(result.Length, particles.Length);
			Array.Copy(particles, result, n);
			return n;
		}

		public void SetParticles(Particle[] result, int size) {
			particles = new Particle[Math.Max(0, Math.Min(size, Math.Min(result.Length, maxParticles)))];
			Array.Copy(result, particles, particles.Length);
		}
	}
}
