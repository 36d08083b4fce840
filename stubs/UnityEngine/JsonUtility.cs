// Stand-in for Unity's UnityEngine.JsonUtility, handed on to Newtonsoft.Json with Unity's rules: fields only (public
// or [SerializeField]; not static/const/readonly/[NonSerialized]), nested types must be [Serializable], arrays and
// List<T>, enums as numbers, base-class fields first; null strings/arrays/lists/serialisable objects are written as
// empty values, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
            DateParseHandling = DateParseHandling.None,
            FloatParseHandling = FloatParseHandling.Double,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            Culture = System.Globalization.CultureInfo.InvariantCulture,
        };

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            Type t = obj.GetType();
            if (t.IsPrimitive || t.IsEnum || obj is string || t.IsArray || obj is IList) return "{}";
            return JsonConvert.SerializeObject(obj, t, SettingsFor(prettyPrint));
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (typeof(Object).IsAssignableFrom(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            try { return JsonConvert.DeserializeObject(json, type, s_Settings); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
            if (string.IsNullOrEmpty(json)) return;
            try { JsonConvert.PopulateObject(json, objectToOverwrite, s_Settings); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message, e); }
        }

        static JsonSerializerSettings SettingsFor(bool pretty)
        {
            if (!pretty) return s_Settings;
            return new JsonSerializerSettings
            {
                ContractResolver = s_Settings.ContractResolver,
                DateParseHandling = DateParseHandling.None,
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                Culture = System.Globalization.CultureInfo.InvariantCulture,
                Formatting = Formatting.Indented,
            };
        }

        sealed class UnityContractResolver : DefaultContractResolver
        {
            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract c = base.CreateObjectContract(objectType);
                c.DefaultCreator = () => CreateInstance(objectType);
                c.DefaultCreatorNonPublic = false;
                c.OverrideCreator = null;
                c.CreatorParameters.Clear();
                return c;
            }

            protected override JsonContract CreateContract(Type objectType)
            {
                // plain serialisable classes and structs are objects made of their fields, whatever interfaces they have
                if (!objectType.IsPrimitive && !objectType.IsEnum && objectType != typeof(string) && !objectType.IsArray
                    && !(objectType.IsGenericType && objectType.GetGenericTypeDefinition() == typeof(List<>))
                    && !typeof(IDictionary).IsAssignableFrom(objectType)
                    && (objectType.IsValueType || objectType.IsClass) && Nullable.GetUnderlyingType(objectType) == null
                    && !typeof(Newtonsoft.Json.Linq.JToken).IsAssignableFrom(objectType) && objectType != typeof(object)
                    && !(objectType.Namespace != null && (objectType.Namespace == "System" || objectType.Namespace.StartsWith("System."))))
                    return CreateObjectContract(objectType);
                return base.CreateContract(objectType);
            }

            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                var props = new List<JsonProperty>();
                foreach (FieldInfo f in Cloner.SerializedFields(type))
                {
                    // This stub leaves fields of UnityEngine.Object types out of the JSON
                    // entirely, whereas Unity's JsonUtility writes such a field as an object
                    // holding the referenced instance ID.
                    if (typeof(Object).IsAssignableFrom(f.FieldType)) continue;   // object references are not written
                    if (f.DeclaringType == typeof(Behaviour)) continue;
                    JsonProperty p = base.CreateProperty(f, memberSerialization);
                    p.Readable = true;
                    p.Writable = true;
                    p.Ignored = false;
                    p.ValueProvider = new FillNullsProvider(f);
                    p.PropertyName = f.Name;
                    props.Add(p);
                }
                return props;
            }
        }

        internal static object CreateInstance(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        // Unity never writes null: strings become "", arrays/lists empty, serialisable objects default instances.
        sealed class FillNullsProvider : IValueProvider
        {
            readonly FieldInfo m_Field;
            public FillNullsProvider(FieldInfo f) { m_Field = f; }
            public void SetValue(object target, object value) => m_Field.SetValue(target, value);
            public object GetValue(object target)
            {
                object v = m_Field.GetValue(target);
                if (v != null) return v;
                Type t = m_Field.FieldType;
                if (t == typeof(string)) return "";
                if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
                try { return CreateInstance(t); } catch { return null; }
            }
        }
    }
}
