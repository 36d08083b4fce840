// Stand-in for Unity's UnityEngine.AudioClip and AudioSource: nothing is played; what the game asks for is printed
// through EngineHost.output ("[sound] play <clip>", "[sound] one-shot <clip>", "[sound] stop <clip>").
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        float m_Length = 1f;
        // host-side: a named clip of the given length in seconds
        public AudioClip(string name, float length = 1f) { this.name = name; m_Length = length; }
        public float length { get => m_Length; set => m_Length = value; }
    }

    public sealed class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] float m_Volume = 1f;
        [SerializeField] bool m_Mute, m_Loop, m_PlayOnAwake = true;
        double m_PlayedAt = -1;
        AudioClip m_Playing;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public bool mute { get => m_Mute; set => m_Mute = value; }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }
        public bool isPlaying
        {
            get
            {
                if (m_PlayedAt < 0 || Object.IsNull(m_Playing) || !isActiveAndEnabled) return false;
                return m_Loop || Engine.unscaledTime - m_PlayedAt < m_Playing.length;
            }
        }

        static void Say(string text) => (EngineHost.output ?? Console.WriteLine)(text);

        public void Play()
        {
            if (Object.IsNull(m_Clip)) return;
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source"); return; }
            m_Playing = m_Clip;
            m_PlayedAt = Engine.unscaledTime;
            Say("[sound] play " + m_Clip.name);
        }
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);
        /// <summary>
        /// Unity scales the one-shot's volume by volumeScale; this stub ignores that argument and
        /// only prints the clip name.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (Object.IsNull(clip)) return;
            Say("[sound] one-shot " + clip.name);
        }
        public void Stop()
        {
            if (m_PlayedAt < 0) return;
            string n = Object.IsNull(m_Playing) ? "" : m_Playing.name;
            m_PlayedAt = -1;
            m_Playing = null;
            Say("[sound] stop " + n);
        }

        internal override void EngineOnEnable()
        {
            if (m_PlayOnAwake && !Object.IsNull(m_Clip)) Play();
        }
        internal override void EngineOnDisable()
        {
            if (m_PlayedAt >= 0) { m_PlayedAt = -1; m_Playing = null; }
        }
    }
}
