// Stand-in for Unity's engine: a particle system that only keeps its playing state (no particles are drawn). Written for this project's callers; not Unity's code.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
		public float emissionRate = 10f;
		public float duration = 1f;
		public bool loop;
		public bool playOnAwake;
		bool playing, woken;
		float elapsed;

		// playOnAwake starts the system the first time it is looked at or ticked while its object runs (e.g. right after Instantiate).
		void Wake()
		{
			if (woken || !Engine.sceneLoaded || gameObject == null || gameObject.isAsset || !gameObject.activeInHierarchy) return;
			woken = true;
			if (playOnAwake) { playing = true; elapsed = 0f; }
		}

		public bool isPlaying { get { Wake(); return playing; } }
		// Particles live only while playing: (int)emissionRate of them while emitting, none otherwise.
		public int particleCount { get { Wake(); return playing && enableEmission ? (int)emissionRate : 0; } }
		public bool IsAlive() { Wake(); return playing; }

		public void Play()
		{
			Wake();
			if (playing) return;
			playing = true;
			elapsed = 0f;
		}
		public void Stop() { Wake(); playing = false; elapsed = 0f; }

		// A play that does not loop lasts duration, then stops by itself.
		protected internal override void EngineFrame()
		{
			Wake();
			if (!playing || loop) return;
			elapsed += Time.deltaTime;
			if (elapsed >= duration) { playing = false; elapsed = 0f; }
		}
		protected internal override void EngineCloned(Component _source) { playing = false; woken = false; elapsed = 0f; }
	}
}
