// Stand-in for the Unity engine API (UnityEngine): ParticleSystem. Plain version for running the game's scripts outside
// the engine: it counts particles (emitted, living out their lifetime) but draws none.
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool enableEmission = true;
        public float emissionRate = 10;   // particles per second
        public float duration = 1;        // seconds
        public bool loop = true;
        public float startLifetime = 1;   // seconds
        public int burst;                 // particles emitted at once when it starts

        private bool started, playing = true;   // plays on awake
        private float elapsed, fraction;
        private List<float> lives = new List<float>();   // remaining lifetime of each particle

        public bool isPlaying => playing;
        public int particleCount => lives.Count;
        public bool IsAlive() => playing || lives.Count > 0;

        internal override void OnCloned() => lives = new List<float>(lives);

        // Once a frame for every active scene system.
        internal void Tick(float dt)
        {
            lives = lives.ConvertAll(l => l - dt);
            lives.RemoveAll(l => l <= 0);
            if (!started)
            {
                started = true;
                Emit(burst);
            }
            if (!playing) return;
            elapsed += dt;
            if (enableEmission)
            {
                fraction += emissionRate * dt;
                int n = (int)fraction;
                fraction -= n;
                Emit(n);
            }
            if (!loop && elapsed >= duration) playing = false;
        }

        private void Emit(int n)
        {
            for (int i = 0; i < n; i++) lives.Add(startLifetime);
        }
    }
}
