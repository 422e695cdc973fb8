// Stand-in for Unity's UnityEngine.ParticleSystem (with its Particle struct) and the legacy
// ParticleEmitter: nothing is drawn. Particles live in the system's local space, start at its origin
// moving along its forward axis at startSpeed, move by their velocity and die when their remaining
// lifetime runs out (EngineTicks). A playing system also emits emissionRate particles a second.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position, velocity;
			public float lifetime;
		}

		public float startSpeed = 5f, startLifetime = 5f, emissionRate = 10f, duration = 5f;
		public bool loop = true;
		public int maxParticles = 1000;
		List<Particle> particles = new List<Particle>();
		bool playing, paused;
		float elapsed, toEmit;

		public bool isPlaying { get { return playing; } }
		public bool isPaused { get { return paused; } }
		public int particleCount { get { return particles.Count; } }

		public void Play()
		{
			if (!playing && !paused) elapsed = 0f;
			playing = true;
			paused = false;
		}

		// Emission ends; the living particles run out their lifetime.
		public void Stop() { playing = paused = false; }
		public void Pause() { playing = false; paused = true; }

		public void Emit(int count)
		{
			for (int i = 0; i < count && particles.Count < maxParticles; i++)
				particles.Add(new Particle { velocity = Vector3.forward * startSpeed, lifetime = startLifetime });
		}

		public int GetParticles(Particle[] particles)
		{
			int n = Math.Min(particles.Length, this.particles.Count);
			this.particles.CopyTo(0, particles, 0, n);
			return n;
		}

		public void SetParticles(Particle[] particles, int size)
		{
			this.particles = new List<Particle>(particles);
			this.particles.RemoveRange(size, particles.Length - size);
		}

		internal void Tick(float dt)
		{
			if (paused) return;
			for (int i = particles.Count - 1; i >= 0; i--)
			{
				Particle p = particles[i];
				p.lifetime -= dt;
				p.position += p.velocity * dt;
				if (p.lifetime <= 0f) particles.RemoveAt(i);
				else particles[i] = p;
			}
			if (!playing) return;
			elapsed += dt;
			if (!loop && elapsed >= duration)
			{
				playing = particles.Count > 0;
				return;
			}
			toEmit += emissionRate * dt;
			int n = (int)toEmit;
			toEmit -= n;
			Emit(n);
		}
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
		public Vector3 localVelocity;
	}
}
