// Stand-in for Unity's engine: a sound source; playing prints "[sound] <clip name>". Written for this project's callers; not Unity's code.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		bool playing;
		float played;

		// True from Play until the clip's length has passed (always while looping), until Stop.
		public bool isPlaying { get { return playing; } }

		// A disabled source or one on an inactive object does not play (Unity warns; this stays silent).
		bool CanPlay { get { return enabled && gameObject.activeInHierarchy && !gameObject.isAsset; } }

		public void Play()
		{
			if (clip == null || !CanPlay) { playing = false; return; }
			Engine.Out.WriteLine("[sound] " + clip.name);
			playing = true;
			played = 0f;
		}
		public void Stop() { playing = false; played = 0f; }
		public void PlayOneShot(AudioClip _clip) { PlayOneShot(_clip, 1f); }
		public void PlayOneShot(AudioClip _clip, float _volume)
		{
			if (_clip == null || !CanPlay) return;
			Engine.Out.WriteLine("[sound] " + _clip.name);
		}

		protected internal override void EngineFrame()
		{
			if (!playing || loop) return;
			played += Time.deltaTime;
			if (clip == null || played >= clip.length) playing = false;
		}
		protected internal override void EngineCloned(Component _source) { playing = false; played = 0f; }
	}
}
