// Stand-in for Unity's 2D physics queries (UnityEngine.Physics2D, Collider2D, BoxCollider2D, RaycastHit2D, LayerMask):
// Raycast finds the active, enabled BoxCollider2D whose world box (transform position + offset, size times lossy
// scale) the ray meets first; a ray starting inside a box hits it at distance 0 (nearest to the camera wins).
using System;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        [SerializeField] Vector2 m_Offset;
        public Vector2 offset { get => m_Offset; set => m_Offset = value; }
        /// <summary>
        /// Only BoxCollider2D overrides this, so Raycast never hits any other Collider2D type,
        /// unlike Unity, where every collider shape takes part in raycasts.
        /// </summary>
        internal virtual bool WorldBox(out Vector2 min, out Vector2 max) { min = max = Vector2.zero; return false; }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        [SerializeField] Vector2 m_Size = new Vector2(1f, 1f);
        public Vector2 size { get => m_Size; set => m_Size = value; }
        /// <summary>
        /// The box stays axis-aligned: transform rotation moves only the offset point, not the box
        /// edges, unlike Unity, where a BoxCollider2D turns with its transform.
        /// </summary>
        internal override bool WorldBox(out Vector2 min, out Vector2 max)
        {
            Transform t = transform;
            Vector3 s = t.lossyScale;
            Vector3 c = t.TransformPoint(new Vector3(offset.x, offset.y, 0f));
            float hx = Math.Abs(m_Size.x * s.x) * 0.5f, hy = Math.Abs(m_Size.y * s.y) * 0.5f;
            min = new Vector2(c.x - hx, c.y - hy);
            max = new Vector2(c.x + hx, c.y + hy);
            return true;
        }
    }

    public struct RaycastHit2D
    {
        internal Collider2D m_Collider;
        public Transform transform => Object.IsNull(m_Collider) ? null : m_Collider.transform;
    }

    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => Raycast(origin, direction, float.PositiveInfinity, DefaultRaycastLayers);
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            RaycastHit2D best = default(RaycastHit2D);
            float bestT = float.PositiveInfinity, bestZ = float.PositiveInfinity;
            Vector2 dir = direction.normalized;
            foreach (GameObject go in Engine.LiveGameObjects())
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.m_Layer)) == 0) continue;
                foreach (Component c in go.m_Components)
                {
                    if (!(c is Collider2D col) || c.m_Destroyed || !col.enabled) continue;
                    if (!col.WorldBox(out Vector2 min, out Vector2 max)) continue;
                    if (!RayBox(origin, dir, min, max, out float t) || t > distance) continue;
                    float z = go.m_Transform.position.z;
                    if (t < bestT || (t == bestT && z < bestZ))
                    {
                        bestT = t; bestZ = z;
                        best = new RaycastHit2D { m_Collider = col };
                    }
                }
            }
            return best;
        }

        static bool RayBox(Vector2 o, Vector2 d, Vector2 min, Vector2 max, out float t)
        {
            t = 0f;
            float tmin = 0f, tmax = float.PositiveInfinity;
            for (int axis = 0; axis < 2; axis++)
            {
                float oo = axis == 0 ? o.x : o.y, dd = axis == 0 ? d.x : d.y;
                float lo = axis == 0 ? min.x : min.y, hi = axis == 0 ? max.x : max.y;
                if (Math.Abs(dd) < 1e-9f)
                {
                    if (oo < lo || oo > hi) return false;
                }
                else
                {
                    float t1 = (lo - oo) / dd, t2 = (hi - oo) / dd;
                    if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
                    tmin = Math.Max(tmin, t1);
                    tmax = Math.Min(tmax, t2);
                    if (tmin > tmax) return false;
                }
            }
            t = tmin;
            return true;
        }
    }

    public struct LayerMask
    {
        static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "Highlight" };
        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < s_Names.Length; i++) if (s_Names[i] != null && s_Names[i] == layerName) return i;
            return -1;
        }
    }
}
