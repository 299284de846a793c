// Stand-in for the Unity engine API (UnityEngine): the legacy Animation component with clips, states and animation events.
// Plain version for running the game's scripts outside the engine: a clip plays once for its length, nothing moves.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length;   // seconds
        internal readonly List<AnimationEvent> events = new List<AnimationEvent>();   // in time order

        public AnimationClip() { }

        public void AddEvent(AnimationEvent evt) => events.Insert(events.FindLastIndex(e => e.time <= evt.time) + 1, evt);
    }

    public class AnimationEvent
    {
        public float time;
        public string functionName = "";
        public string stringParameter = "";
        public float floatParameter;
        public Object objectReferenceParameter;
    }

    public class AnimationState
    {
        public string name { get; internal set; }
        public AnimationClip clip { get; internal set; }
        public float speed = 1;
        public float time;
        public float length => clip.length;

        internal bool playing, fresh;
        internal int playId;
    }

    public class Animation : Component, IEnumerable
    {
        private List<AnimationState> states = new List<AnimationState>();

        public void AddClip(AnimationClip clip, string newName) => states.Add(new AnimationState { name = newName, clip = clip });

        public AnimationClip GetClip(string name) => State(name)?.clip;

        // Stops the other clips; a clip that is already playing goes on, else it starts from 0.
        public bool Play(string animation)
        {
            AnimationState s = State(animation);
            if (s == null) return false;
            foreach (AnimationState other in states)
                if (other != s)
                {
                    other.playing = false;
                    other.time = 0;
                }
            if (!s.playing)
            {
                s.playing = s.fresh = true;
                s.time = 0;
                s.playId++;
            }
            return true;
        }

        public void CrossFade(string animation, float fadeLength) => Play(animation);

        public void Stop()
        {
            foreach (AnimationState s in states)
            {
                s.playing = false;
                s.time = 0;
            }
        }

        public bool IsPlaying(string name) => State(name)?.playing == true;
        public bool isPlaying => states.Exists(s => s.playing);
        public IEnumerator GetEnumerator() => states.GetEnumerator();

        private AnimationState State(string name) => states.Find(s => s.name == name);

        internal override void OnCloned() => states = states.ConvertAll(s => new AnimationState { name = s.name, clip = s.clip, speed = s.speed });

        // Once a frame: moves each playing clip on, sends the events it passes, stops it at its end.
        internal void Advance(float dt)
        {
            foreach (AnimationState s in states.ToArray())
            {
                if (!s.playing) continue;
                int id = s.playId;
                float prev = s.time;
                bool first = s.fresh;
                s.fresh = false;
                s.time += dt * s.speed;
                bool end = s.time >= s.clip.length;
                foreach (AnimationEvent e in s.clip.events.ToArray())
                {
                    if ((e.time > prev && (end || e.time <= s.time)) || (first && e.time == 0))
                        go.SendMessage(e.functionName, e, SendMessageOptions.DontRequireReceiver);
                    if (!s.playing || s.playId != id) break;
                }
                if (end && s.playing && s.playId == id)
                {
                    s.playing = false;
                    s.time = 0;
                }
            }
        }
    }
}
