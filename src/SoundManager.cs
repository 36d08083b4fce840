/*
 * Owns the game's sound players, adding them as components to its own GameObject on awake: a
 * fade-in/out BGM player fed arrBGM and an SFX player fed arrSFX. Callers reach them through bgm
 * and sfx.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DorteRia
{
    /// <summary>
    /// 사운드매니저
    /// </summary>
    public sealed class SoundManager : SingletonForGameObject<SoundManager>
    {
        public AudioClip[] arrBGM;
        public AudioClip[] arrSFX;

        public const string BGM_PATH = "Assets/DorteRiaProject/WorkAssets/Resource/Sound/BGM";
        public const string SFX_PATH = "Assets/DorteRiaProject/WorkAssets/Resource/Sound/SFX";

        private SoundPlayerBase _dummy;
        private SFXPlayer _sfx;
        private BGMPlayer _bgm;

        private Dictionary<string, SFXPlayer> _dicSFX;

        /// <summary>
        /// Falls back to a plain SoundPlayerBase whose Play does nothing, so callers need no null
        /// check.
        /// </summary>
        public SoundPlayerBase bgm 
        {
            get
            {
                if (null == _bgm)
                {
                    return _dummy;
                }

                return _bgm;
            }
        }
        /// <summary>
        /// Creates the SFX player on demand if it is missing.
        /// </summary>
        public SFXPlayer sfx
        {
            get
            {
                if (null == _sfx)
                {
                    CreateSFX();
                }

                return _sfx;
            }
        }

        /// <summary>
        /// 초기화
        /// </summary>
        protected override void DorteRiaAwake()
        {
            base.DorteRiaAwake();
            _dummy = gameObject.AddComponent<SoundPlayerBase>();
            _bgm = gameObject.AddComponent<BGMPlayerFadeInOut>();
            _bgm.SetAudioClipList(arrBGM);
            CreateSFX();
        }
        
        private void CreateSFX()
        {
            _sfx = gameObject.AddComponent<SFXPlayer>();
            _sfx.SetAudioClipList(arrSFX);
        }
    }
}
