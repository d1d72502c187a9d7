// Stand-in for Unity's engine: Resources (data files under <output>/Resources, prefab descriptions) and TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        string textField;
        byte[] bytesField;

        public TextAsset() : this("") { }
        public TextAsset(string text) { textField = text; }
        internal TextAsset(byte[] bytes) { bytesField = bytes; }

        public string text { get { return textField ?? Encoding.UTF8.GetString(bytesField); } }
        public override string ToString() { return text; }
    }

    public static class Resources
    {
        static readonly string[] textExtensions = { ".txt", ".xml", ".csv", ".bytes", ".json" };
        static Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static JsonSerializer serializer;

        /// <summary>
        /// Assets are read at run time from a Resources folder beside the program, as .json
        /// descriptions or as text files, unlike Unity, which loads assets that were packed into
        /// the build from the project's Resources folders.
        /// </summary>
        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type type)
        {
            Object asset = null;
            try
            {
                asset = LoadFile(path, type);
            }
            catch (Exception e)
            {
                Debug.LogError("Resources.Load(\"" + path + "\"): " + e.Message);
            }
            // A missing Sprite, Texture, Texture2D, Material, Shader or AudioClip gives a blank
            // placeholder, cached by type and path so that repeated loads return the same one,
            // unlike Unity, which returns null for a path with no asset.
            if (asset == null && Serializer.IsArt(type))
            {
                string key = "art:" + type.Name + ":" + path;
                if (!cache.TryGetValue(key, out asset)) cache[key] = asset = Serializer.Placeholder(type, Path.GetFileName(path));
            }
            return asset;
        }

        internal static void Reset() { cache.Clear(); }

        static Object LoadFile(string path, Type type)
        {
            string file = Path.Combine(Root, path);
            string json = file + ".json";
            if (type == typeof(TextAsset) || (type == typeof(Object) && !File.Exists(json)))
            {
                string found = textExtensions.Select(e => file + e).FirstOrDefault(File.Exists);
                if (found == null) return null;
                TextAsset t = found.EndsWith(".bytes") ? new TextAsset(File.ReadAllBytes(found)) : new TextAsset(File.ReadAllText(found));
                t.name = Path.GetFileName(path);
                return t;
            }
            if (!File.Exists(json)) return null;
            Object asset;
            if (!cache.TryGetValue(path, out asset))
            {
                JObject data = JObject.Parse(File.ReadAllText(json));
                if (data["prefab"] != null)
                {
                    asset = BuildTemplate(data["prefab"]);
                }
                else
                {
                    // a ScriptableObject: of the asked type, or of the type named by "$type"
                    Type soType = data["$type"] != null ? Serializer.FindType((string)data["$type"]) : type;
                    if (soType == null || soType.IsAbstract || !typeof(ScriptableObject).IsAssignableFrom(soType))
                    {
                        return type.IsAssignableFrom(typeof(TextAsset)) ? new TextAsset(File.ReadAllText(json)) { name = Path.GetFileName(path) } : null;
                    }
                    asset = ScriptableObject.Create(soType, so => Populate(data, so));
                }
                asset.name = Path.GetFileName(path);
                cache[path] = asset;
            }
            if (type.IsInstanceOfType(asset)) return asset;
            GameObject go = asset as GameObject;
            return go != null && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
        }

        static void Populate(JToken data, object target)
        {
            if (serializer == null)
            {
                serializer = JsonSerializer.Create(new JsonSerializerSettings
                {
                    ContractResolver = new UnityContractResolver(),
                    ObjectCreationHandling = ObjectCreationHandling.Replace,
                    Converters = { new AssetReferenceConverter() }
                });
            }
            using (JsonReader reader = data.CreateReader()) serializer.Populate(reader, target);
        }

        // The template is inactive and in no scene; Instantiate makes live copies of it
        static GameObject BuildTemplate(JToken node)
        {
            bool was = GameObject.buildingTemplate;
            GameObject.buildingTemplate = true;
            try { return BuildNode(node, null); }
            finally { GameObject.buildingTemplate = was; }
        }

        static GameObject BuildNode(JToken node, Transform parent)
        {
            GameObject go = new GameObject((string)node["name"] ?? "GameObject");
            if (node["tag"] != null) go.tag = (string)node["tag"];
            if (node["layer"] != null) go.layer = (int)node["layer"];
            if (node["active"] != null) go.SetActiveRaw((bool)node["active"]);
            if (parent != null) go.transform.SetParent(parent, false);
            foreach (JToken c in node["components"] ?? new JArray())
            {
                Type t = Serializer.FindType((string)c["type"]);
                if (t == null || !typeof(Component).IsAssignableFrom(t))
                {
                    Debug.LogError("Prefab " + go.name + ": unknown component type " + c["type"]);
                    continue;
                }
                Component comp = go.components.FirstOrDefault(x => x.GetType() == t) ?? go.AddComponent(t);
                try
                {
                    if (c["fields"] != null) Populate(c["fields"], comp);
                }
                catch (Exception e)
                {
                    Debug.LogError("Prefab " + go.name + ", " + t.Name + ": " + e.Message);
                }
            }
            foreach (JToken child in node["children"] ?? new JArray()) BuildNode(child, go.transform);
            return go;
        }

        // Serialized fields (public or [SerializeField]); for the stand-in's own types also settable properties
        class UnityContractResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                List<MemberInfo> list = new List<MemberInfo>();
                const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
                {
                    bool game = Serializer.IsGameType(t);
                    foreach (FieldInfo f in t.GetFields(flags))
                    {
                        if (game ? Serializer.IsSerialized(f) : f.IsPublic && !f.IsInitOnly) list.Add(f);
                    }
                    foreach (PropertyInfo p in t.GetProperties(flags))
                    {
                        if (p.GetIndexParameters().Length > 0 || p.GetSetMethod(true) == null) continue;
                        if (game ? p.IsDefined(typeof(SerializeField), false) : p.GetSetMethod() != null) list.Add(p);
                    }
                }
                return list.GroupBy(m => m.Name).Select(g => g.First()).ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Writable = true;
                p.Readable = true;
                return p;
            }

            protected override JsonContract CreateContract(Type objectType)
            {
                // Transform is IEnumerable, but is filled as an object
                return typeof(Object).IsAssignableFrom(objectType) ? CreateObjectContract(objectType) : base.CreateContract(objectType);
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract c = base.CreateObjectContract(objectType);
                if (Serializer.IsGameType(objectType)) c.OnDeserializedCallbacks.Add((o, ctx) => Serializer.ApplyDefaults(o));
                return c;
            }
        }

        // A string where a UnityEngine.Object is expected is loaded by that Resources path
        class AssetReferenceConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) { return typeof(Object).IsAssignableFrom(objectType); }
            public override bool CanWrite { get { return false; } }
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) { throw new NotSupportedException(); }
            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                JToken token = JToken.Load(reader);
                if (token.Type != JTokenType.String) return null;
                return Load((string)token, objectType);
            }
        }
    }
}
