/*
 * Drives lobby pieces and engine helpers one at a time without a scene. Each test builds the
 * needed GameObjects through Kit and sets the public fields a scene would have wired. It then
 * calls StartScene or the part's own entry point and advances the EngineHost clock, using Step for
 * one frame or Run for a span of seconds. Finally it asserts on transforms, active flags, alpha or
 * the captured output lines. Tests that expect a sound line build a SoundManager first through
 * SoundTests.Sound.
 */
using System.Collections;
using System.Text;
using DorteRia;
using UnityEngine;
using UnityEngine.UI;

namespace DorteRiaTests
{
    // The parts no scene holds, each called as its owner would call it.
    public class LoosePartsTests : EngineTest
    {
        /// <summary>
        /// Forwards to Kit.Go with the parent's transform, or null for a root object; the listed
        /// types are added as components, which is how RectTransform and CanvasGroup appear below.
        /// </summary>
        static GameObject Go(string name, GameObject parent = null, params System.Type[] parts) => Kit.Go(name, parent?.transform, parts);
        /// <summary>
        /// Reads activeSelf, so a hidden parent does not count; a missing child throws rather than
        /// returning false.
        /// </summary>
        static bool On(GameObject go, string child) => go.transform.Find(child).gameObject.activeSelf;

        [Fact]
        public void TheCarListSwapsInTheCarAndShowsItsSteps()
        {
            // The car template holds a step object with children 01 to 03, and the list holds the
            // template twice.
            GameObject car = Kit.Asset(() =>
            {
                GameObject c = Go("car"), steps = Go("step", c);
                foreach (string n in new[] { "01", "02", "03" }) Go(n, steps);
                return c;
            });
            var bg = new LobbyBg { cars = new LobbyCarList { container = Go("cars"), list = new List<GameObject> { car, car } } };
            // The container already has a child named 000; after Change and one frame exactly one
            // child is left, so the old car has been replaced rather than added to.
            Go("000", bg.cars.container);
            bg.StartScene();
            // With step 3, children 01 and 02 are shown and 03 stays hidden until NextStep(3)
            // turns it on.
            bg.cars.Change(2, 3);
            EngineHost.Step(0.02f);
            GameObject now = bg.cars.container.transform.GetChild(0).Find("step").gameObject;
            Assert.Equal(1, bg.cars.container.transform.childCount);
            Assert.True(On(now, "01") && On(now, "02") && !On(now, "03"));
            bg.cars.NextStep(3);
            Assert.True(On(now, "03"));
        }

        [Fact]
        public void TheGirlListSwapsTheGirlSlidesHerBackAndShowsLoveForASecond()
        {
            GameObject girl = Kit.Asset(() => { GameObject g = Go("girl"); Go("char", g); Go("charLove", g); return g; });
            var girls = new LobbyGirlList { container = Go("girls"), list = new List<GameObject> { girl } };
            girls.StartScene();
            girls.Change(1);
            GameObject now = girls.container.transform.GetChild(0).gameObject;
            // Fun swaps char for charLove and Slide("lr") moves the girl to x = 20; after 1.1 s
            // both are undone, with char back on and x back to 0 within three decimals.
            girls.Fun();
            girls.Slide("lr");
            Assert.True(On(now, "charLove") && !On(now, "char"));
            Assert.Equal(20f, now.transform.localPosition.x);
            EngineHost.Run(1.1f);
            Assert.True(On(now, "char") && !On(now, "charLove"));
            Assert.Equal(0f, now.transform.localPosition.x, 3);
        }

        [Fact]
        public void CoinsFlyToTheirTargetWithOneSoundAndParticlesShowWhereAsked()
        {
            SoundTests.Sound();
            RectTransform Rect(string n) => (RectTransform)Go(n, null, typeof(RectTransform)).transform;
            var fx = new LobbyEffect
            {
                coin = new CollectEffect { container = Go("coins"), item = Kit.Asset(() => Go("coin")), startTarget = Rect("bar"), endTarget = Rect("icon") },
                create = new ParticleEffect { particle = Kit.Add<ParticleSystem>("create", null) },
                createParticle = new ParticleEffect { particle = Kit.Add<ParticleSystem>("sparks", null) },
            };
            // The icon is placed at x = 100 so that the last coin's end position can be checked
            // after one second of flight.
            fx.coin.endTarget.position = new Vector3(100f, 50f, 0f);
            fx.StartScene();
            // Collect(2) makes two coins, children 0 and 1, that share one coin sound; after 1 s
            // the second coin sits at x = 100 and is hidden.
            fx.coin.Collect(2);
            fx.create.Show(new Vector3(1f, 2f, 0f));
            Assert.Single(output, "[sound] one-shot st_lobby_sfx_coin_add");
            // Only the particle that Show was called on plays; the other one's GameObject stays
            // inactive.
            Assert.True(fx.create.particle.isPlaying && !fx.createParticle.particle.gameObject.activeSelf);
            EngineHost.Run(1f);
            Transform last = fx.coin.container.transform.GetChild(1);
            Assert.Equal(100f, last.position.x, 2);
            Assert.False(last.gameObject.activeSelf);
            // EndScene removes the coins and stops and deactivates the particle; the child count
            // reaches zero only after a frame has run.
            fx.EndScene();
            EngineHost.Step(0.02f);
            Assert.Equal(0, fx.coin.container.transform.childCount);
            Assert.False(fx.create.particle.isPlaying || fx.create.particle.gameObject.activeSelf);
        }

