// Stand-in for Unity's engine: serialized-field defaults, scene reference filling and Instantiate's copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serializer
    {
        const int FillDepth = 4;
        /// <summary>
        /// Nested [Serializable] classes get defaults, are filled and are copied only to about this
        /// depth, while Unity's serializer stops at a depth of 10.
        /// </summary>
        const int NestDepth = 7;
        const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static Dictionary<Assembly, bool> gameAssemblies = new Dictionary<Assembly, bool>();
        static readonly string[] artTypes = { "Sprite", "Texture", "Texture2D", "Material", "Shader", "AudioClip" };

        // The game's own types: their assembly references the stand-in
        internal static bool IsGameType(Type t)
        {
            Assembly a = t.Assembly;
            bool game;
            if (!gameAssemblies.TryGetValue(a, out game))
            {
                game = a.GetReferencedAssemblies().Any(n => n.Name == "Stubs");
                gameAssemblies[a] = game;
            }
            return game;
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute), false)
                && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));
        }

        // Serialized fields of a game type, base classes included
        internal static FieldInfo[] Fields(Type type)
        {
            FieldInfo[] fields;
            if (!fieldCache.TryGetValue(type, out fields))
            {
                List<FieldInfo> list = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(object) && IsGameType(t); t = t.BaseType)
                {
                    list.AddRange(t.GetFields(Declared).Where(IsSerialized));
                }
                fieldCache[type] = fields = list.ToArray();
            }
            return fields;
        }

        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && (IsGameType(t) || t.Assembly == typeof(Object).Assembly) && !typeof(Object).IsAssignableFrom(t)
                && t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(Type.EmptyTypes) != null;
        }
        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        // By full or simple name, the game's and the stand-in's assemblies first
        internal static Type FindType(string name)
        {
            Assembly[] all = AppDomain.CurrentDomain.GetAssemblies()
                .OrderBy(a => a == typeof(Object).Assembly || a.GetReferencedAssemblies().Any(n => n.Name == "Stubs") ? 0 : 1).ToArray();
            foreach (Assembly a in all)
            {
                Type t = a.GetType(name, false);
                if (t != null) return t;
            }
            foreach (Assembly a in all)
            {
                Type[] types;
                try { types = a.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
                Type t = types.FirstOrDefault(x => x.Name == name);
                if (t != null) return t;
            }
            return null;
        }

        // As Unity's serializer: null strings become "", arrays and Lists empty, [Serializable] classes new
        internal static void ApplyDefaults(object obj) { ApplyDefaults(obj, 0); }
        static void ApplyDefaults(object obj, int depth)
        {
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                if (f.GetValue(obj) != null) continue;
                Type ft = f.FieldType;
                object v = null;
                if (ft == typeof(string)) v = "";
                else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
                else if (IsList(ft)) v = Activator.CreateInstance(ft);
                else if (depth < NestDepth && IsSerializableClass(ft))
                {
                    v = Activator.CreateInstance(ft);
                    ApplyDefaults(v, depth + 1);
                }
                if (v != null) f.SetValue(obj, v);
            }
        }

        // A scene built or a prefab instantiated: null serialized references are filled
        internal static void FillReferences(List<Component> components)
        {
            // Unlike Unity, which leaves an unassigned reference null, each null serialized field
            // typed more narrowly than Object is filled. A game component is first looked up in
            // the owner's hierarchy and then among all live objects. Otherwise the component is
            // added to a new child GameObject, up to FillDepth levels of such children. A
            // GameObject field gets a new child, a ScriptableObject field gets a new instance, and
            // other asset fields get a blank placeholder.
            foreach (Component c in components)
            {
                if (!c.destroyed && c is MonoBehaviour && IsGameType(c.GetType())) Fill(c, c, 0, 0);
            }
        }

        static void Fill(object obj, Component owner, int depth, int nest)
        {
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                object value = f.GetValue(obj);
                Type ft = f.FieldType;
                if (value == null && typeof(Object).IsAssignableFrom(ft) && ft != typeof(Object))
                {
                    Object made = Make(ft, f.Name, owner, depth);
                    if (made != null) f.SetValue(obj, made);
                }
                else if (value != null && nest < NestDepth && IsSerializableClass(ft))
                {
                    Fill(value, owner, depth, nest + 1);
                }
                else if (nest < NestDepth && ft.IsValueType && !ft.IsEnum && IsGameType(ft) && ft.IsDefined(typeof(SerializableAttribute), false))
                {
                    // a [Serializable] struct of the game's: filled in the boxed copy, stored back
                    Fill(value, owner, depth, nest + 1);
                    f.SetValue(obj, value);
                }
            }
        }

        static Object Make(Type ft, string name, Component owner, int depth)
        {
            if (typeof(Component).IsAssignableFrom(ft))
            {
                if (IsGameType(ft))
                {
                    // the owner's own hierarchy first, then the scenes
                    Component existing = owner.transform.root.gameObject.GetComponentsInChildren(ft, true).FirstOrDefault(c => c != owner)
                        ?? GameObject.all.Where(g => !g.destroyed).SelectMany(g => g.components).FirstOrDefault(c => c != owner && ft.IsInstanceOfType(c));
                    if (existing != null) return existing;
                }
                if (depth >= FillDepth || ft.IsAbstract) return null;
                GameObject child = Child(name, owner);
                Component comp = child.AddComponent(ft);
                foreach (Component c in child.components.ToArray())
                {
                    if (c is MonoBehaviour && IsGameType(c.GetType())) Fill(c, c, depth + 1, 0);
                }
                return comp;
            }
            if (ft == typeof(GameObject)) return depth < FillDepth ? Child(name, owner) : null;
            if (typeof(ScriptableObject).IsAssignableFrom(ft))
            {
                if (ft.IsAbstract) return null;
                ScriptableObject so = ScriptableObject.CreateInstance(ft);
                so.name = name;
                return so;
            }
            return Placeholder(ft, name);
        }

        static GameObject Child(string name, Component owner)
        {
            GameObject child = new GameObject(name);
            if (owner.transform is RectTransform) child.AddComponent(typeof(RectTransform));
            child.transform.SetParent(owner.transform, false);
            return child;
        }

        // A blank asset (Sprite, Texture2D, Material, AudioClip ...) or null
        internal static Object Placeholder(Type t, string name)
        {
            if (t.IsAbstract || !typeof(Object).IsAssignableFrom(t) || typeof(Component).IsAssignableFrom(t)
                || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
            {
                return null;
            }
            Object o = (Object)Activator.CreateInstance(t, true);
            o.name = name;
            return o;
        }
        internal static bool IsArt(Type t) { return !IsGameType(t) && artTypes.Contains(t.Name); }

        static readonly object Skip = new object();

        // Object.Instantiate
        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<Object, Object>(), original.GetType(), typeof(Object));
                copy.name = original.name + "(Clone)";
                if (copy is ScriptableObject)
                {
                    EngineLoop.Call(copy, "Awake");
                    EngineLoop.Call(copy, "OnEnable");
                }
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = null;
            EngineLoop.Deferred(() =>
            {
                clone = CloneTree(source, map);
                foreach (KeyValuePair<Object, Object> p in map.ToList())
                {
                    if (p.Key is Component && !(p.Key is Transform)) CopyFields(p.Key, p.Value, map, p.Key.GetType(), typeof(Component));
                }
                clone.name = source.name + "(Clone)";
                if (parent != null) clone.transform.SetParent(parent, worldStays);
                if (position.HasValue)
                {
                    clone.transform.position = position.Value;
                    clone.transform.rotation = rotation.Value;
                }
            }, FillReferences);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(src.name);
            g.SetActiveRaw(src.activeSelf);
            g.tag = src.tag;
            g.layer = src.layer;
            map[src] = g;
            if (src.transform is RectTransform)
            {
                g.AddComponent(typeof(RectTransform));
                ((RectTransform)g.transform).CopyRect((RectTransform)src.transform);
            }
            g.transform.localPosition = src.transform.localPosition;
            g.transform.localRotation = src.transform.localRotation;
            g.transform.localScale = src.transform.localScale;
            map[src.transform] = g.transform;
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.gameObjectField = g;
                g.components.Add(cc);
                map[c] = cc;
                if (c is Behaviour) ((Behaviour)cc).enabledField = ((Behaviour)c).enabledField;
                EngineLoop.ComponentAdded(cc);
            }
            foreach (Transform child in src.transform.children)
            {
                CloneTree(child.gameObject, map).transform.SetParent(g.transform, false);
            }
            return g;
        }

        // Copies the serialized fields (all fields for the stand-in's own types) from type down to stop
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, Type type, Type stop)
        {
            for (Type t = type; t != null && t != stop && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
            {
                bool game = IsGameType(t);
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (game && !IsSerialized(f)) continue;
                    object v = CopyValue(f.GetValue(src), map, 0, game);
                    if (v != Skip) f.SetValue(dst, v);
                }
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth, bool game)
        {
            if (v == null) return null;
            Object o = v as Object;
            if (o != null)
            {
                Object r;
                return map.TryGetValue(o, out r) ? r : o;
            }
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Delegate || depth > NestDepth) return Skip;
            if (t.IsArray)
            {
                Array a = (Array)v;
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    object e = CopyValue(a.GetValue(i), map, depth + 1, game);
                    n.SetValue(e == Skip ? null : e, i);
                }
                return n;
            }
            if (IsList(t))
            {
                IList n = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v)
                {
                    object e = CopyValue(item, map, depth + 1, game);
                    if (e != Skip) n.Add(e);
                }
                return n;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && (IsGameType(t) || t.Assembly == typeof(Object).Assembly) && t.GetConstructor(Type.EmptyTypes) != null)
            {
                object n = Activator.CreateInstance(t);
                for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
                {
                    bool inGame = IsGameType(b);
                    foreach (FieldInfo f in b.GetFields(Declared))
                    {
                        if (inGame && !IsSerialized(f)) continue;
                        object e = CopyValue(f.GetValue(v), map, depth + 1, inGame);
                        if (e != Skip) f.SetValue(n, e);
                    }
                }
                return n;
            }
            // a game field of a type Unity does not serialize keeps the copy's own value
            if (game) return Skip;
            if (t.IsGenericType && t.Namespace == "System.Collections.Generic")
            {
                try { return Activator.CreateInstance(t, v); }
                catch (MissingMethodException) { return v; }
            }
            return v;
        }
    }
}
