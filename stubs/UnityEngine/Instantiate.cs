// Stand-in for Unity's Object.Instantiate machinery (internal): copies a GameObject hierarchy with new component
// instances (constructors and field initialisers run), copies serialised fields (public or [SerializeField]; not
// static/const/readonly/[NonSerialized]) by Unity's rules, and points UnityEngine.Object references inside the copy
// at the copies. Awake/OnEnable of the clone run after the whole copy is made.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.m_GameObject;
            if (srcGo == null) return CloneAsset(original);

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject rootClone = CopyStructure(srcGo, null, map);
            rootClone.m_GoName = srcGo.m_GoName + "(Clone)";

            // serialised fields of every component, with references remapped
            foreach (KeyValuePair<object, object> kv in new List<KeyValuePair<object, object>>(map))
                if (kv.Key is Component sc) CopyFields(sc, (Component)kv.Value, map);

            // placement: a root of the active scene (or the scene being built, or an asset)
            Transform rt = rootClone.m_Transform, st = srcGo.m_Transform;
            rt.m_LocalPosition = position ?? st.position;
            rt.m_LocalRotation = rotation ?? st.rotation;
            if (!EngineHost.creatingAssets)
            {
                var s = SceneManagement.SceneManager.SceneForNewObject();
                rootClone.m_Scene = s;
                s.roots.Add(rootClone);
            }
            if (rootClone.IsRunning && Engine.deferDepth == 0) Engine.ActivateTree(rootClone);

            return (Object)map[original];
        }

        static Object CloneAsset(Object original)
        {
            // This stub makes the copy without running a constructor and copies every instance
            // field by reference, serialised or not, so arrays and lists stay shared with the
            // original. Unity instead builds an asset clone from its serialised data, so
            // non-serialised fields get fresh values and serialised collections are separate
            // copies.
            var copy = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
            for (Type t = original.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.Name != "m_InstanceID") f.SetValue(copy, f.GetValue(original));
            typeof(Object).GetField("m_InstanceID", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(copy, Engine.NextInstanceId());
            copy.m_Destroyed = false;
            copy.m_DestroyQueued = false;
            copy.name = original.name + "(Clone)";
            return copy;
        }

        static GameObject CopyStructure(GameObject src, Transform parentClone, Dictionary<object, object> map)
        {
            var go = new GameObject(true)
            {
                m_GoName = src.m_GoName,
                m_ActiveSelf = src.m_ActiveSelf,
                m_Layer = src.m_Layer,
                m_Tag = src.m_Tag,
            };
            map[src] = go;
            Engine.allGameObjects.Add(go);
            foreach (Component c in src.m_Components)
            {
                if (c.m_Destroyed) continue;
                Component cc;
                try { cc = (Component)Activator.CreateInstance(c.GetType(), true); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); cc = (Component)RuntimeHelpers.GetUninitializedObject(c.GetType()); }
                map[c] = cc;
                if (c is Transform t)
                {
                    var tc = (Transform)cc;
                    go.m_Transform = tc;
                    tc.m_GameObject = go;
                    go.m_Components.Add(tc);
                    tc.m_LocalPosition = t.m_LocalPosition;
                    tc.m_LocalRotation = t.m_LocalRotation;
                    tc.m_LocalScale = t.m_LocalScale;
                    if (parentClone != null) { tc.m_Parent = parentClone; parentClone.m_Children.Add(tc); }
                }
                else Engine.AttachComponent(go, cc);
            }
            foreach (Transform child in src.m_Transform.m_Children)
                if (!child.m_Destroyed) CopyStructure(child.m_GameObject, go.m_Transform, map);
            return go;
        }

        // ---- Unity serialisation rules ----
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] SerializedFields(Type type)
        {
            lock (s_Fields)
            {
                if (s_Fields.TryGetValue(type, out FieldInfo[] r)) return r;
                var list = new List<FieldInfo>();
                var chain = new List<Type>();
                for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType) chain.Add(t);
                chain.Reverse();   // base-class fields first, as Unity writes them
                foreach (Type t in chain)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
                        if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                        if (!IsSerializableType(f.FieldType)) continue;
                        list.Add(f);
                    }
                r = list.ToArray();
                s_Fields[type] = r;
                return r;
            }
        }

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsPointer || t.IsInterface || t == typeof(object)) return false;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsElementType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsElementType(t.GetGenericArguments()[0]);
            if (t.IsGenericTypeDefinition || t.IsAbstract) return false;
            if (t.IsValueType) return t.IsSerializable || (t.Namespace != null && t.Namespace.StartsWith("UnityEngine"));
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>)) return false;
            return t.IsSerializable;
        }
        static bool IsElementType(Type e) => !e.IsArray && !(e.IsGenericType && e.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializableType(e);

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType()))
            {
                object v = f.GetValue(src);
                if (v == null && !typeof(Object).IsAssignableFrom(f.FieldType)) continue;   // keep the clone's initialiser
                f.SetValue(dst, CopyValue(v, f.FieldType, map, 0));
            }
        }

        static object CopyValue(object v, Type declared, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object uo)
            {
                if (map.TryGetValue(uo, out object c)) return c;
                return uo;
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;
            if (depth > 10) return null;
            if (v is Array arr)
            {
                Type et = t.GetElementType();
                Array na = Array.CreateInstance(et, arr.Length);
                for (int i = 0; i < arr.Length; i++) na.SetValue(CopyValue(arr.GetValue(i), et, map, depth + 1), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = t.GetGenericArguments()[0];
                var nl = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) nl.Add(CopyValue(e, et, map, depth + 1));
                return nl;
            }
            if (t.IsValueType)
            {
                if (IsPlainStruct(t)) return v;
                object copy = RuntimeHelpers.GetUninitializedObject(t);   // a boxed copy; nested serialised fields copied by the same rules
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    object fv = f.GetValue(v);
                    f.SetValue(copy, IsPlain(f.FieldType) ? fv : CopyValue(fv, f.FieldType, map, depth + 1));
                }
                return copy;
            }
            if (!t.IsSerializable) return v;
            object o;
            try { o = Activator.CreateInstance(t, true); }
            catch { o = RuntimeHelpers.GetUninitializedObject(t); }
            foreach (FieldInfo f in SerializedFields(t))
            {
                object fv = f.GetValue(v);
                f.SetValue(o, fv == null && !typeof(Object).IsAssignableFrom(f.FieldType) ? f.GetValue(o) : CopyValue(fv, f.FieldType, map, depth + 1));
            }
            return o;
        }
        static bool IsPlain(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string);
        static readonly Dictionary<Type, bool> s_PlainStruct = new Dictionary<Type, bool>();
        static bool IsPlainStruct(Type t)
        {
            lock (s_PlainStruct)
            {
                if (s_PlainStruct.TryGetValue(t, out bool r)) return r;
                s_PlainStruct[t] = true;   // guards recursion
                r = true;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!IsPlain(f.FieldType) && !(f.FieldType.IsValueType && IsPlainStruct(f.FieldType))) { r = false; break; }
                s_PlainStruct[t] = r;
                return r;
            }
        }
    }
}
