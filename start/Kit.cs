// Building blocks of the scenes and prefabs the Unity editor would have saved: named objects, UI pieces,
// and the generic pass that gives every unset serialised field of a Unity type a blank placeholder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DorteRiaStart
{
    public static class Kit
    {
        public static readonly Assembly GameAssembly = typeof(DorteRia.Container).Assembly;

        /// <summary>A new object under parent (null: a root), with the given components added in order.</summary>
        public static GameObject Go(string name, Transform parent, params Type[] components)
        {
            bool ui = parent is RectTransform || Array.IndexOf(components, typeof(RectTransform)) >= 0
                || Array.Exists(components, t => typeof(Graphic).IsAssignableFrom(t) || typeof(Selectable).IsAssignableFrom(t));
            var go = new GameObject(name, ui ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            if (parent != null) go.transform.SetParent(parent, false);
            foreach (Type t in components)
                if (t != typeof(RectTransform) && t != typeof(Transform)) go.AddComponent(t);
            return go;
        }

        public static T Add<T>(string name, Transform parent) where T : Component
            => Go(name, parent, typeof(T)).GetComponent<T>();

        public static Text Text(string name, Transform parent, string text = "")
        {
            Text t = Add<Text>(name, parent);
            t.text = text;
            return t;
        }

        public static Image Image(string name, Transform parent) => Add<Image>(name, parent);

        /// <summary>A button with its image, as the editor's UI/Button makes it.</summary>
        public static Button Button(string name, Transform parent)
        {
            GameObject go = Go(name, parent, typeof(Image), typeof(Button));
            Button b = go.GetComponent<Button>();
            b.targetGraphic = go.GetComponent<Image>();
            return b;
        }

        public static InputField Input(string name, Transform parent)
        {
            GameObject go = Go(name, parent, typeof(Image), typeof(InputField));
            InputField f = go.GetComponent<InputField>();
            f.textComponent = Text("Text", go.transform);
            return f;
        }

        public static T Asset<T>(Func<T> make)
        {
            bool was = EngineHost.creatingAssets;
            EngineHost.creatingAssets = true;
            try { return make(); }
            finally { EngineHost.creatingAssets = was; }
        }

        // ---------------------------------------------------------------- the generic fill pass

        // Fields set at run time by the code itself; a placeholder there would change what it does.
        static readonly HashSet<string> RuntimeFields = new HashSet<string> { "currentTrailer", "nextConveyor", "curCell" };

        /// <summary>
        /// Every game script on root and below: each serialised field of a Unity type that is still null gets a
        /// blank child object of that type named after the field (a field named prefab* gets a blank template
        /// instead); Sprite/AudioClip/Font fields get a blank named asset; null arrays and lists become empty;
        /// a null [Serializable] plain class of the game is created, with a child of its field name holding its
        /// own fields. Strings left null become "" as Unity would load them.
        /// </summary>
        public static void Fill(GameObject root)
        {
            foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>(true))
                if (mb.GetType().Assembly == GameAssembly) FillObject(mb, mb.transform, 0);
        }

        static void FillObject(object owner, Transform parent, int depth)
        {
            if (depth > 6) return;
            foreach (FieldInfo f in SerialisedFields(owner.GetType()))
            {
                if (RuntimeFields.Contains(f.Name)) continue;
                Type ft = f.FieldType;
                object val = f.GetValue(owner);
                if (typeof(Object).IsAssignableFrom(ft))
                {
                    if (val == null || !(Object)val)
                    {
                        object made = Make(ft, f.Name, parent, depth);
                        if (made != null) f.SetValue(owner, made);
                    }
                }
                else if (ft == typeof(string))
                {
                    if (val == null) f.SetValue(owner, "");
                }
                else if (ft.IsArray)
                {
                    if (val == null) f.SetValue(owner, Array.CreateInstance(ft.GetElementType(), 0));
                }
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                {
                    if (val == null) f.SetValue(owner, Activator.CreateInstance(ft));
                }
                else if (ft.IsClass && ft.Assembly == GameAssembly && ft.IsDefined(typeof(SerializableAttribute), false)
                         && !typeof(Delegate).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
                {
                    if (val == null) f.SetValue(owner, val = Activator.CreateInstance(ft));
                    Transform holder = parent.Find(f.Name) ?? Go(f.Name, parent).transform;
                    FillObject(val, holder, depth + 1);
                }
            }
        }

        static object Make(Type ft, string name, Transform parent, int depth)
        {
            if (ft == typeof(Sprite)) return new Sprite(name);
            if (ft == typeof(AudioClip)) return new AudioClip(name);
            if (ft == typeof(Font)) return new Font(name);
            if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
            {
                if (ft.IsAbstract) return null;
                bool template = name.StartsWith("prefab", StringComparison.Ordinal);
                return template ? Asset(() => MakeObject(ft, name, null, depth)) : MakeObject(ft, name, parent, depth);
            }
            return null;
        }

        static object MakeObject(Type ft, string name, Transform parent, int depth)
        {
            if (ft == typeof(GameObject)) return Go(name, parent);
            if (ft == typeof(Transform) || ft == typeof(RectTransform)) return Go(name, parent, ft).transform;
            GameObject go = typeof(Selectable).IsAssignableFrom(ft) ? Go(name, parent, typeof(Image), ft) : Go(name, parent, ft);
            Component c = go.GetComponent(ft);
            if (c is Selectable s) s.targetGraphic = go.GetComponent<Image>();
            if (c is InputField inp) inp.textComponent = Text("Text", go.transform);
            if (c.GetType().Assembly == GameAssembly) FillObject(c, go.transform, depth + 1);
            return c;
        }

        /// <summary>The fields Unity serialises, declared by the game's own types (base classes included).</summary>
        static IEnumerable<FieldInfo> SerialisedFields(Type type)
        {
            for (Type t = type; t != null && t.Assembly == GameAssembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    yield return f;
                }
        }

        /// <summary>The keys of a name -> index dictionary field, in index order (the order the Inspector array needs).</summary>
        public static List<string> KeysByIndex(IDictionary dic)
        {
            var keys = new SortedDictionary<int, string>();
            foreach (DictionaryEntry e in dic) keys[(int)e.Value] = (string)e.Key;
            return new List<string>(keys.Values);
        }
    }
}
