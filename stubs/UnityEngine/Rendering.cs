// Stand-in for Unity's rendering and effect components (UnityEngine.Renderer, SpriteRenderer, MeshRenderer, Camera,
// Canvas, CanvasGroup, ParticleSystem, Animator, AnimatorStateInfo): they keep their state and draw nothing.
// Camera maps screen points for an orthographic camera; Animator states end after EngineHost.animatorStateSeconds.
using System;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] int m_SortingOrder;
        [SerializeField] string m_SortingLayerName = "Default";
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
        public string sortingLayerName { get => m_SortingLayerName; set => m_SortingLayerName = value; }
    }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Color color { get => m_Color; set => m_Color = value; }
    }

    public sealed class MeshRenderer : Renderer { }

    public sealed class Camera : Behaviour
    {
        [SerializeField] float m_OrthographicSize = 360f;
        [SerializeField] bool m_Orthographic = true;
        public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }
        public bool orthographic { get => m_Orthographic; set => m_Orthographic = value; }

        // world units per screen pixel: one orthographicSize per half screen height
        float UnitsPerPixel => EngineHost.screenHeight == 0 ? 1f : m_OrthographicSize / (EngineHost.screenHeight * 0.5f);

        /// <summary>
        /// Always maps as an orthographic camera facing +z: the orthographic flag and the camera
        /// rotation are ignored, and position.z is added to the camera's z, unlike Unity, which
        /// projects through the perspective frustum when orthographic is false.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            float k = UnitsPerPixel;
            return new Vector3(c.x + (position.x - EngineHost.screenWidth * 0.5f) * k,
                               c.y + (position.y - EngineHost.screenHeight * 0.5f) * k, c.z + position.z);
        }
        public Ray ScreenPointToRay(Vector3 pos)
        {
            Vector3 p = ScreenToWorldPoint(new Vector3(pos.x, pos.y, 0f));
            return new Ray(p, transform.rotation * Vector3.forward);
        }
    }

    public sealed class Canvas : Behaviour
    {
        [SerializeField] Camera m_Camera;
        public Camera worldCamera { get => m_Camera; set => m_Camera = value; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] float m_Alpha = 1f;
        [SerializeField] bool m_Interactable = true;
        public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
    }

    public sealed class ParticleSystem : Component
    {
        [SerializeField] bool m_PlayOnAwake = true;
        [SerializeField] bool m_EnableEmission = true;
        bool m_Playing;
        float m_Time;

        public bool enableEmission { get => m_EnableEmission; set => m_EnableEmission = value; }
        public bool isPlaying => m_Playing;

        ParticleSystem[] Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

        public void Play() => Play(true);
        public void Play(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) p.m_Playing = true; }
        public void Stop() => Stop(true);
        public void Stop(bool withChildren) { foreach (ParticleSystem p in Systems(withChildren)) p.m_Playing = false; }
        public void Simulate(float t, bool withChildren, bool restart)
        {
            foreach (ParticleSystem p in Systems(withChildren))
            {
                p.m_Time = restart ? t : p.m_Time + t;
                p.m_Playing = false;   // Simulate leaves the system paused, as in Unity
            }
        }

        internal override void EngineOnEnable() { if (m_PlayOnAwake) { m_Playing = true; m_Time = 0f; } }
        internal override void EngineOnDisable() { m_Playing = false; }
    }

    public struct AnimatorStateInfo
    {
        internal string m_Name;
        internal float m_NormalizedTime;
        public bool IsName(string name) => m_Name != null && (m_Name == name || m_Name.EndsWith("." + name) || name.EndsWith("." + m_Name));
        public float normalizedTime => m_NormalizedTime;
    }

    // Plays nothing: a state started by Play reaches normalizedTime 1 after EngineHost.animatorStateSeconds of scaled
    // time while the animator is active and enabled (advanced each frame after coroutines, before onFrame).
    public sealed class Animator : Behaviour
    {
        string m_State;
        float m_NormalizedTime;
        float m_Length;

        internal static void ResetState() => s_All.Clear();

        public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);
        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (float.IsNegativeInfinity(normalizedTime))
            {
                if (m_State == stateName) return;   // already in that state: it carries on
                normalizedTime = 0f;
            }
            m_State = stateName;
            m_NormalizedTime = normalizedTime;
            m_Length = Math.Max(1e-4f, EngineHost.animatorStateSeconds);
        }
        /// <summary>
        /// layerIndex is ignored, so every layer reports the same state, and before any Play the
        /// state has no name, so IsName is false for every name, while Unity reports the
        /// controller's default state.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
            => new AnimatorStateInfo { m_Name = m_State, m_NormalizedTime = m_NormalizedTime };

        internal void Advance(float dt)
        {
            if (m_State == null || !isActiveAndEnabled) return;
            m_NormalizedTime += dt / m_Length;
        }
        static readonly System.Collections.Generic.List<Animator> s_All = new System.Collections.Generic.List<Animator>();
        internal override void EngineAwake() { s_All.Add(this); }
        internal static void AdvanceAll(float dt)
        {
            s_All.RemoveAll(a => a.m_Destroyed);
            foreach (Animator a in s_All.ToArray()) a.Advance(dt);
        }
    }
}
