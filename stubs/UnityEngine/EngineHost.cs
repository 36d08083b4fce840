// Stand-in for the Unity player itself (not a Unity API): the host side of the engine, used by start/ and tests/.
// It holds the device settings, runs frames (Step/Run) and resets the engine between tests.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        // ---- configuration (kept by Reset) ----
        public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "DorteRiaSave");
        public static string resourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static int screenWidth = 1280, screenHeight = 720;
        public static RuntimePlatform platform = RuntimePlatform.WindowsEditor;
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        // builds the named scene's objects (they land in that scene); false for an unknown name
        public static Func<string, bool> sceneBuilder;
        // while true, new GameObjects are assets (prefab templates): in no scene, never updated
        public static bool creatingAssets;
        public static Action<string> output = Console.WriteLine;
        public static int randomSeed = 12345;
        // how long an Animator state plays before its normalizedTime reaches 1 (scaled seconds)
        public static float animatorStateSeconds = 0.5f;

        // ---- device state (cleared by Reset) ----
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static Vector3 mousePosition;
        public static bool mouseButton;
        public static List<Touch> touches = new List<Touch>();
        public static void PressKey(KeyCode key) => Input.PressKey(key);

        // raised once per frame after Update, coroutines and Invoke (tweens, skeletons advance here)
        public static event Action onFrame;

        public static float unscaledDeltaTime => Engine.unscaledDeltaTime;
        public static int frameCount => Engine.frameCount;

        // One frame of dt seconds (unscaled):
        // time -> input edges -> pending scene loads -> Start/Update/LateUpdate -> coroutines, Invoke -> onFrame -> Destroy.
        public static void Step(float dt)
        {
            Engine.frameCount++;
            Engine.unscaledDeltaTime = dt;
            Engine.deltaTime = dt * Engine.timeScale;
            Engine.time += Engine.deltaTime;
            Engine.unscaledTime += dt;
            Engine.realtime += dt;
            Input.BeginFrame();
            SceneManager.ProcessPending();
            AssetBundle.CompletePending();
            Engine.RunScripts();
            Engine.RunCoroutines();
            Animator.AdvanceAll(Engine.deltaTime);
            Action h = onFrame;
            if (h != null)
            {
                foreach (Action a in h.GetInvocationList())
                {
                    try { a(); } catch (Exception e) { Debug.LogException(e); }
                }
            }
            Engine.EndOfFrame();
        }

        public static void Run(float seconds, int fps = 60)
        {
            float dt = 1f / fps;
            int frames = Math.Max(1, (int)Math.Round(seconds * fps));
            for (int i = 0; i < frames; i++) Step(dt);
        }

        // Runs frames until the condition holds (checked after each frame) or maxSeconds pass; true if it held.
        public static bool RunUntil(Func<bool> condition, float maxSeconds, int fps = 60)
        {
            float dt = 1f / fps;
            int frames = Math.Max(1, (int)Math.Round(maxSeconds * fps));
            for (int i = 0; i < frames; i++)
            {
                Step(dt);
                if (condition()) return true;
            }
            return false;
        }

        // The engine as new: every object and scene gone (no OnDisable/OnDestroy calls), clocks at 0, input and
        // subscribers (onFrame, SceneManager events) cleared, Random reseeded,
        // PlayerPrefs reloaded. Configuration fields above are kept.
        public static void Reset()
        {
            Engine.ResetState();
            SceneManager.ResetState();
            creatingAssets = false;
            onFrame = null;
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            mousePosition = Vector3.zero;
            mouseButton = false;
            touches = new List<Touch>();
            Input.ResetState();
            Random.ResetState();
            PlayerPrefs.Reload();
            SystemInfo.ResetState();
            Application.ResetState();
            Animator.ResetState();
            AssetBundle.ResetState();
        }

        // every live object in loaded scenes and DontDestroyOnLoad, in creation order
        public static IEnumerable<GameObject> AllGameObjects() => Engine.LiveGameObjects();

        // OnApplicationFocus(bool) / OnApplicationQuit() on every awake script
        public static void SendApplicationFocus(bool focused) => Engine.Broadcast(l => l.focus, new object[] { focused });
        public static void SendApplicationQuit() => Engine.Broadcast(l => l.quit, null);
    }
}
