// Stand-in for UnityEngine's Resources (prefabs and assets from JSON descriptions), the copying that
// Object.Instantiate does, and PlayerPrefs (kept in a JSON file).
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
    /// <summary>
    /// Loads assets from JSON files in a Resources folder beside the program, not from packed
    /// assets. PrefabBuilder turns a description into an inactive-root prefab or a
    /// ScriptableObject, queueing every field write until Finish, so references between described
    /// objects resolve. Cloner does Instantiate's copying. PlayerPrefs lives in a JSON file.
    /// </summary>
    public static class Resources
    {
        internal static readonly Dictionary<(Type, string), Object> Cache = new Dictionary<(Type, string), Object>();

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type type)
        {
            if (typeof(Component).IsAssignableFrom(type))
            {
                return Load<GameObject>(path)?.GetComponent(type);
            }
            if (!Cache.TryGetValue((type, path), out var asset))
            {
                Cache[(type, path)] = asset = Create(path, type);
            }
            return asset;
        }

        private static Object Create(string path, Type type)
        {
            // Sprites and audio clips are empty placeholders named by their path and are made even
            // where no such asset exists, so this never returns null for them, while Unity gives
            // null for a missing path.
            if (type == typeof(Sprite) || type == typeof(AudioClip))
            {
                var placeholder = (Object)Activator.CreateInstance(type, true);
                placeholder.name = path;
                return placeholder;
            }
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(file))
            {
                return null;
            }
            var text = File.ReadAllText(file);
            if (type == typeof(TextAsset))
            {
                return new TextAsset(text) { name = Path.GetFileName(path) };
            }
            var builder = new PrefabBuilder(path);
            Object result;
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                result = ScriptableObject.CreateInstance(type);
                builder.Fill(result, JObject.Parse(text), null, "", new List<Type>());
            }
            else if (type == typeof(GameObject))
            {
                result = builder.Build(Path.GetFileName(path), JObject.Parse(text), null, new List<Type>());
            }
            else
            {
                return null;
            }
            builder.Finish();
            result.name = Path.GetFileName(path);
            return result;
        }
    }

    /// <summary>Builds a prefab or asset from its JSON description.</summary>
    internal sealed class PrefabBuilder
    {
        private static readonly object Skip = new object();
        private readonly string _path;
        private readonly List<Action> _fills = new List<Action>();

        internal PrefabBuilder(string path)
        {
            _path = path;
        }

        internal void Finish() => _fills.ForEach(f => f());

        internal GameObject Build(string name, JObject json, Transform parent, List<Type> chain)
        {
            var go = new GameObject(name, true);
            go.transform.Attach(parent);
            go._active = (bool?)json["active"] ?? true;
            foreach (var p in Properties(json, "children", go))
            {
                Build(p.Name, p.Value as JObject ?? throw Error(go, p.Name, "a child must be an object"), go.transform, chain);
            }
            foreach (var p in Properties(json, "components", go))
            {
                var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(p.Name)).FirstOrDefault(t => t != null)
                    ?? throw Error(go, p.Name, "no such component type");
                var c = go.GetComponent(type) ?? go.AddComponent(type, false);
                Fill(c, p.Value as JObject, go, "", chain.Append(type).ToList());
            }
            foreach (var key in json.Properties().Select(p => p.Name).Except(new[] { "active", "children", "components" }))
            {
                throw Error(go, key, "unknown key");
            }
            return go;
        }

        internal void Fill(object target, JObject json, GameObject owner, string prefix, List<Type> chain)
        {
            var type = target.GetType();
            var fields = Cloner.Fields(type);
            foreach (var p in json?.Properties() ?? Enumerable.Empty<JProperty>())
            {
                if (fields.All(f => f.Name != p.Name))
                {
                    var prop = type.GetProperty(p.Name, BindingFlags.Public | BindingFlags.Instance);
                    if (prop == null || !prop.CanWrite)
                    {
                        throw Error(owner, prefix + p.Name, "no such field on " + type.FullName);
                    }
                    Set(Read(p.Value, true, prop.PropertyType, owner, prefix + p.Name, chain), v => prop.SetValue(target, v));
                }
            }
            foreach (var f in fields)
            {
                JToken token = null;
                bool given = json != null && json.TryGetValue(f.Name, out token);
                if (given || !f.FieldType.IsValueType && f.GetValue(target) == null)
                {
                    Set(Read(token, given, f.FieldType, owner, prefix + f.Name, chain), v => f.SetValue(target, v));
                }
            }
        }

        private void Set(object value, Action<object> set)
        {
            if (value != Skip)
            {
                _fills.Add(() => set(value));
            }
        }

        private object Read(JToken token, bool given, Type type, GameObject owner, string name, List<Type> chain)
        {
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                return ReadObject(token, given, type, owner, name, chain);
            }
            if (given && token.Type == JTokenType.Null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            var element = type.IsArray ? type.GetElementType()
                : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
            if (element != null)
            {
                if (given && !(token is JArray))
                {
                    throw Error(owner, name, "expected an array");
                }
                var items = given ? token.Select((t, i) => Read(t, true, element, owner, name + "[" + i + "]", chain)).ToList() : new List<object>();
                var list = type.IsArray ? Array.CreateInstance(element, items.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < items.Count; i++)
                {
                    if (type.IsArray)
                    {
                        list[i] = items[i];
                    }
                    else
                    {
                        list.Add(items[i]);
                    }
                }
                return list;
            }
            bool plainClass = type.IsClass && !type.IsAbstract && type != typeof(string) && !typeof(Object).IsAssignableFrom(type)
                && !typeof(Delegate).IsAssignableFrom(type) && !typeof(IDictionary).IsAssignableFrom(type) && !typeof(UnityEventBase).IsAssignableFrom(type);
            if (!given)
            {
                if (type == typeof(string))
                {
                    return "";
                }
                if (!plainClass || !type.IsSerializable || chain.Contains(type))
                {
                    return Skip;
                }
                var blank = Activator.CreateInstance(type, true);
                Fill(blank, null, owner, name + ".", chain.Append(type).ToList());
                return blank;
            }
            try
            {
                if (type.IsEnum)
                {
                    return token.Type == JTokenType.String ? Enum.Parse(type, (string)token, true) : Enum.ToObject(type, (long)token);
                }
                if (type.IsPrimitive || type == typeof(string))
                {
                    return token.ToObject(type);
                }
                if (type == typeof(Color))
                {
                    var hex = ((string)token).TrimStart('#');
                    uint v = Convert.ToUInt32(hex, 16);
                    v = hex.Length == 6 ? v << 8 | 0xFF : v;
                    return new Color((v >> 24) / 255f, (v >> 16 & 255) / 255f, (v >> 8 & 255) / 255f, (v & 255) / 255f);
                }
                if (typeof(Object).IsAssignableFrom(type) && token.Type == JTokenType.String)
                {
                    return Resources.Load((string)token, type) ?? throw Error(owner, name, "no asset " + token);
                }
                if (typeof(IDictionary).IsAssignableFrom(type) && type.IsGenericType && type.GetGenericArguments()[0] == typeof(string) && token is JObject d)
                {
                    var dict = (IDictionary)Activator.CreateInstance(type);
                    foreach (var p in d.Properties())
                    {
                        dict[p.Name] = Read(p.Value, true, type.GetGenericArguments()[1], owner, name + "." + p.Name, chain);
                    }
                    return dict;
                }
                if (plainClass && token is JObject o)
                {
                    var instance = Activator.CreateInstance(type, true);
                    Fill(instance, o, owner, name + ".", chain);
                    return instance;
                }
            }
            catch (Exception e) when (!(e is InvalidDataException))
            {
                throw Error(owner, name, e.Message);
            }
            throw Error(owner, name, "cannot map " + token.Type + " to " + type.FullName);
        }

        private object ReadObject(JToken token, bool given, Type type, GameObject owner, string name, List<Type> chain)
        {
            if (given && token.Type == JTokenType.Null)
            {
                return null;
            }
            if (owner == null)
            {
                return given ? throw Error(null, name, "objects can only be described inside a prefab") : Skip;
            }
            GameObject child;
            if (given && token.Type == JTokenType.String)
            {
                child = Descendant(owner.transform, (string)token)?.gameObject ?? throw Error(owner, name, "no described object " + token);
            }
            else if (given)
            {
                child = Build(name, token as JObject ?? throw Error(owner, name, "expected an object description"), owner.transform, chain);
            }
            else
            {
                child = Descendant(owner.transform, name)?.gameObject;
                if (child == null && chain.Contains(type))
                {
                    return Skip;
                }
                child ??= Build(name, new JObject(), owner.transform, chain);
            }
            if (type == typeof(GameObject))
            {
                return child;
            }
            var component = child.GetComponent(type);
            if (component == null)
            {
                if (type.IsAbstract)
                {
                    throw Error(owner, name, "describe the object: its type " + type.FullName + " is abstract");
                }
                component = child.AddComponent(type, false);
                Fill(component, null, child, "", chain.Append(type).ToList());
            }
            return component;
        }

        /// <summary>A left-out field, or one given as a name, links to the nearest described descendant of its name.</summary>
        private static Transform Descendant(Transform t, string name) =>
            t._children.Find(c => c.name == name) ?? t._children.Select(c => Descendant(c, name)).FirstOrDefault(d => d != null);

        private IEnumerable<JProperty> Properties(JObject json, string key, GameObject go)
        {
            var token = json[key];
            return token == null ? Enumerable.Empty<JProperty>() : (token as JObject ?? throw Error(go, key, "must be an object")).Properties();
        }

        private Exception Error(GameObject go, string field, string message)
        {
            var where = "";
            for (var t = go?.transform; t != null; t = t.parent)
            {
                where = t.name + "/" + where;
            }
            return new InvalidDataException("Resources/" + _path + ".json: " + where + field + ": " + message);
        }
    }

    /// <summary>The copying of Object.Instantiate: serialized fields, references remapped into the copy.</summary>
    internal static class Cloner
    {
        private static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] Fields(Type type)
        {
            if (!_fields.TryGetValue(type, out var fields))
            {
                var list = new List<FieldInfo>();
                for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
                {
                    list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField)))));
                }
                _fields[type] = fields = list.ToArray();
            }
            return fields;
        }

        internal static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = CloneTree(source, map);
            foreach (var pair in map.ToList())
            {
                CopyFields(pair.Key, pair.Value, map);
            }
            return copy;
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, false) { _active = source._active };
            map[source] = go;
            foreach (var c in source._components)
            {
                map[c] = c is Transform ? go.transform : go.AddRaw(c.GetType());
            }
            foreach (var child in source.transform._children)
            {
                CloneTree(child.gameObject, map).transform.Attach(go.transform);
            }
            return go;
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(from.GetType()))
            {
                if (Copy(f.GetValue(from), f.FieldType, map, out var value))
                {
                    f.SetValue(to, value);
                }
            }
        }

        private static bool Copy(object value, Type type, Dictionary<Object, Object> map, out object copy)
        {
            copy = value;
            // A UnityEvent field always gets a fresh empty event, so listeners set in the
            // inspector are lost, while Unity's Instantiate copies its persistent listeners.
            if (typeof(UnityEventBase).IsAssignableFrom(type))
            {
                copy = Activator.CreateInstance(value?.GetType() ?? type, true);
                return true;
            }
            if (!typeof(Object).IsAssignableFrom(type) && (type.IsAbstract || type.IsInterface || typeof(Delegate).IsAssignableFrom(type)
                || !type.IsValueType && !type.IsSerializable))
            {
                return false;
            }
            // A null plain-class field stays null in the copy, while Unity's serializer gives such
            // fields a new instance.
            if (value == null || value is string || type.IsValueType)
            {
                return true;
            }
            if (value is Object o)
            {
                copy = map.TryGetValue(o, out var mapped) ? mapped : o;
                return true;
            }
            if (value is Array array)
            {
                var element = type.GetElementType();
                var a = Array.CreateInstance(element, array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    a.SetValue(Copy(array.GetValue(i), element, map, out var item) ? item : null, i);
                }
                copy = a;
                return true;
            }
            // The copy keeps the value's runtime type, so a subclass stored in a base-class field
            // stays a subclass; Unity, without SerializeReference, serializes by the field's
            // declared type.
            var clone = Activator.CreateInstance(value.GetType(), true);
            if (value is IList list)
            {
                var element = type.IsGenericType ? type.GetGenericArguments()[0] : typeof(object);
                foreach (var item in list)
                {
                    ((IList)clone).Add(Copy(item, element, map, out var c) ? c : null);
                }
            }
            else if (value is IDictionary dict)
            {
                // Dictionaries are copied with their values shared, not cloned, while Unity does
                // not serialize dictionaries at all.
                foreach (DictionaryEntry e in dict)
                {
                    ((IDictionary)clone)[e.Key] = e.Value;
                }
            }
            else
            {
                CopyFields(value, clone, map);
            }
            copy = clone;
            return true;
        }
    }

    public static class PlayerPrefs
    {
        private static JObject _prefs;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "prefs.json");
        private static JObject Prefs => _prefs ??= File.Exists(FilePath) ? JObject.Parse(File.ReadAllText(FilePath)) : new JObject();

        internal static void Load() => _prefs = null;

        public static int GetInt(string key, int defaultValue) => Prefs[key]?.Type == JTokenType.Integer ? (int)Prefs[key] : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Prefs[key]?.Type == JTokenType.String ? (string)Prefs[key] : defaultValue;

        public static void SetInt(string key, int value) => Change(p => p[key] = value);
        public static void SetString(string key, string value) => Change(p => p[key] = value);
        public static void DeleteKey(string key) => Change(p => p.Remove(key));

        /// <summary>
        /// Every change writes the whole file at once, while Unity writes to its own storage on
        /// Save or on quit.
        /// </summary>
        private static void Change(Action<JObject> change)
        {
            change(Prefs);
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, Prefs.ToString());
        }
    }
}
