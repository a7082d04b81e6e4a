// Stand-in for the Unity engine (UnityEngine audio): no sound is made. An AudioClip only has a length
// (the host creates clips with AudioClip.Create); an AudioSource counts as playing from Play until the
// clip's length has passed in game time (Time.time), or until Stop for a looping source. A source on an
// inactive object or a disabled source stops, as in Unity.

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private int m_Samples;
        private int m_Frequency;

        public float length => m_Frequency > 0 ? (float) m_Samples / m_Frequency : 0f;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, m_Samples = lengthSamples, m_Frequency = frequency };
        }
    }

    public sealed class AudioSource : Behaviour
    {
        private AudioClip m_Clip;
        private bool m_Loop;
        private float m_Volume = 1f;
        private bool m_Playing;
        private float m_StartTime;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }

        public bool isPlaying
        {
            get
            {
                if (m_Playing && (!isActiveAndEnabled || m_Clip == null ||
                                  !m_Loop && Time.time - m_StartTime >= m_Clip.length))
                    m_Playing = false;
                return m_Playing;
            }
        }

        public void Play()
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            m_StartTime = Time.time;
            m_Playing = m_Clip != null;
        }

        public void Stop()
        {
            m_Playing = false;
        }
    }
}
