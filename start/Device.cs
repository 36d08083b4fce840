// The player's device: the finger (taps and drags, on UI buttons or, through Input, on world objects), the
// keyboard, and the display (a text listing of what is shown).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using DorteRia;
using UnityEngine;
using UnityEngine.UI;

namespace DorteRiaStart
{
    public static class Device
    {
        public const float FRAME = 1f / World.FPS;

        // ---------------------------------------------------------------- finding objects

        /// <summary>
        /// Active objects of the loaded scenes (and DontDestroyOnLoad), depth first from each root, scene by
        /// scene, roots in creation order: the order `screen` prints them in.
        /// </summary>
        public static List<GameObject> ActiveObjects()
        {
            var list = new List<GameObject>();
            foreach (GameObject root in Roots())
                if (root.activeSelf) AddActive(root.transform, list);
            return list;
        }

        // root objects, scene by scene (scenes in the order their first object was made), each in creation order
        static List<GameObject> Roots()
        {
            var scenes = new List<string>();
            var byScene = new Dictionary<string, List<GameObject>>();
            foreach (GameObject go in EngineHost.AllGameObjects())
            {
                if (go.transform.parent != null) continue;
                string s = go.scene.name ?? "";
                if (!byScene.TryGetValue(s, out List<GameObject> l)) { byScene[s] = l = new List<GameObject>(); scenes.Add(s); }
                l.Add(go);
            }
            var roots = new List<GameObject>();
            foreach (string s in scenes) roots.AddRange(byScene[s]);
            return roots;
        }

        static void AddActive(Transform t, List<GameObject> list)
        {
            list.Add(t.gameObject);
            for (int i = 0; i < t.childCount; i++)
            {
                Transform c = t.GetChild(i);
                if (c.gameObject.activeSelf) AddActive(c, list);
            }
        }

        /// <summary>
        /// The first active object named so, in `screen` order. "A/B/C" asks for a C that has a B above it, and
        /// an A above that (any number of levels between); a name also finds its prefab's copy "name(Clone)".
        /// </summary>
        public static GameObject Find(string path)
        {
            string[] parts = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0) return null;
            foreach (GameObject go in ActiveObjects())
                if (Named(go.name, parts[parts.Length - 1]) && AncestorsMatch(go.transform.parent, parts, parts.Length - 2))
                    return go;
            return null;
        }

        static bool AncestorsMatch(Transform t, string[] parts, int i)
        {
            for (; i >= 0; i--)
            {
                while (t != null && !Named(t.name, parts[i])) t = t.parent;
                if (t == null) return false;
                t = t.parent;
            }
            return true;
        }

        // "X" also names a copy of the prefab X ("X(Clone)")
        static bool Named(string name, string wanted) => name == wanted || name == wanted + "(Clone)";

        static GameObject Need(string path)
        {
            GameObject go = Find(path);
            if (go == null) throw new InvalidOperationException("no active object named '" + path + "'");
            return go;
        }

        // ---------------------------------------------------------------- the finger

        /// <summary>
        /// A Button on the object (or on a UI object above it, as a tap on a button's label reaches the
        /// button) is clicked, unless it or a CanvasGroup above it is not interactable; a world object with a
        /// Collider2D is touched at its place on the screen for one frame. One frame runs after a click, two
        /// (press, release) after a touch. Returns what was done.
        /// </summary>
        public static string Tap(string path)
        {
            GameObject go = Need(path);
            Button button = go.GetComponent<Button>();
            if (button == null && go.GetComponent<Collider2D>() == null) button = go.GetComponentInParent<Button>();
            if (button != null)
            {
                if (!button.isActiveAndEnabled || !button.interactable || !GroupsInteractable(button.transform))
                    throw new InvalidOperationException("'" + path + "' is not interactable");
                string clicked = "clicked " + PathOf(button.gameObject);
                button.onClick.Invoke();
                EngineHost.Step(FRAME);
                return clicked;
            }
            Collider2D col = go.GetComponent<Collider2D>() ?? go.GetComponentInParent<Collider2D>();
            if (col == null) throw new InvalidOperationException("'" + path + "' has neither a Button nor a Collider2D");
            Vector3 p = ScreenPoint(col);
            string done = "touched " + PathOf(col.gameObject) + " at " + Fmt(p);
            Press(p);
            Release();
            return done;
        }

        /// <summary>Touch down on the first object, move to the second, release: three frames.</summary>
        public static string Drag(string from, string to)
        {
            Collider2D a = Collider(from), b = Collider(to);
            Vector3 pa = ScreenPoint(a), pb = ScreenPoint(b);
            string done = "dragged " + PathOf(a.gameObject) + " " + Fmt(pa) + " to " + PathOf(b.gameObject) + " " + Fmt(pb);
            Press(pa);
            EngineHost.mousePosition = pb;
            EngineHost.Step(FRAME);
            Release();
            return done;
        }

        /// <summary>Touch the screen at a pixel (origin bottom left) for one frame.</summary>
        public static void TouchAt(float x, float y)
        {
            Press(new Vector3(x, y, 0f));
            Release();
        }

