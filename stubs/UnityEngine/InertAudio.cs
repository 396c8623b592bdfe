// Stand-in written for this project: the engine's audio types, inert. No sound is played;
// sources, clips, the listener and mixers only hold what is set on them.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine.Audio
{
    /// <summary>Inert mixer: holds the parameter values set on it.</summary>
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> m_Parameters = new Dictionary<string, float>();

        public AudioMixer() { }

        public bool SetFloat(string name, float value)
        {
            m_Parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return m_Parameters.TryGetValue(name, out value);
        }
    }

    public class AudioMixerGroup : Object
    {
        public AudioMixerGroup() { }

        public AudioMixer audioMixer { get; set; }
    }
}

namespace UnityEngine
{
    /// <summary>Inert sound asset.</summary>
    public class AudioClip : Object
    {
        float m_Length;

        public AudioClip() { }

        /// <summary>Length in seconds (0 for a placeholder).</summary>
        public float length { get { return m_Length; } }
    }

    /// <summary>
    /// Inert sound source: holds its clip and settings. Play marks it playing until Stop (no
    /// time passes for a clip); PlayOneShot plays nothing.
    /// </summary>
    public class AudioSource : Behaviour
    {
        AudioClip m_Clip;
        float m_Volume = 1f;
        float m_Pitch = 1f;
        bool m_Loop;
        bool m_Mute;
        bool m_PlayOnAwake = true;
        bool m_IsPlaying;
        AudioMixerGroup m_OutputAudioMixerGroup;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }

        /// <summary>Clamped to [0, 1], as in the engine.</summary>
        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = value < 0f ? 0f : (value > 1f ? 1f : value); }
        }

        public float pitch { get { return m_Pitch; } set { m_Pitch = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool mute { get { return m_Mute; } set { m_Mute = value; } }
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }

        public AudioMixerGroup outputAudioMixerGroup
        {
            get { return m_OutputAudioMixerGroup; }
            set { m_OutputAudioMixerGroup = value; }
        }

        public bool isPlaying { get { return m_IsPlaying; } }

        public void Play()
        {
            m_IsPlaying = m_Clip != null;
        }

        public void Stop()
        {
            m_IsPlaying = false;
        }

        public void Pause()
        {
            m_IsPlaying = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }
    }

    /// <summary>The listener; its static volume is the master volume (held, not applied).</summary>
    public class AudioListener : Behaviour
    {
        static float s_Volume = 1f;

        public static float volume
        {
            get { return s_Volume; }
            set { s_Volume = value; }
        }

        public static bool pause { get; set; }
    }
}
