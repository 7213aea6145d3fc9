// Stand-in for UnityEngine.Animator (states made of clips, Play, SetTrigger with no transitions,
// speed, the current state's normalizedTime), the legacy UnityEngine.Animation (Play, PlayQueued,
// Stop, Rewind, isPlaying, playAutomatically), AnimationClip (a length, looping or not, and events
// that call gameObject.SendMessage when play time passes them), AnimatorStateInfo,
// StateMachineBehaviour; and the stand-in-only clip setup UnityEngine.StandIn.Clips.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        internal float m_Length;
        internal bool m_Loop;
        internal readonly List<(float time, string function)> events = new List<(float time, string function)>();

        // Sends the events whose time lies in (from, to] ([from, to] when inclusive; both ends
        // shifted by a rounding margin), every cycle of a looping clip; stops when current()
        // turns false (state changed, object disabled).
        internal void FireEvents(Component owner, double from, double to, bool inclusive, Func<bool> current)
        {
            const double eps = 1e-5;
            if (events.Count == 0 || to < from) return;
            int k0 = 0, k1 = 0;
            if (m_Loop && m_Length > 0)
            {
                k0 = (int)Math.Floor((from - eps) / m_Length);
                k1 = (int)Math.Floor((to + eps) / m_Length);
            }
            for (int k = k0; k <= k1; k++)
                foreach ((float time, string function) e in events)
                {
                    double t = k * (double)m_Length + e.time;
                    if ((inclusive ? t >= from - eps : t > from + eps) && t <= to + eps)
                    {
                        owner.gameObject.SendMessage(e.function);
                        if (!current()) return;
                    }
                }
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string name;
        readonly float time;

        internal AnimatorStateInfo(string name, float normalizedTime)
        {
            this.name = name;
            time = normalizedTime;
        }

        public bool IsName(string name) => name != null && name == this.name;
        public float normalizedTime => time;
    }

    public class Animator : Behaviour
    {
        static readonly Dictionary<int, string> hashNames = new Dictionary<int, string>();
        [SerializeField] internal List<AnimationClip> m_States = new List<AnimationClip>();
        [SerializeField] float m_Speed = 1;
        AnimationClip state;
        double time;
        bool inclusive;
        int serial;

        public float speed
        {
            get => m_Speed;
            set => m_Speed = value;
        }

        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char ch in name)
            {
                h ^= ch;
                h *= 16777619;
            }
            hashNames[(int)h] = name;
            return (int)h;
        }

        /// <summary>
        /// The layer argument is ignored in this stub; Unity plays the state on the given layer, or
        /// on the first layer holding that name when it is -1.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            AnimationClip clip = m_States.Find(c => c.name == stateName);
            // A name with no state here makes a new clip of the default length and enters it,
            // whereas Unity finds no state, logs a warning and plays nothing.
            if (clip == null)
            {
                clip = Clips.Create(stateName, Engine.DefaultStateLength);
                m_States.Add(clip);
            }
            if (float.IsNegativeInfinity(normalizedTime))
            {
                if (clip == state) return;
                normalizedTime = 0;
            }
            state = clip;
            time = normalizedTime * clip.m_Length;
            inclusive = true;
            serial++;
        }

        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            // Only hashes made by StringToHash in this stub map back to a name, and any other
            // number becomes a state named by its digits; Unity matches the hash against its
            // states directly.
            Play(hashNames.TryGetValue(stateNameHash, out string n) ? n : stateNameHash.ToString(), layer, normalizedTime);
        }

        /// <summary>
        /// Empty in this stub, so a trigger never changes the state; in Unity it sets the trigger
        /// parameter that the controller's transitions read.
        /// </summary>
        public void SetTrigger(string name)
        {
        }

        /// <summary>
        /// layerIndex is ignored because this stub keeps one state for the whole Animator; Unity
        /// reports the state of the given layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (state == null) return default;
            return new AnimatorStateInfo(state.name, (float)(time / Math.Max(state.m_Length, 1e-6)));
        }

        // Enabling the Animator starts over in its first state, as Unity rebinds it.
        void OnEnable()
        {
            state = m_States.Count > 0 ? m_States[0] : null;
            time = 0;
            inclusive = true;
            serial++;
        }

        internal void Advance(float dt)
        {
            if (state == null) return;
            double from = time;
            time += dt * m_Speed;
            bool inc = inclusive;
            inclusive = false;
            int s = serial;
            state.FireEvents(this, from, time, inc, () => s == serial && enableCalled);
        }
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        /// <summary>
        /// This stub's Animator never calls it, whereas Unity calls it when a state using the
        /// behaviour is entered.
        /// </summary>
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    public sealed class Animation : Behaviour
    {
        [Serializable]
        internal class State
        {
            public string name;
            public AnimationClip clip;
        }

        [SerializeField] AnimationClip m_Animation;
        [SerializeField] List<State> m_Animations = new List<State>();
        [SerializeField] bool m_PlayAutomatically = true;
        readonly Queue<State> queued = new Queue<State>();
        State playing;
        double time;
        bool inclusive;
        int serial;

        public AnimationClip clip
        {
            get => m_Animation;
            set => m_Animation = value;
        }

        public bool playAutomatically
        {
            get => m_PlayAutomatically;
            set => m_PlayAutomatically = value;
        }

        public bool isPlaying => playing != null;

        public void AddClip(AnimationClip clip, string newName)
        {
            m_Animations.RemoveAll(s => s.name == newName);
            m_Animations.Add(new State { name = newName, clip = clip });
        }

        State Find(string name)
        {
            State s = m_Animations.Find(x => x.name == name);
            if (s == null && m_Animation != null && m_Animation.name == name) s = new State { name = name, clip = m_Animation };
            if (s == null) Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!");
            return s;
        }

        public bool Play() => m_Animation != null && Play(m_Animation.name);

        public bool Play(string animation)
        {
            State s = Find(animation);
            if (s == null) return false;
            queued.Clear();
            if (playing == null || playing.name != s.name) Begin(s);
            return true;
        }

        public void PlayQueued(string animation)
        {
            State s = Find(animation);
            if (s == null) return;
            if (playing == null) Begin(s);
            else queued.Enqueue(s);
        }

        public void Stop()
        {
            playing = null;
            queued.Clear();
            time = 0;
            serial++;
        }

        public void Rewind()
        {
            time = 0;
            inclusive = true;
            serial++;
        }

        void Begin(State s)
        {
            playing = s;
            time = 0;
            inclusive = true;
            serial++;
        }

        void OnEnable()
        {
            if (m_PlayAutomatically) Play();
        }

        void OnDisable() => Stop();

        // Plays on; a clip that is not looping stops at its end and the next queued one goes on
        // with the time left over.
        internal void Advance(float dt)
        {
            double remaining = dt;
            while (playing != null)
            {
                State s = playing;
                int ser = serial;
                double from = time, len = s.clip.m_Length;
                bool ends = !s.clip.m_Loop && from + remaining >= len - 1e-5;
                double to = ends ? len : from + remaining;
                bool inc = inclusive;
                inclusive = false;
                time = to;
                s.clip.FireEvents(this, from, to, inc, () => ser == serial && enableCalled);
                if (ser != serial || !enableCalled || !ends) return;
                remaining = Math.Max(0, remaining - (len - from));
                playing = null;
                time = 0;
                if (queued.Count > 0) Begin(queued.Dequeue());
            }
        }
    }
}

namespace UnityEngine.StandIn
{
    // Clip setup for the host (Unity makes clips in the editor).
    public static class Clips
    {
        // A clip of that length; events call gameObject.SendMessage(function) at their time.
        public static AnimationClip Create(string name, float length, bool loop = false, params (float time, string function)[] events)
        {
            var clip = new AnimationClip { name = name, m_Length = length, m_Loop = loop };
            clip.events.AddRange(events);
            clip.events.Sort((a, b) => a.time.CompareTo(b.time));
            return clip;
        }

        // Adds (or replaces) the Animator state named as the clip; the first state added is the
        // one the Animator starts in when enabled.
        public static void AddState(this Animator animator, AnimationClip clip)
        {
            animator.m_States.RemoveAll(c => c.name == clip.name);
            animator.m_States.Add(clip);
        }
    }
}
