/*
 * Plays short sound effects by key from the clip array handed over with SetAudioClipList, all
 * through one non-looping AudioSource created on awake. A key becomes an array index through the
 * table registered in SetResourceList, so each index must match its clip's position in that array.
 * Play uses PlayOneShot so effects overlap, and drops a repeat of the same clip within one frame;
 * PlayLoop repeats a clip by coroutine until StopLoop. Muting is kept in a static flag shared by
 * every SFXPlayer instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DorteRia
{
    /// <summary>
    /// 효과음 플레이어
    /// </summary>
    public class SFXPlayer : SoundPlayerBase
    {
        /// <summary>
        /// Static, so a mute set through one instance makes Play return early on all of them, while
        /// only that instance's AudioSource is muted as well.
        /// </summary>
        private static bool _sfxMute = false;
        /// <summary>
        /// Running loop coroutine per key; a key has one entry at most, so it loops at most once at
        /// a time.
        /// </summary>
        private Dictionary<string, Coroutine> _dicLoop;

        public override bool mute
        {
            get
            {
                return _sfxMute;
            }

            set
            {
                base.mute = value;
                _sfxMute = value;
            }
        }

        /// <summary>
        /// 초기화
        /// </summary>
        protected override void DalteBexAwake()
        {
            // This awake hook runs while SoundManager adds the component, before the clip array is
            // handed over; Get reads that array only when a sound is played.
            SetAudioSource(false, 1f);

            _strSoundPath = SoundManager.SFX_PATH;
            _dicLoop = new Dictionary<string, Coroutine>();

            SetResourceList();
        }

        /// <summary>
        /// 사운드 재생.
        /// </summary>
        public override void Play(string strKey_)
        {
            if (_sfxMute)
            {
                return;
            }

            AudioClip clip = Get(strKey_);

            if (null == clip)
            {
                return;
            }

            // _nowAudioClip stays set only until PlaySoundCoroutine clears it on the next frame,
            // so Play called twice for one key in the same frame plays it once, while different
            // clips in that frame all play.
            if (_nowAudioClip == clip)
            {
                return;
            }

            _nowAudioClip = clip;

            StartCoroutine(PlaySoundCoroutine());

            // PlayOneShot lets this sound overlap effects already playing on the same source.
            audioSource.PlayOneShot(clip);
        }

        /// <summary>
        /// 사운드 소리를 Loop로 재생.
        /// </summary>
        public void PlayLoop(string strKey_)
        {
            AudioClip clip = Get(strKey_);

            if (null == clip)
            {                
                return;
            }

            // A second PlayLoop for a key already looping is ignored, so one StopLoop ends it.
            if (!_dicLoop.ContainsKey(strKey_))
            {
                _dicLoop.Add(strKey_, StartCoroutine(PlayLoopCoroutine(clip)));
            }
        }

        /// <summary>
        /// Ends the repetition only; the pass of the clip already started plays to its end. Unknown
        /// keys are ignored.
        /// </summary>
        public void StopLoop(string strKey_)
        {

            if (_dicLoop.ContainsKey(strKey_))
            {
                StopCoroutine(_dicLoop[strKey_]);
                _dicLoop.Remove(strKey_);
            }
        }

        IEnumerator PlayLoopCoroutine(AudioClip clip)
        {
            // The wait equals the clip length, so each one-shot starts as the previous one ends.
            float nSeconds = clip.length;

            while (true)
            {
                audioSource.PlayOneShot(clip);
                yield return YieldInstructionCache.WaitForSeconds(nSeconds);
            }
        }

        IEnumerator PlaySoundCoroutine()
        {
            yield return null;

            _nowAudioClip = null;
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so every key here must be distinct; the number
        /// is the index into the clip array.
        /// </summary>
        private void SetResourceList()
        {
            _dicResource.Add("button", 0);
            _dicResource.Add("ppr_sfx_common_purchase_popup", 1);
            _dicResource.Add("ppr_sfx_ingame_star_appear", 2);
            _dicResource.Add("pt_sfx_common_button", 3);
            _dicResource.Add("pt_sfx_common_popup", 4);
            _dicResource.Add("pt_sfx_episode_insert_furni_success", 5);
            _dicResource.Add("pt_sfx_ingame_block_2x2_appear", 6);
            _dicResource.Add("pt_sfx_ingame_block_2x2_end", 7);
            _dicResource.Add("pt_sfx_ingame_block_2x2_loop", 8);
            _dicResource.Add("pt_sfx_ingame_block_2x2_start", 9);
            _dicResource.Add("pt_sfx_ingame_block_3x3_use 1", 10);
            _dicResource.Add("pt_sfx_ingame_block_3x3_use", 11);
            _dicResource.Add("pt_sfx_ingame_block_4x1_or_3x3_appear", 12);
            _dicResource.Add("pt_sfx_ingame_block_4x1_use", 13);
            _dicResource.Add("pt_sfx_ingame_block_5x1_appear", 14);
            _dicResource.Add("pt_sfx_ingame_block_5x1_use", 15);
            _dicResource.Add("pt_sfx_ingame_block_break", 16);
            _dicResource.Add("pt_sfx_ingame_block_break_1", 17);
            _dicResource.Add("pt_sfx_ingame_block_break_10", 18);
            _dicResource.Add("pt_sfx_ingame_block_break_11", 19);
            _dicResource.Add("pt_sfx_ingame_block_break_12", 20);
            _dicResource.Add("pt_sfx_ingame_block_break_13", 21);
            _dicResource.Add("pt_sfx_ingame_block_break_14", 22);
            _dicResource.Add("pt_sfx_ingame_block_break_15", 23);
            _dicResource.Add("pt_sfx_ingame_block_break_16", 24);
            _dicResource.Add("pt_sfx_ingame_block_break_2", 25);
            _dicResource.Add("pt_sfx_ingame_block_break_3", 26);
            _dicResource.Add("pt_sfx_ingame_block_break_4", 27);
            _dicResource.Add("pt_sfx_ingame_block_break_5", 28);
            _dicResource.Add("pt_sfx_ingame_block_break_6", 29);
            _dicResource.Add("pt_sfx_ingame_block_break_7", 30);
            _dicResource.Add("pt_sfx_ingame_block_break_8", 31);
            _dicResource.Add("pt_sfx_ingame_block_break_9", 32);
            _dicResource.Add("pt_sfx_ingame_block_drop", 33);
            _dicResource.Add("pt_sfx_ingame_block_miss", 34);
            _dicResource.Add("pt_sfx_ingame_block_move", 35);
            _dicResource.Add("pt_sfx_ingame_block_shuffle", 36);
            _dicResource.Add("pt_sfx_ingame_get_clear_obj", 37);
            _dicResource.Add("pt_sfx_ingame_level_clear", 38);
            _dicResource.Add("pt_sfx_ingame_level_cleared", 39);
            _dicResource.Add("pt_sfx_ingame_level_fail", 40);
            _dicResource.Add("pt_sfx_ingame_level_start", 41);
            _dicResource.Add("pt_sfx_ingame_obj_box_1", 42);
            _dicResource.Add("pt_sfx_ingame_obj_box_2", 43);
            _dicResource.Add("pt_sfx_ingame_obj_box_3", 44);
            _dicResource.Add("pt_sfx_ingame_obj_box_4", 45);
            _dicResource.Add("pt_sfx_ingame_obj_box_5", 46);
            _dicResource.Add("pt_sfx_ingame_obj_box_6", 47);
            _dicResource.Add("pt_sfx_ingame_obj_diamond_down", 48);
            _dicResource.Add("pt_sfx_ingame_obj_fence_1", 49);
            _dicResource.Add("pt_sfx_ingame_obj_fence_2", 50);
            _dicResource.Add("pt_sfx_ingame_obj_fence_3", 51);
            _dicResource.Add("pt_sfx_ingame_obj_fence_4", 52);
            _dicResource.Add("pt_sfx_ingame_obj_leaf", 53);
            _dicResource.Add("pt_sfx_lobby_build_complete", 54);
            _dicResource.Add("pt_sfx_lobby_town_complete_fireworks", 55);
            _dicResource.Add("pt_sfx_script_button_click", 56);
            _dicResource.Add("st_lobby_add_funiture", 57);
            _dicResource.Add("st_lobby_common_button", 58);
            _dicResource.Add("st_lobby_sfx_coin_add", 59);
        }
    }
}
