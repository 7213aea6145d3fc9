// Stand-in for UnityEngine.Resources and the asset types it hands out: ScriptableObject
// (CreateInstance; loaded from Resources/<path>.json), TextAsset (from <path>.txt or .json), and
// blank placeholders for Sprite, AudioClip and Material. An object the host registered with
// Engine.RegisterAsset comes first; loaded assets are cached per path and named by their path.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Serialization.FillNulls(so, 0);
            return so;
        }
    }

    public class TextAsset : Object
    {
        readonly string m_Text;

        public TextAsset(string text)
        {
            m_Text = text;
        }

        public string text => m_Text;
    }

    public sealed class Sprite : Object
    {
        internal Sprite()
        {
        }

        // A blank placeholder has no mesh.
        public Vector2[] vertices => new Vector2[0];
        public ushort[] triangles => new ushort[0];
    }

    public sealed class AudioClip : Object
    {
        internal AudioClip()
        {
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        internal Material(string name)
        {
            this.name = name;
        }

        public Material(Material source)
        {
            name = source.name;
            foreach (KeyValuePair<string, float> kv in source.floats) floats[kv.Key] = kv.Value;
        }

        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0;
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance;
            if (Engine.assets.TryGetValue(path, out Object asset) && asset)
            {
                if (type.IsInstanceOfType(asset)) return asset;
                return asset is GameObject go && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
            }
            if (cache.TryGetValue(path, out Object cached) && cached && type.IsInstanceOfType(cached)) return cached;
            string file = Path.Combine(Engine.ResourcesDir, path);
            Object made = null;
            if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract && File.Exists(file + ".json"))
            {
                ScriptableObject so = ScriptableObject.CreateInstance(type);
                so.name = path;
                cache[path] = so;
                JsonUtility.FromJsonOverwrite(File.ReadAllText(file + ".json"), so);
                return so;
            }
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                string f = File.Exists(file + ".txt") ? file + ".txt" : File.Exists(file + ".json") ? file + ".json" : null;
                if (f != null) made = new TextAsset(File.ReadAllText(f));
            }
            else if (type == typeof(Sprite)) made = new Sprite();
            else if (type == typeof(AudioClip)) made = new AudioClip();
            else if (type == typeof(Material)) made = new Material(path);
            // In this stub a Sprite, AudioClip or Material is made for any path without a file,
            // while Unity's Resources.Load returns null when no asset exists there.
            if (made == null) return null;
            made.name = path;
            cache[path] = made;
            return made;
        }
    }
}
