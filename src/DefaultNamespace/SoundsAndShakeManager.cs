/*
 * Holds the persistent sound, music and vibration switches and plays named clips through pooled
 * audio sources. The switches load from PlayerPrefs in Awake and default to on; every Open or
 * Close call writes its switch back at once. PlaySound loads each clip from Resources under Sound/
 * once and caches it. It then takes a recycled source, or creates a child source carrying an
 * AudioSourceController, which hands the source back through RecycleAudioSource when playback
 * ends. Looped sounds are indexed by name, so each plays once until StopSound.
 */
using System.Collections.Generic;
using Config;
using RenteNor.Config;
using RenteNor.Singleton;
using UnityEngine;

namespace DefaultNamespace
{
    /// <summary>
    /// 音效和震动管理
    /// </summary>
    public class SoundsAndShakeManager : SingletonMonoBehaviour<SoundsAndShakeManager>
    {
        private const int OPEN = 1;
        private const int CLOSE = 0;

        private const string SOUND_OPEN_KEY = "<#SOUND_OPEN_KEY#>";
        private const string MUSIC_OPEN_KEY = "<#MUSIC_OPEN_KEY#>";
        private const string SHAKE_OPEN_KEY = "<#SHAKE_OPEN_KEY#>";
        
        private bool _sound;
        private bool _music;
        private bool _shake;

        /// <summary>
        /// 震动后恢复时间
        /// </summary>
        private const float VIBRATE_RECOVERY_TIME = 0.36f;

        /// <summary>
        /// Seconds left, decremented in Update only while not negative; the -1 set in Awake keeps
        /// it idle.
        /// </summary>
        private float _vibrateRemainTime;

        public bool SoundIsOpen
        {
            get { return _sound; }
        }

        public bool MusicIsOpen
        {
            get { return _music; }
        }

        public bool ShakeIsOpen
        {
            get { return _shake; }
        }
        
        
        /// <summary>
        /// Clip cache keyed by name. A missing resource loads as null and is cached as null, so the
        /// load is not retried.
        /// </summary>
        readonly Dictionary<string, AudioClip> _audioClipsPool = new Dictionary<string, AudioClip>();
        /// <summary>
        /// Idle sources; GetAudioSource takes from the front and RecycleAudioSource appends, and
        /// both lock this list.
        /// </summary>
        readonly List<AudioSource> _audioSourcesPool = new List<AudioSource>();

        /// <summary>
        /// Looped sources by clip name. An entry blocks a second looped play of that name and is
        /// removed only by StopSound.
        /// </summary>
        readonly Dictionary<string, AudioSource> _loopAudioSourcesPool = new Dictionary<string, AudioSource>();

        /// <summary>
        /// Starts true, so Shake does nothing until the setter clears it.
        /// </summary>
        private bool _battleVibrateLock = true;
        public bool BattleVibrateLock
        {
            get => _battleVibrateLock;
            set => _battleVibrateLock = value;
        }

        void Awake()
        {
            InitAll();
            // Runs after InitAll so the switches are loaded first: the music starts only while its
            // switch is on. This looped source is muted like every pooled source whenever
            // SoundIsOpen is false, because its controller checks only that switch.
            if (MusicIsOpen)
                PlaySound("music", .25f, true);
            _vibrateRemainTime = -1f;
        }


        private void Update()
        {
            if(_vibrateRemainTime < 0f)
                return;
            _vibrateRemainTime -= Time.deltaTime;
        }

        private void InitAll()
        {
            _sound = PlayerPrefs.GetInt(SOUND_OPEN_KEY, OPEN) == OPEN;
            _music = PlayerPrefs.GetInt(MUSIC_OPEN_KEY, OPEN) == OPEN;
            _shake = PlayerPrefs.GetInt(SHAKE_OPEN_KEY, OPEN) == OPEN;
        }

        /// <summary>
        /// 开启音效
        /// </summary>
        public void OpenSound()
        {
            // Playing sources are not touched here; each AudioSourceController reads SoundIsOpen
            // on its next frame and mutes or restores itself.
            _sound = true;
            PlayerPrefs.SetInt(SOUND_OPEN_KEY, OPEN);
        }

