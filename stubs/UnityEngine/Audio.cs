// Stand-in for the Unity engine API (UnityEngine): AudioClip and AudioSource. Plain version for running the game's
// scripts outside the engine: nothing is heard, but the source keeps its state (clip, volume, loop, playing).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; }   // seconds
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        private bool playing;
        private double start;

        // From Play until Stop; a clip that does not loop ends after its length of game time.
        public bool isPlaying => playing && clip != null && (loop || Time.now - start < clip.length);

        public void Play()
        {
            playing = true;
            start = Time.now;
        }

        public void Stop() => playing = false;
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }
}
