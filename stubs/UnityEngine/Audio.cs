// Part of a plain headless stand-in for the Unity engine (not the real engine): sound. Nothing is heard; playing prints a line.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        private AudioClip() { }

        public float length { get; private set; }

        /// <summary>The stand-in for a sound that is not here: silent, one second long, named after its path.</summary>
        internal static AudioClip Placeholder(string name) { return new AudioClip { name = name, length = 1f }; }
    }

    /// <summary>Plays by the clock: a clip counts as playing until its length has passed in Time.time (always, when looping).</summary>
    public class AudioSource : Behaviour
    {
        private float startTime;       // when the clip began (or begins, after a delay)
        private float pausedAt = -1f;  // playback position while paused
        private bool started;
        private float oneShotsEnd = -1f;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }

        private bool ClipRunning
        {
            get
            {
                if (!started || pausedAt >= 0f || clip == null) return false;
                return loop || Time.time < startTime + clip.length;
            }
        }

        public bool isPlaying { get { return ClipRunning || Time.time < oneShotsEnd; } }

        /// <summary>Seconds into the clip (0 while it waits out a delay).</summary>
        public float time
        {
            get
            {
                if (!started || clip == null) return 0f;
                if (pausedAt >= 0f) return pausedAt;
                float t = Mathf.Max(0f, Time.time - startTime);
                return loop && clip.length > 0f ? t % clip.length : Mathf.Min(t, clip.length);
            }
            set { startTime = Time.time - value; if (pausedAt >= 0f) pausedAt = value; }
        }

        public void Play() { PlayDelayed(0f); }

        public void PlayDelayed(float delay)
        {
            if (clip == null) return;
            startTime = Time.time + delay;
            pausedAt = -1f;
            started = true;
            Engine.Print("music", clip.name);
        }

        public void Stop()
        {
            if (ClipRunning) Engine.Print("music-stop", clip.name);
            started = false;
            pausedAt = -1f;
            oneShotsEnd = -1f;
        }

        public void Pause()
        {
            if (ClipRunning) pausedAt = time;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null) return;
            oneShotsEnd = Mathf.Max(oneShotsEnd, Time.time + clip.length);
            Engine.Print("sound", clip.name);
        }
    }

    public class AudioListener : Behaviour
    {
        /// <summary>The master volume, 0..1; back to 1 when the engine is reset.</summary>
        public static float volume { get; set; } = 1f;
    }
}
