/*
 * Polls the manager's sound switch for one pooled source every frame. While sound is off, the
 * source is muted and never recycled. Otherwise its volume is restored to the value captured once
 * in Start, which runs after the first PlaySound has set it. Once playback ends, the source
 * returns itself to the pool and deactivates until reused.
 */
using RenteNor.Singleton;
using UnityEngine;

namespace DefaultNamespace
{
    /// <summary>
    /// 音频源控制（由SoundsAndShakeManager启停）
    /// </summary>
    public class AudioSourceController : MonoBehaviour
    {
        private AudioSource _audioSource;
        private float _baseVolume;
        
        void Start()
        {
            _audioSource = GetComponent<AudioSource>();
            _baseVolume = _audioSource.volume;
        }


        void Update()
        {
            if (!SoundsAndShakeManager.Instance.SoundIsOpen)
            {
                _audioSource.volume = 0;
                return;
            }

            _audioSource.volume = _baseVolume;
            if (_audioSource.isPlaying) return;
            SoundsAndShakeManager.Instance.RecycleAudioSource(_audioSource);
            gameObject.SetActive(false);
        }
    }
}
