// Stand-in for Unity's engine: GameObject (active state, tag, layer, components, messages, FindWithTag).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public sealed class GameObject : Object
    {
        // every live object outside templates, in creation order
        internal static List<GameObject> all = new List<GameObject>();
        // set while Resources builds a prefab template (objects not in any scene)
        internal static bool buildingTemplate;

        internal List<Component> components = new List<Component>();
        internal Transform transformField;
        internal SceneData sceneData;
        internal bool isTemplate;
        bool activeSelfField = true;
        string tagField = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transformField = new Transform();
            transformField.gameObjectField = this;
            this.components.Add(transformField);
            if (buildingTemplate)
            {
                isTemplate = true;
            }
            else
            {
                sceneData = SceneManager.SceneForNewObject();
                all.Add(this);
            }
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return transformField; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any int is kept here, while Unity accepts only layers 0 to 31 and logs an error for
        /// others.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any tag string is accepted here, and null becomes "Untagged"; Unity rejects a tag that
        /// is not defined in the project.
        /// </summary>
        public string tag { get { return tagField; } set { tagField = value ?? "Untagged"; } }
        public bool CompareTag(string tag) { return tagField == tag; }
        public bool activeSelf { get { return activeSelfField; } }
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed) return false;
                for (Transform t = transformField; t != null; t = t.parentField)
                {
                    if (!t.gameObjectField.activeSelfField || t.gameObjectField.isTemplate) return false;
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfField == value || destroyed) return;
            bool was = activeInHierarchy;
            activeSelfField = value;
            if (activeInHierarchy != was) EngineLoop.ActivationChanged(this, !was);
        }
        internal void SetActiveRaw(bool value) { activeSelfField = value; }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform)) return transformField;
            if (componentType == typeof(RectTransform))
            {
                if (!(transformField is RectTransform)) ReplaceTransform(new RectTransform());
                return transformField;
            }
            // Only the first type of each RequireComponent is added in this stub, where Unity also
            // adds the second and third types the attribute names.
            foreach (object a in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                RequireComponent r = (RequireComponent)a;
                if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.gameObjectField = this;
            components.Add(c);
            Serializer.ApplyDefaults(c);
            EngineLoop.ComponentAdded(c);
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        void ReplaceTransform(Transform rt)
        {
            Transform old = transformField;
            rt.gameObjectField = this;
            rt.CopyFrom(old);
            components[components.IndexOf(old)] = rt;
            transformField = rt;
            old.destroyed = true;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        internal IEnumerable<GameObject> SelfAndDescendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (Transform child in transformField.children.ToArray())
            {
                foreach (GameObject g in child.gameObjectField.SelfAndDescendants(includeInactive)) yield return g;
            }
        }
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            foreach (GameObject g in SelfAndDescendants(includeInactive))
            {
                Component c = g.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            return SelfAndDescendants(includeInactive).SelectMany(g => g.components.Where(type.IsInstanceOfType)).ToArray();
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return SelfAndDescendants(includeInactive).SelectMany(g => g.components.OfType<T>()).ToArray(); }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public Component GetComponentInParent(Type type)
        {
            for (Transform t = transformField; t != null; t = t.parentField)
            {
                if (!t.gameObjectField.activeInHierarchy) continue;
                Component c = t.gameObjectField.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }
        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
        // Messages go to the MonoBehaviours of active objects, disabled ones included (as Unity does)
        internal bool Message(string methodName, object value, bool hasValue)
        {
            if (!activeInHierarchy) return false;
            bool found = false;
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.destroyed && EngineLoop.Send(mb, methodName, value, hasValue)) found = true;
            }
            return found;
        }
        void Require(bool found, string methodName, SendMessageOptions options)
        {
            if (!found && options == SendMessageOptions.RequireReceiver && activeInHierarchy)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            Require(Message(methodName, value, value != null), methodName, options);
        }

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws an
        /// exception for an undefined tag.
        /// </summary>
        public static GameObject FindWithTag(string tag) { return all.FirstOrDefault(g => g.tagField == tag && g.activeInHierarchy); }
        public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
        public static GameObject[] FindGameObjectsWithTag(string tag) { return all.Where(g => g.tagField == tag && g.activeInHierarchy).ToArray(); }
    }
}
