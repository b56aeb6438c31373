// Stand-in of Unity's animation and particle components (Animator, Animation, ParticleSystem and their
// data types): parameters, play state and times are kept; nothing is animated or drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial struct AnimatorStateInfo
    {
        private readonly int m_NameHash;

        internal AnimatorStateInfo(int nameHash)
        {
            m_NameHash = nameHash;
        }

        public bool IsName(string name)
        {
            return name != null && Animator.NameHash(name) == m_NameHash;
        }
    }

    public partial class AnimationClip : Object
    {
        public float length { get; internal set; }
    }

    public partial class RuntimeAnimatorController : Object
    {
        private readonly List<AnimationClip> m_Clips = new List<AnimationClip>();

        public AnimationClip[] animationClips { get { return m_Clips.ToArray(); } }
    }

    public partial class Animator : Behaviour
    {
        private readonly HashSet<string> m_Triggers = new HashSet<string>();
        private readonly Dictionary<string, int> m_Integers = new Dictionary<string, int>();
        private int m_StateHash;
        private double m_Time;
        private bool m_Stopped;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;

        internal static int NameHash(string name)
        {
            unchecked
            {
                int hash = (int)2166136261;
                foreach (char c in name)
                {
                    hash = (hash ^ c) * 16777619;
                }
                return hash;
            }
        }

        public void SetTrigger(string name)
        {
            m_Triggers.Add(name);
        }

        public void SetInteger(string name, int value)
        {
            m_Integers[name] = value;
        }

        public int GetInteger(string name)
        {
            int value;
            return m_Integers.TryGetValue(name, out value) ? value : 0;
        }

        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            m_StateHash = stateNameHash;
            m_Time = normalizedTime;
            m_Stopped = false;
        }

        /// <summary>
        /// Only advances the stored time by deltaTime times speed unless stopped; unlike Unity,
        /// nothing is evaluated.
        /// </summary>
        public void Update(float deltaTime)
        {
            if (!m_Stopped)
            {
                m_Time += deltaTime * speed;
            }
        }

        public void Stop()
        {
            m_Stopped = true;
        }

        public double GetTime()
        {
            return m_Time;
        }

        public void SetTime(double time)
        {
            m_Time = time;
        }

        /// <summary>
        /// layerIndex is ignored, so every layer reports the state last given to Play; Unity
        /// reports each layer's own.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(m_StateHash);
        }
    }

    public partial class AnimationState
    {
        public float normalizedTime { get; set; }
    }

    public partial class Animation : Behaviour
    {
        private readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();

        public AnimationClip clip { get; set; }
        public bool isPlaying { get; private set; }

        /// <summary>
        /// An unknown name gets a new state added and returned, where Unity gives null.
        /// </summary>
        public AnimationState this[string name]
        {
            get
            {
                AnimationState state;
                if (!m_States.TryGetValue(name, out state))
                {
                    state = new AnimationState();
                    m_States.Add(name, state);
                }
                return state;
            }
        }

        public bool Play()
        {
            isPlaying = clip != null;
            return isPlaying;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        /// <summary>
        /// Empty here, whereas Unity samples the animations at their current state.
        /// </summary>
        public void Sample()
        {
        }
    }

    public partial class ParticleSystem : Component
    {
        private bool m_EmissionEnabled = true;

        public bool isPlaying { get; private set; }
        public EmissionModule emission { get { return new EmissionModule(this); } }

        public void Play()
        {
            isPlaying = true;
        }

        public partial struct EmissionModule
        {
            private readonly ParticleSystem m_System;

            internal EmissionModule(ParticleSystem system)
            {
                m_System = system;
            }

            public bool enabled
            {
                get { return m_System.m_EmissionEnabled; }
                set { m_System.m_EmissionEnabled = value; }
            }
        }
    }
}