        /// <summary>
        /// 开启音乐
        /// </summary>
        public void OpenMusic()
        {
            _music = true;
            PlayerPrefs.SetInt(MUSIC_OPEN_KEY, OPEN);
            PlaySound("music", .25f, true);
        }

        /// <summary>
        /// 短震动
        /// </summary>
        public void Shake()
        {
            // The battle lock is checked before the shake switch, and both must allow it before
            // vibrateShort(50) is called.
            if(BattleVibrateLock)
                return;
            if (CanVibrate())
            {
                IOSVibratePlugin.vibrateShort(50);
            }
        }
        
        /// <summary>
        /// 是否可震动
        /// </summary>
        /// <returns></returns>
        private bool CanVibrate()
        {
            return ShakeIsOpen;
        }
        
        /// <summary>
        /// 开启震动
        /// </summary>
        public void OpenShake()
        {
            _shake = true;
            PlayerPrefs.SetInt(SHAKE_OPEN_KEY, OPEN);
        }

        /// <summary>
        /// 关闭音效
        /// </summary>
        public void CloseSound()
        {
            _sound = false;
            PlayerPrefs.SetInt(SOUND_OPEN_KEY, CLOSE);
        }
        
        /// <summary>
        /// 关闭音乐
        /// </summary>
        public void CloseMusic()
        {
            _music = false;
            PlayerPrefs.SetInt(MUSIC_OPEN_KEY, CLOSE);
            StopSound("music");
        }
        
        /// <summary>
        /// 关闭震动
        /// </summary>
        public void CloseShake()
        {
            _shake = false;
            PlayerPrefs.SetInt(SHAKE_OPEN_KEY, CLOSE);
        }
        
        public void RecycleAudioSource(AudioSource audioSource)
        {
            lock (_audioSourcesPool)
            {
                _audioSourcesPool.Add(audioSource);
            }
        }

        public void PlaySound(string name, float volume = 0.3f, bool loop = false)
        {
            // A looped name already playing is ignored. Non-looped calls always start another
            // source, so repeated calls overlap.
            if(loop && _loopAudioSourcesPool.ContainsKey(name))
                return;
            
            var clip = GetClip(name);
            var source = GetAudioSource();
            source.clip = clip;
            source.loop = loop;
            source.volume = volume;
            // Reactivation is needed because pooled sources come back deactivated by their
            // controller.
            source.gameObject.SetActive(true);
            source.Play();
            
            if(loop)
                _loopAudioSourcesPool.Add(name, source);
        }

        
        public void StopSound(string name)
        {
            // Only looped sounds can be stopped by name. Once stopped, the source is no longer
            // playing, so its controller recycles it on its next frame while sound is on.
            if (!_loopAudioSourcesPool.TryGetValue(name, out var audioSource)) return;
            audioSource.Stop();
            _loopAudioSourcesPool.Remove(name);
        }

        AudioSource GetAudioSource()
        {
            lock (_audioSourcesPool)
            {
                if (_audioSourcesPool.Count > 0)
                {
                    // Oldest recycled source first; a new one is created only when the pool is
                    // empty.
                    var pooled = _audioSourcesPool[0];
                    _audioSourcesPool.RemoveAt(0);
                    return pooled;
                }
            }
            return CreateNewAudioSource();
        }

        private AudioSource CreateNewAudioSource()
        {
            // Parented under the manager so pooled sources share its lifetime.
            var obj = new GameObject("audio") {transform = {parent = this.transform}};
            var source = obj.AddComponent<AudioSource>();
            obj.AddComponent<AudioSourceController>();
            return source;
        }

        AudioClip GetClip(string name)
        {
            if (_audioClipsPool.TryGetValue(name, out var clip))
            {
                return clip;
            }

            clip = Resources.Load<AudioClip>("Sound/" + name);

            _audioClipsPool.Add(name, clip);
            return clip;
        }
    }
}
