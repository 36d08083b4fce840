/*
 * Plays one background clip at a time through the inherited audio source and keeps it in
 * _nowAudioClip, so repeated Play calls for the same clip are ignored and unmuting can start it
 * again.
 */
using UnityEngine;

namespace DorteRia
{
    public class BGMPlayer : SoundPlayerBase
    {
        public override bool mute
        {
            get
            {
                return audioSource.mute;
            }
            // Unmuting replays _nowAudioClip from the start through PlaySound; after Stop it is
            // null and nothing plays.
            set
            {
                audioSource.mute = value;

                if (value == false)
                {
                    PlaySound(_nowAudioClip);
                }
                else
                {
                    audioSource.Stop();
                }
            }
        }

        protected override void DalteBexAwake()
        {
            SetAudioSource(true, 1.0f);

            _strSoundPath = SoundManager.BGM_PATH;

            SetResourceList();
        }

        public override void Play(string strKey_)
        {
            if (string.IsNullOrEmpty(strKey_) == true)
            {
                Debug.LogError("strKey_가 '" + strKey_ + "'입니다.");
                return;
            }

            AudioClip audioClip = Get(strKey_);

            // Requesting the clip that is already current does nothing, so the music does not
            // restart. PlaySound sets _nowAudioClip.
            if (_nowAudioClip == audioClip)
            {
                return;
            }

            PlaySound(audioClip);
        }

        public override void Stop()
        {
            // Clearing the current clip lets a later Play of the same key start again and keeps
            // unmuting silent.
            _nowAudioClip = null;

            audioSource.Stop();
        }

        protected virtual void PlaySound(AudioClip audioClip_)
        {
            if (audioClip_ == null)
            {
                return;
            }

            // The clip is recorded even while muted, so the mute setter can start it later.
            _nowAudioClip = audioClip_;
            audioSource.Stop();
            audioSource.clip = audioClip_;

            if (audioSource.mute == true)
                return;

            audioSource.Play();
        }

        void SetResourceList()
        {
            _dicResource.Add("pt_bgm_ingame_normal", 0);
            _dicResource.Add("pt_bgm_lobby_normal", 1);
        }
    }
}
