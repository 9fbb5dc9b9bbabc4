// Stands in for Unity's asset side: Resources (JSON prefabs and text assets from the Resources
// folder beside the running assembly) and Object.Instantiate's deep copy with re-pointed references.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>
        /// Only .prefab files, read as JSON, and .json, .txt and .csv text files are found here.
        /// Any other file, such as an image, a sound or a .bytes or .xml file, gives null, where
        /// Unity's Resources.Load would return the imported asset.
        /// </summary>
        public static Object Load(string path)
        {
            if (cache.TryGetValue(path, out var asset)) return asset;
            string file = Path.Combine(Root, path);
            if (File.Exists(file + ".prefab")) asset = Prefab.Load(file + ".prefab");
            else
            {
                var text = new[] { ".json", ".txt", ".csv" }.Select(e => file + e).FirstOrDefault(File.Exists);
                if (text != null) asset = new TextAsset(File.ReadAllText(text)) { name = Path.GetFileName(path) };
            }
            if (asset != null) cache[path] = asset;
            return asset;
        }

        internal static void ClearCache() => cache.Clear();

        public static Object[] LoadAll(string path)
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new Object[0];
            return Directory.GetFiles(dir).Select(Path.GetFileNameWithoutExtension).Distinct().OrderBy(n => n, StringComparer.Ordinal)
                .Select(n => Load(path + "/" + n)).Where(a => a != null).ToArray();
        }
    }

    // Reads a JSON prefab (DESIGN.md "Prefab format") into a template tree that is not in the scene.
    internal static class Prefab
    {
        internal static GameObject Load(string file)
        {
            var pending = new List<(Component, JObject)>();
            var root = Build(JObject.Parse(File.ReadAllText(file)), null, pending);
            UnityEventBase.muted = true;
            try
            {
                foreach (var (c, json) in pending)
                    foreach (var p in json.Properties())
                        if (p.Name != "type") Set(c is Transform ? c.gameObject.transform : c, p.Name, p.Value, root, file);
            }
            finally { UnityEventBase.muted = false; }
            return root;
        }

        static GameObject Build(JObject json, Transform parent, List<(Component, JObject)> pending)
        {
            var go = new GameObject((string)json["name"] ?? "GameObject", false);
            if (json["tag"] != null) go.tag = (string)json["tag"];
            if (parent != null) go.transform.SetParent(parent, false);
            foreach (JObject c in json["components"] ?? new JArray())
                pending.Add((go.AddComponent(FindType((string)c["type"])), c));
            foreach (JObject child in json["children"] ?? new JArray()) Build(child, go.transform, pending);
            go.m_Active = (bool?)json["active"] ?? true;
            return go;
        }

        static void Set(Component c, string key, JToken value, GameObject root, string file)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = c.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(key, flags);
                if (f != null && Cloner.Serialized(f)) { f.SetValue(c, Convert(value, f.FieldType, root, f.GetValue(c))); return; }
                var p = t.GetProperty(key, flags);
                if (p != null && p.CanWrite && p.SetMethod.IsPublic) { p.SetValue(c, Convert(value, p.PropertyType, root, null)); return; }
            }
            throw new InvalidDataException(file + ": " + c.GetType().Name + " has no field or property '" + key + "'");
        }

        static object Convert(JToken v, Type type, GameObject root, object existing)
        {
            if (typeof(UnityEventBase).IsAssignableFrom(type))
            {
                var ev = (UnityEventBase)(existing ?? Activator.CreateInstance(type));
                foreach (string s in v) AddListener(ev, s, root);
                return ev;
            }
            if (type == typeof(GameObject)) return At(root, (string)v);
            if (typeof(Component).IsAssignableFrom(type)) return At(root, (string)v).GetComponent(type);
            if (type.IsArray)
            {
                var a = Array.CreateInstance(type.GetElementType(), v.Count());
                for (int i = 0; i < a.Length; i++) a.SetValue(Convert(v[i], type.GetElementType(), root, null), i);
                return a;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var e in v) list.Add(Convert(e, type.GetGenericArguments()[0], root, null));
                return list;
            }
            if (v is JArray numbers && type.IsValueType)   // Vector2/3/4, Color, Rect as arrays
            {
                object s = type == typeof(Color) ? new Color(0, 0, 0, 1) : Activator.CreateInstance(type);
                var fields = type.GetFields();
                for (int i = 0; i < numbers.Count; i++) fields[i].SetValue(s, (float)numbers[i]);
                return s;
            }
            return v.ToObject(type);
        }

        // "path:Type.method" or "path:Type.method(arg)"; Type may be GameObject.
        static void AddListener(UnityEventBase ev, string s, GameObject root)
        {
            int colon = s.IndexOf(':'), paren = s.IndexOf('(');
            string arg = paren < 0 ? null : s.Substring(paren + 1, s.LastIndexOf(')') - paren - 1);
            string call = s.Substring(colon + 1, (paren < 0 ? s.Length : paren) - colon - 1);
            int dot = call.LastIndexOf('.');
            var go = At(root, s.Substring(0, colon));
            string typeName = call.Substring(0, dot);
            Object target = typeName == "GameObject" ? go : go.GetComponent(FindType(typeName));
            if (target == null) throw new InvalidDataException("No " + typeName + " at '" + s.Substring(0, colon) + "' for listener " + s);
            ev.AddPersistentListener(target, call.Substring(dot + 1), arg);
        }

        static GameObject At(GameObject root, string path)
        {
            if (path == ".") return root;
            return root.transform.Find(path)?.gameObject ?? throw new InvalidDataException("No object at '" + path + "' in prefab " + root.name);
        }

        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        static bool gameLoaded;
        internal static Type FindType(string name)
        {
            if (types.TryGetValue(name, out var type)) return type;
            if (!gameLoaded) try { gameLoaded = true; Assembly.Load("Assembly-CSharp"); } catch (IOException) { }   // the game's types
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies().OrderBy(a => a.GetName().Name != "Assembly-CSharp"))
            {
                Type[] all;
                try { all = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { all = e.Types.Where(t => t != null).ToArray(); }
                type = all.FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
                if (type != null) return types[name] = type;
            }
            throw new InvalidDataException("Unknown component type " + name);
        }
    }

    // Object.Instantiate: copies a GameObject tree with its components' serialized fields.
    internal static class Cloner
    {
        static readonly object Skip = new object();

        internal static Object Instantiate(Object original)
        {
            if (original is GameObject go) return CloneTree(go, out _);
            if (original is Component c) { CloneTree(c.gameObject, out var map); return (Component)map[c]; }
            return original.CopyAsset();
        }

        static GameObject CloneTree(GameObject src, out Dictionary<object, object> map)
        {
            map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            var copy = Mirror(src, null, map, pairs);
            foreach (var (a, b) in pairs) CopyFields(a, b, map);
            copy.name = src.name + "(Clone)";
            copy.transform.m_LocalPosition = src.transform.position;
            foreach (var g in copy.Tree(true)) g.inScene = true;
            Engine.roots.Add(copy.transform);
            Engine.RefreshTree(copy);
            return copy;
        }

        static GameObject Mirror(GameObject src, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var g = new GameObject(src.name, false) { tag = src.tag, m_Active = src.m_Active };
            map[src] = g;
            foreach (var c in src.components)
            {
                Component d;
                if (c is Transform) { if (c is RectTransform) g.SwapToRect(); d = g.transform; }
                else g.Attach(d = (Component)Activator.CreateInstance(c.GetType(), true));
                map[c] = d;
                pairs.Add((c, d));
            }
            if (parent != null) { g.transform.parentT = parent; parent.children.Add(g.transform); }
            foreach (var child in src.transform.children) Mirror(child.gameObject, g.transform, map, pairs);
            return g;
        }

        internal static bool Serialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField)));

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (var t = src.GetType(); t != null; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Serialized(f))
                    {
                        var v = Copy(f.GetValue(src), map);
                        if (v != Skip) f.SetValue(dst, v);
                    }
        }

        // Primitives, enums, strings and engine structs as they are; Objects re-pointed into the copy;
        // lists, arrays and [Serializable] project types element by element; anything else is skipped.
        static object Copy(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || t == typeof(decimal) || t.IsValueType && t.Assembly == typeof(Object).Assembly) return v;
            if (v is Array a)
            {
                var r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { var e = Copy(a.GetValue(i), map); if (e == Skip) return Skip; r.SetValue(e, i); }
                return r;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var r = (IList)Activator.CreateInstance(t);
                foreach (var item in (IList)v) { var e = Copy(item, map); if (e == Skip) return Skip; r.Add(e); }
                return r;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !t.FullName.StartsWith("System.") && !typeof(Delegate).IsAssignableFrom(t))
            {
                var r = Activator.CreateInstance(t, true);
                CopyFields(v, r, map);
                return r;
            }
            return Skip;
        }
    }
}