        static Collider2D Collider(string path)
        {
            GameObject go = Need(path);
            Collider2D col = go.GetComponent<Collider2D>() ?? go.GetComponentInParent<Collider2D>();
            if (col == null) throw new InvalidOperationException("'" + path + "' has no Collider2D");
            return col;
        }

        static void Press(Vector3 p)
        {
            EngineHost.mousePosition = p;
            EngineHost.mouseButton = true;
            EngineHost.Step(FRAME);
        }

        static void Release()
        {
            EngineHost.mouseButton = false;
            EngineHost.Step(FRAME);
        }

        /// <summary>
        /// Where the game camera (Container.gameCamera, orthographic) shows the collider's centre: the screen
        /// centre is the camera's position and half the screen height is one orthographicSize.
        /// </summary>
        public static Vector3 ScreenPoint(Collider2D col)
        {
            Container c = Container.singletonInstance;
            if (c == null || c.gameCamera == null) throw new InvalidOperationException("no game camera");
            Camera cam = c.gameCamera;
            Vector3 world = col.transform.TransformPoint(new Vector3(col.offset.x, col.offset.y, 0f));
            float k = cam.orthographicSize / (EngineHost.screenHeight * 0.5f);
            Vector3 eye = cam.transform.position;
            return new Vector3((world.x - eye.x) / k + EngineHost.screenWidth * 0.5f,
                               (world.y - eye.y) / k + EngineHost.screenHeight * 0.5f, 0f);
        }

        static bool GroupsInteractable(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled && !g.interactable) return false;
            }
            return true;
        }

        // ---------------------------------------------------------------- the keyboard

        /// <summary>Sets the InputField's text (as typing does) and ends the edit (onEndEdit); one frame runs.</summary>
        public static string Type(string path, string text)
        {
            GameObject go = Need(path);
            InputField field = go.GetComponent<InputField>() ?? go.GetComponentInChildren<InputField>();
            if (field == null) throw new InvalidOperationException("'" + path + "' has no InputField");
            if (!field.interactable || !GroupsInteractable(field.transform))
                throw new InvalidOperationException("'" + path + "' is not interactable");
            field.text = text;
            string done = "typed '" + field.text + "' into " + PathOf(field.gameObject);
            field.onEndEdit.Invoke(field.text);
            EngineHost.Step(FRAME);
            return done;
        }

        /// <summary>A key press ("escape" or "back" is the Android back key, else a KeyCode name); one frame runs.</summary>
        public static string Key(string name)
        {
            string n = name.Trim().ToLowerInvariant();
            KeyCode key;
            if (n == "escape" || n == "back" || n == "esc") key = KeyCode.Escape;
            else if (!Enum.TryParse(name.Trim(), true, out key)) throw new InvalidOperationException("unknown key '" + name + "'");
            EngineHost.PressKey(key);
            EngineHost.Step(FRAME);
            return "pressed " + key;
        }

        // ---------------------------------------------------------------- the display

        /// <summary>
        /// Every active object of the loaded scenes, indented under its parent, with the text it shows ("..."),
        /// its sprite (&lt;name&gt;), and [button] / [input] / [touch] where a finger can act on it.
        /// </summary>
        public static string Screen()
        {
            var sb = new StringBuilder();
            string scene = null;
            foreach (GameObject root in Roots())
            {
                if (!root.activeSelf) continue;
                string s = root.scene.name ?? "?";
                if (s != scene) { sb.Append("== ").Append(s).Append('\n'); scene = s; }
                Print(root.transform, 0, sb);
            }
            return sb.ToString();
        }

        static void Print(Transform t, int depth, StringBuilder sb)
        {
            GameObject go = t.gameObject;
            sb.Append(' ', depth * 2).Append(go.name);
            InputField input = go.GetComponent<InputField>();
            Text text = go.GetComponent<Text>();
            if (text != null && !string.IsNullOrEmpty(text.text) && (t.parent == null || t.parent.GetComponent<InputField>() == null))
                sb.Append(" \"").Append(text.text.Replace("\n", "\\n")).Append('"');
            if (input != null) sb.Append(" \"").Append(input.text).Append("\" [input]");
            Sprite sprite = go.GetComponent<Image>()?.sprite ?? go.GetComponent<SpriteRenderer>()?.sprite;
            if (sprite != null) sb.Append(" <").Append(sprite.name).Append('>');
            if (go.GetComponent<Button>() != null) sb.Append(" [button]");
            if (go.GetComponent<Collider2D>() != null) sb.Append(" [touch]");
            sb.Append('\n');
            for (int i = 0; i < t.childCount; i++)
            {
                Transform c = t.GetChild(i);
                if (c.gameObject.activeSelf) Print(c, depth + 1, sb);
            }
        }

        public static string PathOf(GameObject go)
        {
            string p = go.name;
            for (Transform t = go.transform.parent; t != null; t = t.parent) p = t.name + "/" + p;
            return p;
        }

        static string Fmt(Vector3 p) => "(" + p.x.ToString("0.#", CultureInfo.InvariantCulture) + ", " + p.y.ToString("0.#", CultureInfo.InvariantCulture) + ")";
    }
}