        [Fact]
        public void TheTooltipFadesInWithItsTextAndHidesItself()
        {
            GameObject box = Go("tooltip", null, typeof(CanvasGroup));
            // With autoHide the box fades in to alpha 1 within 0.3 s and is inactive again 1.5 s
            // later.
            var tip = new LobbyTooltip { container = box, txt1 = Kit.Text("1", box.transform), txt2 = Kit.Text("2", box.transform), txt3 = Kit.Text("3", box.transform), autoHide = true };
            tip.StartScene();
            // The middle line is null and is left out of the check; only txt1 and txt3 are
            // compared.
            tip.SetScript("Tap a piece", null, "to buy it");
            tip.Show(true);
            EngineHost.Run(0.3f);
            Assert.True(box.activeSelf);
            Assert.Equal(1f, box.GetComponent<CanvasGroup>().alpha);
            Assert.Equal("Tap a piece|to buy it", tip.txt1.text + "|" + tip.txt3.text);
            EngineHost.Run(1.5f);
            Assert.False(box.activeSelf);

            tip.Show(true);                 // shown again while its fade-out runs: it stays
            EngineHost.Run(0.3f);
            tip.Show(false);
            EngineHost.Run(0.1f);
            // This Show(true) comes 0.1 s into the fade-out and must cancel it, so after another
            // 0.3 s the box is active at alpha 1.
            tip.Show(true);
            EngineHost.Run(0.3f);
            Assert.True(box.activeSelf);
            Assert.Equal(1f, box.GetComponent<CanvasGroup>().alpha);
        }

        [Fact]
        public void TheValueButtonCountsUpAndClicksWithASound()
        {
            SoundTests.Sound();
            // The first click counts and plays the button sound; after EndScene a second Invoke
            // neither counts nor sounds, so both stay at one.
            var vb = new LobbyValueBtn { btn = Kit.Button("coins", null), txt = Kit.Text("n", null) };
            vb.StartScene();
            int clicks = 0;
            vb.AddClickListener(() => clicks++);
            vb.btn.onClick.Invoke();
            // SetValue counts the text up toward 90, and it reads exactly 90 after 1.1 s.
            vb.SetValue(90);
            EngineHost.Run(1.1f);
            vb.EndScene();
            vb.btn.onClick.Invoke();
            Assert.Equal("90", vb.txt.text);
            Assert.Equal(1, clicks);
            Assert.Single(output, "[sound] one-shot st_lobby_common_button");
        }

        [Fact]
        public void TheLoadingCanvasFadesInAndOut()
        {
            CanvasGroup canvas = Go("loading", null, typeof(CanvasGroup)).GetComponent<CanvasGroup>();
            LobbyLoading loading = Kit.Add<LobbyLoading>("LobbyLoading", null);
            loading.canvasLoading = canvas;
            // Each fade finishes within 0.6 s; hiding ends at alpha 0 and also deactivates the
            // canvas object.
            loading.ShowLoading();
            EngineHost.Run(0.6f);
            Assert.Equal(1f, canvas.alpha);
            loading.HideLoading();
            EngineHost.Run(0.6f);
            Assert.Equal(0f, canvas.alpha);
            Assert.False(canvas.gameObject.activeSelf);
        }

        [Fact]
        public void DialogsAnswerThroughThePlatformDialog()
        {
            PlatformDialog.HostReset();
            bool? yes = null;
            bool done = false;
            // The labels go left then right, so pressing the right button answers true;
            // ShowOneButton's callback runs from the left button.
            Singleton<DialogManager>.Instance.ShowTwoButton("Quit?", a => yes = a, "No", "Yes");
            Assert.Equal("No|Yes", PlatformDialog.openLeftLabel + "|" + PlatformDialog.openRightLabel);
            PlatformDialog.PressRight();
            Singleton<DialogManager>.Instance.ShowOneButton("Saved", "Your room is saved", () => done = true);
            PlatformDialog.PressLeft();
            Assert.True(yes == true && done);
        }

