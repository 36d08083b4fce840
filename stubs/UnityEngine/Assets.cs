// Stand-in for Unity's asset types (UnityEngine.TextAsset, Resources, AssetBundle, AssetBundleRequest, Font,
// Sprite): Resources.Load reads text files under EngineHost.resourcesPath; an AssetBundle is
// a plain zip archive (or a folder) whose entries "<name>.json"/".txt"/"<name>" load as TextAssets.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        string m_Text;
        internal TextAsset(string name, byte[] bytes) { this.name = name; m_Bytes = bytes; }
        public string text
        {
            get
            {
                if (m_Text == null)
                {
                    int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                    m_Text = Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
                }
                return m_Text;
            }
        }
        public override string ToString() => text;
    }

    public static class Resources
    {
        static readonly string[] s_Extensions = { ".json", ".txt", ".bytes", ".csv", ".xml", "" };

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(EngineHost.resourcesPath)) return null;
            // Only text assets load: a request for any type a TextAsset cannot be, such as Sprite
            // or GameObject, gives null, where Unity loads that asset.
            if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
            string rel = path.Replace('/', Path.DirectorySeparatorChar);
            foreach (string ext in s_Extensions)
            {
                string file = Path.Combine(EngineHost.resourcesPath, rel + ext);
                if (File.Exists(file))
                {
                    string n = path.Substring(path.LastIndexOf('/') + 1);
                    return new TextAsset(n, File.ReadAllBytes(file));
                }
            }
            return null;
        }
        /// <summary>
        /// Does nothing, while Unity frees the asset.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        internal Object m_Asset;
        public Object asset => m_Asset;
    }

    public class AssetBundle : Object
    {
        readonly Dictionary<string, byte[]> m_Entries = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        static readonly List<AsyncOperation> s_Pending = new List<AsyncOperation>();

        AssetBundle() { }

        internal static void QueueCompletion(AsyncOperation op) => s_Pending.Add(op);
        // completes requests made before this frame (called by EngineHost.Step after scene loads)
        internal static void CompletePending()
        {
            if (s_Pending.Count == 0) return;
            AsyncOperation[] ops = s_Pending.ToArray();
            s_Pending.Clear();
            foreach (AsyncOperation op in ops) op.Complete();
        }
        internal static void ResetState() => s_Pending.Clear();

        public static AssetBundle LoadFromFile(string path)
        {
            try
            {
                if (Directory.Exists(path))
                {
                    var b = new AssetBundle { name = Path.GetFileName(path.TrimEnd('/', '\\')) };
                    foreach (string f in Directory.GetFiles(path, "*", SearchOption.AllDirectories))
                        b.m_Entries[Path.GetRelativePath(path, f).Replace('\\', '/')] = File.ReadAllBytes(f);
                    return b;
                }
                if (File.Exists(path))
                {
                    AssetBundle b = FromZip(File.ReadAllBytes(path));
                    if (b != null) b.name = Path.GetFileName(path);
                    return b;
                }
            }
            catch (Exception e) { Debug.LogError("Unable to open archive file: " + path + " (" + e.Message + ")"); return null; }
            Debug.LogError("Unable to open archive file: " + path);
            return null;
        }

        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            if (binary == null) { Debug.LogError("AssetBundle.LoadFromMemory: data is null"); return null; }
            return FromZip(binary);
        }

        static AssetBundle FromZip(byte[] data)
        {
            try
            {
                var b = new AssetBundle();
                using (var zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read))
                    foreach (ZipArchiveEntry e in zip.Entries)
                    {
                        if (e.FullName.EndsWith("/")) continue;
                        using (Stream s = e.Open())
                        using (var ms = new MemoryStream())
                        {
                            s.CopyTo(ms);
                            b.m_Entries[e.FullName] = ms.ToArray();
                        }
                    }
                return b;
            }
            catch (InvalidDataException)
            {
                Debug.LogError("Failed to decompress data for the AssetBundle 'Memory'.");
                return null;
            }
        }

        // entry "<name>", "<name>.json", "<name>.txt", "<name>.bytes", in any folder of the archive
        byte[] Find(string name, out string assetName)
        {
            assetName = name;
            if (name == null) return null;
            string n = name.Replace('\\', '/');
            foreach (string cand in new[] { n, n + ".json", n + ".txt", n + ".bytes" })
                if (m_Entries.TryGetValue(cand, out byte[] d)) { assetName = Path.GetFileNameWithoutExtension(cand); return d; }
            foreach (KeyValuePair<string, byte[]> kv in m_Entries)
            {
                string file = kv.Key.Substring(kv.Key.LastIndexOf('/') + 1);
                string stem = Path.GetFileNameWithoutExtension(file);
                if (string.Equals(file, n, StringComparison.OrdinalIgnoreCase) || string.Equals(stem, n, StringComparison.OrdinalIgnoreCase))
                { assetName = stem; return kv.Value; }
            }
            return null;
        }


        public Object LoadAsset(string name, Type type)
        {
            if (m_Destroyed) return null;
            if (!type.IsAssignableFrom(typeof(TextAsset))) return null;
            byte[] d = Find(name, out string assetName);
            return d == null ? null : new TextAsset(assetName, d);
        }
        public T LoadAsset<T>(string name) where T : Object => LoadAsset(name, typeof(T)) as T;
        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object
        {
            var r = new AssetBundleRequest { m_Asset = LoadAsset<T>(name) };
            QueueCompletion(r);
            return r;
        }
        /// <summary>
        /// The flag is ignored, so TextAssets already loaded keep their own bytes and stay usable;
        /// Unity with true destroys them.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            m_Destroyed = true;
            m_Entries.Clear();
        }
    }

    public sealed class Font : Object
    {
        public Font(string name) { this.name = name; }
        /// <summary>
        /// The size is ignored and no OS font is read; the Font carries only the name.
        /// </summary>
        public static Font CreateDynamicFontFromOSFont(string fontname, int size)
            => new Font(fontname);
        /// <summary>
        /// A fixed one-name list, not the fonts installed on the machine as in Unity.
        /// </summary>
        public static string[] GetOSInstalledFontNames() => new[] { "Arial" };
    }

    public sealed class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }
}
