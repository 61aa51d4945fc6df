// Stand-in for Unity's UnityEngine.Resources and PlayerPrefs. Resources reads JSON asset files from
// <build output>/Resources/<path>.<kind>.json (prefab, asset, mat, sprite, clip, texture, png) and
// caches each asset; PlayerPrefs writes through to PlayerPrefs.json in Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        private static readonly string[] s_AllKinds = { "prefab", "asset", "mat", "sprite", "clip", "texture", "png" };
        private static readonly JsonDocumentOptions s_JsonOptions = new JsonDocumentOptions
        {
            CommentHandling = JsonCommentHandling.Skip,
            AllowTrailingCommas = true
        };

        private static string Root
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        /// <summary>A Component type gets the prefab root's component; the same object comes back each call.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            foreach (var kind in KindsFor(systemTypeInstance))
            {
                var asset = LoadKind(path, kind, systemTypeInstance);
                if (asset is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance))
                {
                    return go.GetComponent(systemTypeInstance);
                }
                if (asset != null && systemTypeInstance.IsInstanceOfType(asset))
                {
                    return asset;
                }
            }
            return null;
        }

        internal static void ClearCache()
        {
            s_Cache.Clear();
        }

        private static string[] KindsFor(Type t)
        {
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                return new[] { "prefab" };
            }
            if (typeof(Material).IsAssignableFrom(t))
            {
                return new[] { "mat" };
            }
            if (typeof(Sprite).IsAssignableFrom(t))
            {
                return new[] { "sprite" };
            }
            if (typeof(AudioClip).IsAssignableFrom(t))
            {
                return new[] { "clip" };
            }
            if (typeof(Texture2D).IsAssignableFrom(t))
            {
                return new[] { "texture", "png" };
            }
            if (typeof(ScriptableObject).IsAssignableFrom(t))
            {
                return new[] { "asset" };
            }
            return s_AllKinds;
        }

        private static Object LoadKind(string path, string kind, Type requested)
        {
            string key = path + "." + kind;
            if (s_Cache.TryGetValue(key, out var cached) && cached != null)
            {
                return cached;
            }
            string file = Path.Combine(Root, path + "." + kind + ".json");
            if (!File.Exists(file))
            {
                return null;
            }
            string name = Path.GetFileName(path);
            using (var doc = JsonDocument.Parse(File.ReadAllText(file), s_JsonOptions))
            {
                var json = doc.RootElement;
                Object asset;
                switch (kind)
                {
                    case "prefab":
                        return ReadPrefab(json, name, key);
                    case "asset":
                        return ReadScriptableObject(json, name, key, requested);
                    case "mat":
                        asset = ReadMaterial(json, name);
                        break;
                    case "sprite":
                        // The sprite file's content is never read, and the sprite gets a new,
                        // empty Texture2D of its own name. A Unity sprite points at its imported
                        // texture.
                        asset = new Sprite { name = name, texture = new Texture2D { name = name } };
                        break;
                    case "clip":
                        // Only a length is read, so the clip holds no sample data, unlike an
                        // imported Unity clip.
                        asset = new AudioClip { name = name, length = json.TryGetProperty("length", out var l) ? (float)l.GetDouble() : 0f };
                        break;
                    // Texture and png files give a Texture2D that holds only a name, and no pixel
                    // data is read, unlike Unity's imported textures.
                    default:
                        asset = new Texture2D { name = name };
                        break;
                }
                s_Cache[key] = asset;
                return asset;
            }
        }

        /// <summary>Members are set after the whole hierarchy is built, so "#path" can reach any object.</summary>
        private static GameObject ReadPrefab(JsonElement json, string name, string key)
        {
            var pending = new List<(Component, JsonElement)>();
            var root = BuildNode(json, null, name, pending);
            s_Cache[key] = root;
            var context = new PrefabContext { root = root };
            foreach (var (component, values) in pending)
            {
                Serialization.Fill(component, values, context, "type");
            }
            return root;
        }

        private static GameObject BuildNode(JsonElement e, Transform parent, string defaultName, List<(Component, JsonElement)> pending)
        {
            string name = e.TryGetProperty("name", out var n) ? n.GetString() : defaultName;
            bool rect = e.TryGetProperty("rect", out var r) && r.ValueKind == JsonValueKind.True;
            var go = new GameObject(name, false, rect);
            if (e.TryGetProperty("layer", out var layer))
            {
                go.layer = layer.GetInt32();
            }
            if (e.TryGetProperty("tag", out var tag))
            {
                go.tag = tag.GetString();
            }
            if (e.TryGetProperty("active", out var active))
            {
                go.m_ActiveSelf = active.ValueKind != JsonValueKind.False;
            }
            var t = go.transform;
            if (e.TryGetProperty("position", out var position))
            {
                t.localPosition = (Vector3)Serialization.ReadValue(position, typeof(Vector3), null);
            }
            if (e.TryGetProperty("rotation", out var rotation))
            {
                t.localRotation = (Quaternion)Serialization.ReadValue(rotation, typeof(Quaternion), null);
            }
            if (e.TryGetProperty("scale", out var scale))
            {
                t.localScale = (Vector3)Serialization.ReadValue(scale, typeof(Vector3), null);
            }
            if (parent != null)
            {
                t.SetParentRaw(parent);
            }
            if (e.TryGetProperty("components", out var components))
            {
                foreach (var c in components.EnumerateArray())
                {
                    string typeName = c.TryGetProperty("type", out var tn) ? tn.GetString() : null;
                    var type = typeName == null ? null : TypeFinder.Find(typeName);
                    if (type == null || !typeof(Component).IsAssignableFrom(type))
                    {
                        Debug.LogWarning("Prefab " + name + ": unknown component type " + typeName);
                        continue;
                    }
                    var component = go.AddComponentRaw(type);
                    if (component != null)
                    {
                        pending.Add((component, c));
                    }
                }
            }
            if (e.TryGetProperty("children", out var children))
            {
                foreach (var child in children.EnumerateArray())
                {
                    BuildNode(child, t, "GameObject", pending);
                }
            }
            return go;
        }

        private static Object ReadScriptableObject(JsonElement json, string name, string key, Type requested)
        {
            var type = json.TryGetProperty("type", out var tn) ? TypeFinder.Find(tn.GetString()) : requested;
            if (type == null || type.IsAbstract || !typeof(ScriptableObject).IsAssignableFrom(type))
            {
                Debug.LogWarning("Resources: " + key + " names no ScriptableObject type");
                return null;
            }
            var asset = (ScriptableObject)Activator.CreateInstance(type, true);
            asset.name = name;
            s_Cache[key] = asset;
            Serialization.Fill(asset, json, null, "type");
            return asset;
        }

        /// <summary>
        /// Only named colours and floats are read. Shader, textures and the other material settings
        /// that Unity keeps are not set here.
        /// </summary>
        private static Material ReadMaterial(JsonElement json, string name)
        {
            var material = new Material(name);
            if (json.TryGetProperty("colors", out var colors))
            {
                foreach (var p in colors.EnumerateObject())
                {
                    material.SetColor(p.Name, (Color)Serialization.ReadValue(p.Value, typeof(Color), null));
                }
            }
            if (json.TryGetProperty("floats", out var floats))
            {
                foreach (var p in floats.EnumerateObject())
                {
                    material.SetFloat(p.Name, (float)p.Value.GetDouble());
                }
            }
            return material;
        }
    }

    /// <summary>
    /// Only int and string values are kept. Unity's PlayerPrefs also stores floats and offers
    /// HasKey, DeleteKey and DeleteAll, which this stub lacks.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> s_Values;
        private static string s_Path;

        private static Dictionary<string, object> Values
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (s_Values == null || s_Path != path)
                {
                    s_Path = path;
                    s_Values = Read(path);
                }
                return s_Values;
            }
        }

        private static Dictionary<string, object> Read(string path)
        {
            var values = new Dictionary<string, object>();
            if (!File.Exists(path))
            {
                return values;
            }
            using (var doc = JsonDocument.Parse(File.ReadAllText(path)))
            {
                foreach (var section in doc.RootElement.EnumerateObject())
                {
                    foreach (var p in section.Value.EnumerateObject())
                    {
                        if (section.Name == "ints")
                        {
                            values[p.Name] = p.Value.GetInt32();
                        }
                        else
                        {
                            values[p.Name] = p.Value.GetString();
                        }
                    }
                }
            }
            return values;
        }

        private static void Write()
        {
            var values = Values;
            using (var stream = new MemoryStream())
            {
                using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                {
                    w.WriteStartObject();
                    foreach (var section in new[] { "ints", "strings" })
                    {
                        w.WriteStartObject(section);
                        foreach (var kv in values)
                        {
                            if (kv.Value is int i && section == "ints")
                            {
                                w.WriteNumber(kv.Key, i);
                            }
                            else if (kv.Value is string s && section == "strings")
                            {
                                w.WriteString(kv.Key, s);
                            }
                        }
                        w.WriteEndObject();
                    }
                    w.WriteEndObject();
                }
                File.WriteAllText(s_Path, Encoding.UTF8.GetString(stream.ToArray()));
            }
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            Write();
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value ?? string.Empty;
            Write();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        }

        public static void Save()
        {
            Write();
        }

        internal static void Drop()
        {
            s_Values = null;
            s_Path = null;
        }
    }
}
