/*
 * Checks the sound players through the output lines that start with [sound]: the lobby-to-level
 * music switch in a full game, then BGM fades, one effect per key per frame, loops and mute on a
 * SoundManager built alone. Time moves only through EngineHost, so each fade length is checked by
 * stepping seconds of game time.
 */
using DorteRia;
using UnityEngine;

namespace DorteRiaTests
{
    public class SoundTests : EngineTest
    {
        /// <summary>The SoundManager as the Container holds it: its clips set before Awake, in the players' key order.</summary>
        internal static SoundManager Sound()
        {
            Prefabs.Build();
            var go = new GameObject("SoundManager");
            // An inactive GameObject does not run Awake on AddComponent; activating it at the end
            // runs Awake with both arrays in place.
            go.SetActive(false);
            SoundManager sm = go.AddComponent<SoundManager>();
            sm.arrBGM = Prefabs.bgm;
            sm.arrSFX = Prefabs.sfx;
            go.SetActive(true);
            return sm;
        }

        List<string> Heard() => output.Where(l => l.StartsWith("[sound]")).ToList();

        [Fact]
        public void TheLobbyAndALevelPlayTheirSoundsFromTheStart()
        {
            EnterLobby();
            Assert.Equal("[sound] play pt_bgm_lobby_normal", Heard().Last(l => l.Contains("bgm")));
            PressPlay();
            Assert.True(World.WaitUntil(() => IngameManager.Instance.isRunning, 15));
            List<string> heard = Heard();
            Assert.Equal(new[] { "[sound] stop pt_bgm_lobby_normal", "[sound] play pt_bgm_ingame_normal" }, heard.Where(l => l.Contains("bgm")).TakeLast(2));
            Assert.Contains("[sound] one-shot pt_sfx_ingame_level_start", heard);
        }

        [Fact]
        public void BgmFadesInANewOneWaitsForTheOldToFadeOutAndStopFadesOut()
        {
            SoundManager sm = Sound();
            AudioSource bgm = sm.GetComponent<AudioSource>();
            sm.bgm.Play("pt_bgm_lobby_normal");
            // A new BGM starts quiet, below 0.2 at once, and reaches full volume 1 after 1.2 s.
            Assert.True(bgm.volume < 0.2f);
            EngineHost.Run(1.2f);
            Assert.Equal(1f, bgm.volume);

            // The second Play waits while the lobby track fades out, so 0.5 s later the lobby
            // track is still the only one started.
            sm.bgm.Play("pt_bgm_ingame_normal");
            EngineHost.Run(0.5f);
            Assert.Equal(new[] { "[sound] play pt_bgm_lobby_normal" }, Heard());
            EngineHost.Run(1.8f);
            // Stop fades the ingame track out, and its stop line is written once the fade ends.
            sm.bgm.Stop();
            EngineHost.Run(1.2f);
            Assert.Equal(new[] { "[sound] play pt_bgm_lobby_normal", "[sound] stop pt_bgm_lobby_normal",
                "[sound] play pt_bgm_ingame_normal", "[sound] stop pt_bgm_ingame_normal" }, Heard());
        }

        [Fact]
        public void AnEffectPlaysOnceAFrameAndALoopRepeatsUntilStopped()
        {
            SoundManager sm = Sound();
            // Two plays of one key in one frame make one sound; after a Step the third is heard
            // again, giving 2.
            sm.sfx.Play("button");
            sm.sfx.Play("button");
            EngineHost.Step(0.02f);
            sm.sfx.Play("button");
            Assert.Equal(2, Heard().Count);

            output.Clear();
            // Asking twice for the same loop must not start two of them; across the loop, its
            // repeats and StopLoop, exactly three sound lines are heard.
            sm.sfx.PlayLoop("pt_sfx_ingame_block_2x2_loop");
            sm.sfx.PlayLoop("pt_sfx_ingame_block_2x2_loop");
            EngineHost.Run(2.5f);
            sm.sfx.StopLoop("pt_sfx_ingame_block_2x2_loop");
            EngineHost.Run(2f);
            Assert.Equal(3, Heard().Count);
        }

        [Fact]
        public void MuteSilencesAndUnmuteBringsBackTheBgmLastAskedFor()
        {
            SoundManager sm = Sound();
            sm.bgm.Play("pt_bgm_lobby_normal");
            EngineHost.Run(1.2f);
            // While muted, effects are dropped and the BGM stops, but the ingame key is
            // remembered, so unmuting plays it rather than the lobby track.
            sm.bgm.mute = sm.sfx.mute = true;
            sm.sfx.Play("button");
            sm.bgm.Play("pt_bgm_ingame_normal");
            List<string> muted = Heard();
            sm.bgm.mute = sm.sfx.mute = false;
            Assert.Equal(new[] { "[sound] play pt_bgm_lobby_normal", "[sound] stop pt_bgm_lobby_normal" }, muted);
            Assert.Equal("[sound] play pt_bgm_ingame_normal", Heard().Last());

            // the base player, without fades: the same key does not restart, unmuting plays it again
            BGMPlayer basic = new GameObject("BGM").AddComponent<BGMPlayer>();
            basic.SetAudioClipList(Prefabs.bgm);
            output.Clear();
            basic.Play("pt_bgm_lobby_normal");
            basic.Play("pt_bgm_lobby_normal");
            basic.mute = true;
            basic.mute = false;
            Assert.Equal(new[] { "[sound] play pt_bgm_lobby_normal", "[sound] stop pt_bgm_lobby_normal", "[sound] play pt_bgm_lobby_normal" }, Heard());
        }
    }
}
