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
        private float startTime;
        private bool started;
        private float oneShotsEnd = -1f;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }

        private bool ClipRunning
        {
            get
            {
                if (!started || clip == null) return false;
                return loop || Time.time < startTime + clip.length;
            }
        }

        public bool isPlaying { get { return ClipRunning || Time.time < oneShotsEnd; } }

        public void Play()
        {
            if (clip == null) return;
            startTime = Time.time;
            started = true;
            Engine.Print("music", clip.name);
        }

        public void Stop()
        {
            if (ClipRunning) Engine.Print("music-stop", clip.name);
            started = false;
            oneShotsEnd = -1f;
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
