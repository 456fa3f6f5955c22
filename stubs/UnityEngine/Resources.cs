// Stand-in for Unity's asset side: Resources.Load/LoadAll from the copied Resources/ folder
// (TextAsset for .xml/.json/.txt, a prefab file as a GameObject tree, a blank Sprite, Texture or
// AudioClip for an art or sound file that exists) and Instantiate's deep copy of a tree.
// Prefab file: {"name":..,"active":..,"components":{"Type":{field:value}},"children":[..]}.
// A reference given as {} is a blank placeholder; {"name": "x"} gives it a name (atlas sprites).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        internal string text_;
        public string text { get { return text_; } }
        public override string ToString() { return text_; }
    }
    public class Texture : Object
    {
        /// <summary>
        /// Every texture reports 100 by 100 here, whereas Unity gives the imported image's real
        /// size.
        /// </summary>
        public virtual int width { get { return 100; } }
        public virtual int height { get { return 100; } }
    }
    public class Texture2D : Texture { }
    public class Sprite : Object
    {
        /// <summary>
        /// Pixels per unit and rect are fixed at 100 and a 100-by-100 rect for every sprite,
        /// whereas Unity takes them from each sprite's import settings and atlas slicing.
        /// </summary>
        public float pixelsPerUnit { get { return 100f; } }
        public Rect rect { get { return new Rect(0, 0, 100, 100); } }
    }
    public class AudioClip : Object { }
    public class AnimationClip : Object { }
    public class Material : Object
    {
        public Shader shader = new Shader();
        public int renderQueue { get { return shader.renderQueue; } set { shader.renderQueue = value; } }
    }
    public class Shader : Object { public int renderQueue = 3000; }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly string[] TextExt = { ".xml", ".json", ".txt", ".bytes" };
        static readonly string[] ImageExt = { ".png", ".jpg", ".jpeg", ".psd", ".tga" };
        static readonly string[] AudioExt = { ".mp3", ".ogg", ".wav" };

        internal static void ClearCache() { cache.Clear(); }
        static string Root { get { return Path.Combine(Application.dataPath, "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type type)
        {
            string dir = Path.GetDirectoryName(Path.Combine(Root, path));
            if (!Directory.Exists(dir)) return null;
            string stem = Path.GetFileName(path);
            foreach (string file in Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal))
            {
                if (Path.GetFileNameWithoutExtension(file) != stem) continue;
                Object asset = LoadFile(file, type);
                if (asset != null) return asset;
            }
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(Root, path);
            List<T> list = new List<T>();
            if (!Directory.Exists(dir)) return list.ToArray();
            foreach (string file in Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal))
            {
                T asset = LoadFile(file, typeof(T)) as T;
                if (asset != null) list.Add(asset);
            }
            return list.ToArray();
        }

        /// <summary>
        /// Does nothing here, whereas Unity frees the asset's memory so that a later Load reads it
        /// again.
        /// </summary>
        public static void UnloadAsset(Object asset) { }
        /// <summary>
        /// Completes at once and frees nothing, whereas Unity's operation runs over later frames
        /// and drops assets nothing refers to.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { AsyncOperation op = new AsyncOperation(); op.isDone_ = true; op.progress_ = 1; return op; }

        static Object LoadFile(string file, Type type)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            string key = file + "|" + KindOf(ext, type);
            Object asset;
            if (cache.TryGetValue(key, out asset) && !asset.destroyed) return type.IsInstanceOfType(asset) ? asset : null;
            string name = Path.GetFileNameWithoutExtension(file);
            if (ext == ".prefab") asset = PrefabLoader.Load(File.ReadAllText(file), type);
            else if (TextExt.Contains(ext)) asset = new TextAsset { text_ = File.ReadAllText(file) };
            else if (ImageExt.Contains(ext)) asset = typeof(Sprite).IsAssignableFrom(type) ? (Object)new Sprite() : new Texture2D();
            else if (AudioExt.Contains(ext)) asset = new AudioClip();
            if (asset == null) return null;
            asset.name = name;
            cache[key] = asset;
            if (!type.IsInstanceOfType(asset))
            {
                GameObject go = asset as GameObject;
                return go != null && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
            }
            return asset;
        }
        static string KindOf(string ext, Type type) { return ImageExt.Contains(ext) && typeof(Sprite).IsAssignableFrom(type) ? "sprite" : ""; }

        /// <summary>A blank asset or detached object standing for a reference wired in the editor.</summary>
        internal static object Placeholder(Type type, string name)
        {
            if (type == typeof(GameObject)) return new GameObject(name, true, typeof(Transform));
            if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = new GameObject(name, true, type == typeof(RectTransform) ? typeof(RectTransform) : typeof(Transform));
                if (typeof(Transform).IsAssignableFrom(type)) return go.transform;
                if (type.IsAbstract) return null;
                return go.AddComponentSilently(type);
            }
            if (typeof(Object).IsAssignableFrom(type) && !type.IsAbstract && type != typeof(Object))
            {
                Object o = (Object)Activator.CreateInstance(type, true);
                o.name = name;
                return o;
            }
            return null;
        }
    }

    /// <summary>Reads a prefab file into an asset GameObject tree.</summary>
    internal static class PrefabLoader
    {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static Type FindType(string name)
        {
            Type t;
            if (types.TryGetValue(name, out t)) return t;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] all;
                try { all = a.GetTypes(); } catch (ReflectionTypeLoadException e) { all = e.Types.Where(x => x != null).ToArray(); }
                t = all.FirstOrDefault(x => x.FullName == name) ?? all.FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x));
                if (t != null) break;
            }
            if (t == null) throw new InvalidDataException("prefab names an unknown component " + name);
            types[name] = t;
            return t;
        }

        internal static Object Load(string json, Type type)
        {
            using (JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
            {
                List<Action> wiring = new List<Action>();
                GameObject root = Build(doc.RootElement, null, wiring);
                foreach (Action a in wiring) a();
                return root;
            }
        }

        static GameObject Build(JsonElement e, Transform parent, List<Action> wiring)
        {
            JsonElement comps;
            bool hasComps = e.TryGetProperty("components", out comps);
            bool rect = hasComps && comps.TryGetProperty("RectTransform", out _);
            string name = e.TryGetProperty("name", out JsonElement n) ? n.GetString() : "GameObject";
            GameObject go = new GameObject(name, true, rect ? typeof(RectTransform) : typeof(Transform));
            if (parent != null) go.transform.SetParent(parent, false);
            if (e.TryGetProperty("active", out JsonElement act)) go.activeSelf_ = act.GetBoolean();
            if (hasComps)
                foreach (JsonProperty p in comps.EnumerateObject())
                {
                    Type t = FindType(p.Name);
                    Component c = typeof(Transform).IsAssignableFrom(t) ? go.transform : go.GetComponent(t) ?? go.AddComponentSilently(t);
                    JsonElement values = p.Value;
                    wiring.Add(() => Fill(c, values, go.transform.root));
                }
            if (e.TryGetProperty("children", out JsonElement kids))
                foreach (JsonElement k in kids.EnumerateArray()) Build(k, go.transform, wiring);
            return go;
        }

        internal static bool Serialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField));
        }

        internal static IEnumerable<FieldInfo> Fields(Type t)
        {
            for (; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        static void Fill(object target, JsonElement values, Transform root)
        {
            Type t = target.GetType();
            HashSet<string> given = new HashSet<string>();
            foreach (JsonProperty p in values.EnumerateObject())
            {
                given.Add(p.Name);
                FieldInfo f = Fields(t).FirstOrDefault(x => x.Name == p.Name);
                if (f != null) { f.SetValue(target, Convert(p.Value, f.FieldType, root, p.Name)); continue; }
                PropertyInfo prop = t.GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public);
                if (prop == null || !prop.CanWrite) throw new InvalidDataException(t.Name + " has no field " + p.Name);
                prop.SetValue(target, Convert(p.Value, prop.PropertyType, root, p.Name));
            }
            if (!(target is Component)) return;
            foreach (FieldInfo f in Fields(t))
            {
                if (given.Contains(f.Name) || !Serialized(f) || f.IsDefined(typeof(HideInInspector))) continue;
                // A serialized reference the prefab file leaves unset gets a blank placeholder
                // here, whereas in Unity such a field on a loaded prefab stays null.
                if (typeof(Object).IsAssignableFrom(f.FieldType) && f.GetValue(target) as Object == null)
                    f.SetValue(target, Resources.Placeholder(f.FieldType, f.Name));
            }
        }

        static object Convert(JsonElement v, Type type, Transform root, string name)
        {
            if (v.ValueKind == JsonValueKind.Null) return null;
            if (type == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (type.IsEnum) return v.ValueKind == JsonValueKind.Number ? Enum.ToObject(type, v.GetInt32()) : Enum.Parse(type, v.GetString());
            if (type == typeof(bool)) return v.GetBoolean();
            if (type.IsPrimitive) return System.Convert.ChangeType(v.GetDouble(), type);
            if (type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Color) || type == typeof(Color32) || type == typeof(Quaternion) || type == typeof(Rect))
            {
                float[] a = v.EnumerateArray().Select(x => (float)x.GetDouble()).ToArray();
                float At(int i, float d) { return i < a.Length ? a[i] : d; }
                if (type == typeof(Vector2)) return new Vector2(At(0, 0), At(1, 0));
                if (type == typeof(Vector3)) return new Vector3(At(0, 0), At(1, 0), At(2, 0));
                if (type == typeof(Quaternion)) return Quaternion.Euler(At(0, 0), At(1, 0), At(2, 0));
                if (type == typeof(Rect)) return new Rect(At(0, 0), At(1, 0), At(2, 0), At(3, 0));
                Color c = new Color(At(0, 1), At(1, 1), At(2, 1), At(3, 1));
                return type == typeof(Color) ? (object)c : (Color32)c;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (v.ValueKind == JsonValueKind.Object) return Resources.Placeholder(type, v.TryGetProperty("name", out JsonElement pn) ? pn.GetString() : name);
                string path = v.GetString();
                if (path.StartsWith("@")) return Resources.Load(path.Substring(1), type);
                Transform t = path == "" || path == "." ? root : root.FindChild(path);
                if (t == null && path.StartsWith(root.name + "/")) t = root.FindChild(path.Substring(root.name.Length + 1));
                if (t == null) throw new InvalidDataException("prefab path not found: " + path);
                if (type == typeof(GameObject)) return t.gameObject;
                return t.gameObject.GetComponent(type);
            }
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type el = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                List<object> items = v.EnumerateArray().Select(x => Convert(x, el, root, name)).ToList();
                if (type.IsArray)
                {
                    Array arr = Array.CreateInstance(el, items.Count);
                    for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i);
                    return arr;
                }
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object o in items) list.Add(o);
                return list;
            }
            object obj = Activator.CreateInstance(type, true);
            Fill(obj, v, root);
            return obj;
        }
    }

    /// <summary>Instantiate: copies a tree; references into the copied tree point at the copies.</summary>
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent) { return Clone(original, parent, null, null); }
        /// <summary>
        /// The parent argument is never used, so the copy is not placed under it, whereas Unity's
        /// Instantiate with a parent attaches the copy there.
        /// </summary>
        internal static Object Clone(Object original, Transform parent, Vector3? pos, Quaternion? rot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
            if (srcGo == null)
            {
                // An asset that is not part of a GameObject tree becomes a blank new instance with
                // only its name changed, whereas Unity copies the object's serialized data into
                // the clone.
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone = null;
            Engine.Build(() =>
            {
                clone = CopyTree(srcGo, map);
                clone.name = srcGo.name + "(Clone)";
                foreach (KeyValuePair<object, object> kv in map.ToArray())
                    if (kv.Key is Component && !(kv.Key is Transform)) CopyFields(kv.Key, kv.Value, map);
                Transform ct = clone.transform, st = srcGo.transform;
                ct.localPosition = st.localPosition; ct.localRotation = st.localRotation; ct.localScale = st.localScale;
                if (pos.HasValue) ct.position = pos.Value;
                if (rot.HasValue) ct.rotation = rot.Value;
            });
            if (original is GameObject) return clone;
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(src.name, false, src.transform.GetType());
            go.activeSelf_ = src.activeSelf_;
            go.layer = src.layer; go.isStatic = src.isStatic;
            map[src] = go;
            map[src.transform] = go.transform;
            CopyTransform(src.transform, go.transform);
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component copy = go.AddComponentSilently(c.GetType());
                if (c is Behaviour) ((Behaviour)copy).SetEnabledSilently(((Behaviour)c).enabled);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.children)
            {
                GameObject cc = CopyTree(child.go, map);
                Engine.roots.Remove(cc);
                cc.transform.parent_ = go.transform;
                go.transform.children.Add(cc.transform);
            }
            return go;
        }

        static void CopyTransform(Transform s, Transform d)
        {
            d.localPosition = s.localPosition; d.localRotation = s.localRotation; d.localScale = s.localScale;
            RectTransform rs = s as RectTransform, rd = d as RectTransform;
            if (rs != null && rd != null) { rd.sizeDelta = rs.sizeDelta; rd.anchorMin = rs.anchorMin; rd.anchorMax = rs.anchorMax; }
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in PrefabLoader.Fields(src.GetType()))
            {
                if (!PrefabLoader.Serialized(f)) continue;
                object v = f.GetValue(src);
                if (CanCopy(f.FieldType)) f.SetValue(dst, Copy(v, map));
            }
        }

        static bool CanCopy(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return CanCopy(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return CanCopy(t.GetGenericArguments()[0]);
            return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);
        }

        static object Copy(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            Type t = v.GetType();
            if (v is Object) { object m; return map.TryGetValue(v, out m) ? m : v; }
            if (t.IsValueType || v is string) return v;
            if (v is Array)
            {
                Array a = (Array)v, b = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) b.SetValue(Copy(a.GetValue(i), map), i);
                return b;
            }
            if (v is IList)
            {
                IList l = (IList)Activator.CreateInstance(t);
                foreach (object o in (IList)v) l.Add(Copy(o, map));
                return l;
            }
            object copy = Activator.CreateInstance(t, true);
            foreach (FieldInfo f in PrefabLoader.Fields(t))
                if (PrefabLoader.Serialized(f) && CanCopy(f.FieldType)) f.SetValue(copy, Copy(f.GetValue(v), map));
            return copy;
        }
    }
}