        [Fact]
        public void AHighlightLiftsAnObjectOutAndPutsItBack()
        {
            HighlightManager hm = Kit.Add<HighlightManager>("HighlightManager", null);
            hm.transWorld = Go("world").transform;
            hm.transCanvas = Go("canvas").transform;
            GameObject board = Go("board"), cell = Go("cell", board), dot = Go("dot", cell);
            // A second child makes the sibling check meaningful: the cell must return at index 0,
            // ahead of next.
            Go("next", board);
            cell.transform.localPosition = new Vector3(3f, 4f, 0f);
            // Regist moves the cell under transWorld at z = -10 and puts it and its children on
            // the Highlight layer; Unregist restores the parent, sibling index, position (3, 4, 0)
            // and layer 0.
            hm.Regist(cell);
            Assert.Same(hm.transWorld, cell.transform.parent);
            Assert.Equal(-10f, cell.transform.localPosition.z);
            Assert.Equal(LayerMask.NameToLayer("Highlight"), dot.layer);
            hm.Unregist(cell);
            Assert.Same(board.transform, cell.transform.parent);
            Assert.Equal(0, cell.transform.GetSiblingIndex());
            Assert.Equal(new Vector3(3f, 4f, 0f), cell.transform.localPosition);
            Assert.Equal(0, dot.layer);
        }

        [Fact]
        public void UnityThreadRunsOneQueuedCallOfEachKindAFrame()
        {
            var calls = new List<string>();
            // Plain calls and Hashtable calls queue separately, and each Step runs the front of
            // each queue, so a and p1 run in the first frame and b waits for the second.
            UnityThread.Instance.AddThread(() => calls.Add("a"));
            UnityThread.Instance.AddThread(() => calls.Add("b"));
            UnityThread.Instance.AddThread(new Hashtable { ["n"] = 1 }, h => calls.Add("p" + h["n"]));
            EngineHost.Step(0.02f);
            Assert.Equal(new[] { "a", "p1" }, calls);
            EngineHost.Step(0.02f);
            Assert.Equal(new[] { "a", "p1", "b" }, calls);
        }

        [Fact]
        public void GradientColoursTheTopAndBottomOfEachQuad()
        {
            global::Gradient g = Kit.Add<global::Gradient>("title", null);
            g.ChangeColor(Color.red, Color.blue);
            // Six vertices make the two triangles of one quad; the top colour lands on vertices 0,
            // 1 and 5 and the bottom colour on 2, 3 and 4.
            List<UIVertex> quad = Enumerable.Repeat(UIVertex.simpleVert, 6).ToList();
            g.ModifyVertices(quad);
            Assert.Equal(new[] { Color.red, Color.red, Color.blue, Color.blue, Color.blue, Color.red },
                quad.Select(v => (Color)v.color));
        }

        [Fact]
        public void PoolsHandBackReleasedItemsAndCloneAgainForADestroyedOne()
        {
            ObjectPool<StringBuilder> pool = ObjectPool<StringBuilder>.Instance;
            // The pool is a shared singleton, so it is emptied before the counts are checked.
            pool.Clear();
            StringBuilder sb = pool.Get();
            pool.Release(sb);
            // Releasing the same builder twice keeps one entry, so a single Get empties available.
            pool.Release(sb);
            Assert.Same(sb, pool.Get());
            Assert.Empty(pool.available);

            ObjectPoolGameObject<LoadingHandler> objects = ObjectPoolGameObject<LoadingHandler>.Instance;
            objects.Clear();
            LoadingHandler template = Kit.Asset(() => Kit.Add<LoadingHandler>("Loading", null));
            LoadingHandler one = objects.Get(template);
            objects.Release(one);
            Assert.Same(one, objects.Get(template));
            objects.Release(one);
            // A released object that was destroyed is passed over, so Get clones the template
            // again under Unity's (Clone) name.
            Object.DestroyImmediate(one.gameObject);
            Assert.Equal("Loading(Clone)", objects.Get(template).name);
        }

        [Fact]
        public void DestroyingADuplicateManagerKeepsTheRegisteredOne()
        {
            HighlightManager hm = Kit.Add<HighlightManager>("HighlightManager", null);
            // Destroying a second manager must not clear Instance: after the frame that runs the
            // destroy, the first one is still alive and registered.
            Object.Destroy(Kit.Add<HighlightManager>("HighlightManager", null).gameObject);
            EngineHost.Step(0.02f);
            Assert.True(hm != null);
            Assert.Same(hm, HighlightManager.Instance);
        }

        [Fact]
        public void UtilityArrayListAndTextHelpers()
        {
            int[] arr = { 1, 2, 3, 2 };
            // ArrayRemove drops only the first match, so {1, 2, 3, 2} becomes {1, 3, 2}, and a
            // null element in a string array does not stop the search.
            Utility.ArrayRemove(ref arr, 2);
            string[] names = { "a", null, "b" };
            Utility.ArrayRemove(ref names, "b");
            var list = new List<int> { 1, 2, 2, 3 };
            // ExceptList removes every match, so both 2s leave the list.
            Utility.ExceptList(list, new List<int> { 2 });
            Assert.Equal(new[] { 1, 3, 2 }, arr);
            Assert.Equal(new[] { "a", null }, names);
            Assert.Equal(new[] { 1, 3 }, list);
            Assert.Equal(new[] { 4, 5 }, Utility.FromJson<int>(Utility.ToJson(new[] { 4, 5 })));
            // With a limit of 5, "abcdefgh" keeps its first four letters and gains three dots.
            Assert.Equal("abcd...", Utility.LimitLengthString("abcdefgh", 5));
        }
    }
}
