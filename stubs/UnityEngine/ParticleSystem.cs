// Stand-in for Unity's engine: a particle system that only keeps its playing state (no particles are drawn). Written for this project's callers; not Unity's code.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
		public float emissionRate = 10f;
		public float duration = 1f;
		public bool loop;
		bool playing;
		float elapsed;

		public bool isPlaying { get { return playing; } }
		// Particles live only while playing: (int)emissionRate of them while emitting, none otherwise.
		public int particleCount { get { return playing && enableEmission ? (int)emissionRate : 0; } }
		public bool IsAlive() { return playing; }

		public void Play()
		{
			if (playing) return;
			playing = true;
			elapsed = 0f;
		}
		public void Stop() { playing = false; elapsed = 0f; }

		// A play that does not loop lasts duration, then stops by itself. A clone starts in its source's state, so a
		// prefab that was played plays from its start when instantiated.
		protected internal override void EngineFrame()
		{
			if (!playing || loop) return;
			elapsed += Time.deltaTime;
			if (elapsed >= duration) { playing = false; elapsed = 0f; }
		}
	}
}
