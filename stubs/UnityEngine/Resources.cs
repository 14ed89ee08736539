// Stand-in for Unity's engine (UnityEngine): Resources.Load of text assets from the Resources folder, and blank placeholders for art.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public sealed class TextAsset : Object
    {
        internal TextAsset(string file)
        {
            name = Path.GetFileNameWithoutExtension(file);
            text = File.ReadAllText(file);
        }

        public string text { get; }

        public override string ToString() => text;
    }

    /// <summary>
    /// Text assets are the files under &lt;output&gt;/Resources whose path without extension is the
    /// asked path; art (Sprite, Material, Texture2D, AudioClip, or an untyped path with no file) is
    /// a blank placeholder named after the path's last part, the same instance on every load.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<(Type, string), Object> loaded = new Dictionary<(Type, string), Object>();
        static readonly Type[] artTypes = { typeof(Sprite), typeof(Material), typeof(Texture2D), typeof(AudioClip), typeof(Object) };

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            var key = (systemTypeInstance, path);
            if (loaded.TryGetValue(key, out Object cached)) return cached;
            Object asset = null;
            if (systemTypeInstance == typeof(TextAsset) || systemTypeInstance == typeof(Object))
            {
                string file = FindFile(path);
                if (file != null) asset = new TextAsset(file);
            }
            if (asset == null && artTypes.Contains(systemTypeInstance))
            {
                asset = (Object)Activator.CreateInstance(systemTypeInstance, true);
                asset.name = path.Substring(path.LastIndexOf('/') + 1);
            }
            if (asset != null) loaded[key] = asset;
            return asset;
        }

        static string FindFile(string path)
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string folder = Path.GetDirectoryName(full), stem = Path.GetFileName(full);
            if (!Directory.Exists(folder)) return null;
            return Directory.GetFiles(folder).OrderBy(f => f, StringComparer.Ordinal)
                .FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == stem || Path.GetFileName(f) == stem);
        }
    }
}
