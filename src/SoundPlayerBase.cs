/*
 * Shared base for sound players: it holds the AudioSource, the clip array and a key-to-index
 * table, and forwards Unity's Awake to the overridable DalteBexAwake hook. Used on its own, it
 * ignores Play and logs an error on Stop.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DorteRia
{
    /// <summary>
    /// 사운드 플레이어 베이스
    /// </summary>
    public class SoundPlayerBase : MonoBehaviour
    {
        protected AudioSource audioSource;
        protected string strPath;

        protected string _strSoundPath;
        protected AudioClip[] _arrAudioClip;
        protected AudioClip _nowAudioClip;
        protected Dictionary<string, int> _dicResource = new Dictionary<string, int>();

        public virtual bool mute
        {
            get
            {
                return audioSource.mute;
            }
            set
            {
                audioSource.mute = value;
            }
        }

        private void Awake()
        {
            DalteBexAwake();
        }

        protected virtual void DalteBexAwake()
        {

        }

        public void SetAudioClipList(AudioClip[] arrAudioClip_)
        {
            _arrAudioClip = arrAudioClip_;
        }
        /// <summary>
        /// 오디오 소스 생성
        /// </summary>
        public void SetAudioSource(bool bLoop_, float nVol_)
        {
            // audioSource stays null until this is called; SFXPlayer calls it from its awake hook.
            audioSource = gameObject.AddComponent<AudioSource>();
            audioSource.loop = bLoop_;
            audioSource.playOnAwake = false;
            audioSource.volume = nVol_;
        }

        /// <summary>
        /// 사운드 재생.
        /// </summary>
        public virtual void Play(string strKey_)
        {
           
        }

        /// <summary>
        /// 사운드 정지.
        /// </summary>
        public virtual void Stop()
        {
            Debug.LogError("Stop()을 _dummy에서 호출했습니다.");
        }

        /// <summary>
        /// Looks up the index for the key and returns that element of the clip array; an unknown
        /// key logs an error and returns null.
        /// </summary>
        protected AudioClip Get(string strSound_)
        {
            if (false == _dicResource.ContainsKey(strSound_))
            {
                Debug.LogError(Utility.UseStringBuilder("{0}에 해당하는 사운드가 없습니다", strSound_));

                return null;
            }

            return _arrAudioClip[_dicResource[strSound_]];
        }
    }
}
