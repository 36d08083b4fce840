using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DorteRia
{
    /// <summary>
    /// 배경음 페이드인아웃 플레이어.
    /// </summary>
    public class BGMPlayerFadeInOut : BGMPlayer
    {
        bool _bAudioClipFading = false;     // 클립바꾸기 체크
        AudioClip _clipNextBgm = null;      // 다음 클립

        const float _FADE_TICK_TIME = 0.1f; // 페이드 간격

        /// <summary>
        /// 사운드 생성,
        /// 같은것을 재생할때는 무시한다,
        /// 다른 클립을 재생할때는 페이드 아웃을 시킨다,
        /// 이전에 등록된 다른 클립 재생 요청이 있으면 덮어 쓴다.
        /// </summary>
        protected override void PlaySound(AudioClip audioClip_)
        {
            // While muted, nothing plays; the clip is kept so unmuting plays it.
            if (audioSource.mute)
            {
                _nowAudioClip = audioClip_;
                return;
            }

            // A later request cancels any fade in progress. The volume stays wherever it was, and
            // the next fade continues from that level.
            if (_bAudioClipFading)
            {
                StopAllCoroutines();
            }

            _nowAudioClip = audioClip_;

            // With nothing playing, the clip can start right away. Otherwise the current clip
            // fades out first, and the new one is held in _clipNextBgm.
            if (false == audioSource.isPlaying)
            {
                _clipNextBgm = null;
                audioSource.clip = audioClip_;
                StartCoroutine(PlaySoundFadeIn());
            }
            else
            {
                _clipNextBgm = audioClip_;
                StartCoroutine(PlaySoundFadeOut());
            }
        }
        /// <summary>
        /// 음악을 끈다.
        /// </summary>
        public override void Stop()
        {      
            _nowAudioClip = null;
            _clipNextBgm = null;
            StopAllCoroutines();
            StartCoroutine(PlaySoundFadeOut());
        }
        /// <summary>
        /// 페이드 아웃 처리
        /// </summary>
        IEnumerator PlaySoundFadeOut()
        {

            // Marks a fade as running, so PlaySound knows to stop this coroutine before it starts
            // another.
            _bAudioClipFading = true;

            // The volume drops 0.1 every 0.1 s, so a full fade from 1 to 0 takes about ten ticks,
            // roughly one second.
            while (0 < audioSource.volume)
            {
                audioSource.volume -= _FADE_TICK_TIME;

                yield return YieldInstructionCache.WaitForSeconds(_FADE_TICK_TIME);
            }

            audioSource.volume = 0f;
            audioSource.Stop();
            _bAudioClipFading = false;

            // A clip queued by PlaySound takes over only after the old one has fully stopped. Stop
            // clears the queue, so after Stop this branch does nothing.
            if (null != _clipNextBgm)
            {
                audioSource.clip = _clipNextBgm;
                _clipNextBgm = null;
                StartCoroutine(PlaySoundFadeIn());
            }
        }

        /// <summary>
        /// 페이드 인 처리
        /// </summary>
        IEnumerator PlaySoundFadeIn()
        {
            _bAudioClipFading = true;

            audioSource.volume = 0f;
            audioSource.Play();

            // This mirrors the fade-out: ten steps of 0.1, then the volume is clamped to exactly
            // 1.
            while (audioSource.volume < 1f)
            {
                audioSource.volume += _FADE_TICK_TIME;

                yield return YieldInstructionCache.WaitForSeconds(_FADE_TICK_TIME);
            }

            audioSource.volume = 1f;
            _bAudioClipFading = false;
        }
    }
}
