// Stand-in for the Unity engine (UnityEngine): audio clips and sources. Nothing is heard; a
// source keeps what it plays and for how long, by game time.
namespace UnityEngine
{
    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        // host only: a blank clip of that many seconds
        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class AudioSource : Behaviour
    {
        private bool playing;
        private float startTime;

        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public AudioRolloffMode rolloffMode;

        // host only: the clip that PlayOneShot played last
        public AudioClip lastShot;

        private bool CanPlay { get { return enabled && gameObject.activeInHierarchy; } }

        public bool isPlaying
        {
            get { return playing && CanPlay && clip != null && (loop || Time.time - startTime < clip.length); }
        }

        // A disabled source plays nothing.
        public void Play()
        {
            if (!CanPlay || clip == null) { return; }
            playing = true;
            startTime = Time.time;
        }

        public void Stop() { playing = false; }
        public void Pause() { playing = false; }

        public void PlayOneShot(AudioClip shot, float volumeScale)
        {
            if (CanPlay && shot != null) { lastShot = shot; }
        }

        internal override void EnabledChanged() { if (!enabled) { playing = false; } }
    }
}
