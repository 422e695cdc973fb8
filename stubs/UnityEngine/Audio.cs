// Stand-in for Unity's UnityEngine.AudioSource and AudioClip: state only, no sound. A playing source's
// time advances each frame (EngineTicks) and it stops at the clip's end unless it loops.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f, time;
		public bool loop;
		float delay;
		bool playing, paused;

		public bool isPlaying { get { return playing; } }

		// Restarts from the beginning, or resumes after Pause; nothing plays without a clip.
		public void Play()
		{
			if (clip == null) return;
			if (!paused) time = 0f;
			playing = true;
			paused = false;
			delay = 0f;
		}

		// Counts as playing during the delay, then plays from the beginning.
		public void PlayDelayed(float delay) { Play(); this.delay = delay; }

		public void Stop() { playing = paused = false; time = 0f; }
		public void Pause() { if (playing) { playing = false; paused = true; } }

		internal void Tick(float dt)
		{
			if (!playing) return;
			if (delay > 0f) { delay -= dt; return; }
			time += dt * pitch;
			if (time < clip.length) return;
			if (loop && clip.length > 0f) time %= clip.length;
			else Stop();
		}
	}
}
