// Stand-in written for this project: the engine's legacy Animation component, inert. Nothing
// moves and no time passes for a clip; the component holds its animation states by name
// (created when a name is first used) and which of them are playing.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum PlayMode
    {
        StopSameLayer = 0,
        StopAll = 4
    }

    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Clamp = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8
    }

    /// <summary>Inert animation asset.</summary>
    public class AnimationClip : Object
    {
        public AnimationClip() { }

        public float length { get; set; }

        public WrapMode wrapMode { get; set; }
    }

    /// <summary>One named animation of an Animation component: its time, speed, wrap mode and whether it plays.</summary>
    public class AnimationState
    {
        public AnimationState() { speed = 1f; }

        public string name { get; set; }
        public AnimationClip clip { get; set; }
        public bool enabled { get; set; }
        public float time { get; set; }
        public float speed { get; set; }
        public float weight { get; set; }
        public WrapMode wrapMode { get; set; }

        public float length
        {
            get { return clip != null ? clip.length : 0f; }
        }

        internal AnimationState Copy()
        {
            return (AnimationState)MemberwiseClone();
        }
    }

    /// <summary>
    /// The legacy animation player. Unlike the engine, a state is made for any name asked for
    /// (with Play or the indexer), as if the object had that clip.
    /// </summary>
    public class Animation : Behaviour, IEnumerable
    {
        // The states live in a holder that records its component: a copy made by Instantiate
        // shares the holder, and gets its own copy of the states the first time it uses them.
        sealed class StateTable
        {
            public object owner;
            public readonly List<AnimationState> states = new List<AnimationState>();
        }

        StateTable m_States;
        AnimationClip m_Clip;
        WrapMode m_WrapMode;
        bool m_PlayAutomatically = true;

        public AnimationClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public WrapMode wrapMode { get { return m_WrapMode; } set { m_WrapMode = value; } }
        public bool playAutomatically { get { return m_PlayAutomatically; } set { m_PlayAutomatically = value; } }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState state in States) if (state.enabled) return true;
                return false;
            }
        }

        /// <summary>The state named <paramref name="name"/>, made if there is none yet.</summary>
        public AnimationState this[string name]
        {
            get { return GetOrAddState(name); }
        }

        public int GetClipCount()
        {
            return States.Count;
        }

        public bool IsPlaying(string name)
        {
            AnimationState state = FindState(name);
            return state != null && state.enabled;
        }

        /// <summary>Plays the default clip, else the first state; false when there is neither.</summary>
        public bool Play()
        {
            return Play(PlayMode.StopSameLayer);
        }

        public bool Play(PlayMode mode)
        {
            if (m_Clip != null) return Play(m_Clip.name, mode);
            List<AnimationState> states = States;
            if (states.Count == 0) return false;
            return Play(states[0].name, mode);
        }

        public bool Play(string animation)
        {
            return Play(animation, PlayMode.StopSameLayer);
        }

        /// <summary>
        /// Starts the named state without rewinding it and stops the others (every state is on
        /// the same layer in the stand-in, so both modes stop all others).
        /// </summary>
        public bool Play(string animation, PlayMode mode)
        {
            AnimationState target = GetOrAddState(animation);
            foreach (AnimationState state in States)
            {
                if (ReferenceEquals(state, target)) continue;
                if (state.enabled)
                {
                    state.enabled = false;
                    state.time = 0f;
                }
            }
            target.enabled = true;
            target.weight = 1f;
            return true;
        }

        /// <summary>Stops every state and rewinds it.</summary>
        public void Stop()
        {
            foreach (AnimationState state in States)
            {
                state.enabled = false;
                state.time = 0f;
            }
        }

        public void Stop(string name)
        {
            AnimationState state = FindState(name);
            if (state == null) return;
            state.enabled = false;
            state.time = 0f;
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            AnimationState state = GetOrAddState(newName);
            state.clip = clip;
            state.wrapMode = clip != null ? clip.wrapMode : WrapMode.Default;
        }

        public IEnumerator GetEnumerator()
        {
            return new List<AnimationState>(States).GetEnumerator();
        }

        List<AnimationState> States
        {
            get
            {
                if (m_States == null)
                {
                    m_States = new StateTable();
                    m_States.owner = this;
                }
                else if (m_States.owner == null)
                {
                    m_States.owner = this;
                }
                else if (!ReferenceEquals(m_States.owner, this))
                {
                    var copy = new StateTable();
                    copy.owner = this;
                    foreach (AnimationState state in m_States.states) copy.states.Add(state.Copy());
                    m_States = copy;
                }
                return m_States.states;
            }
        }

        AnimationState FindState(string name)
        {
            foreach (AnimationState state in States)
                if (state.name == name) return state;
            return null;
        }

        AnimationState GetOrAddState(string name)
        {
            AnimationState state = FindState(name);
            if (state != null) return state;
            state = new AnimationState();
            state.name = name;
            state.wrapMode = m_WrapMode;
            States.Add(state);
            return state;
        }
    }
}
