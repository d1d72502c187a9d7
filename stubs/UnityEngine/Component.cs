// Stand-in for Unity's engine: Component and Behaviour.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject gameObjectField;
        internal bool awoken;
        internal bool pending;

        public GameObject gameObject { get { return gameObjectField; } }
        public Transform transform { get { return gameObjectField?.transformField; } }
        public override string name
        {
            get { return gameObjectField != null ? gameObjectField.name : base.name; }
            set { if (gameObjectField != null) gameObjectField.name = value; else base.name = value; }
        }
        public string tag { get { return gameObjectField.tag; } set { gameObjectField.tag = value; } }
        public bool CompareTag(string tag) { return gameObjectField.CompareTag(tag); }

        public Component GetComponent(Type type) { return gameObjectField.GetComponent(type); }
        public T GetComponent<T>() { return gameObjectField.GetComponent<T>(); }
        public Component[] GetComponents(Type type) { return gameObjectField.GetComponents(type); }
        public T[] GetComponents<T>() { return gameObjectField.GetComponents<T>(); }
        public Component GetComponentInChildren(Type type, bool includeInactive = false) { return gameObjectField.GetComponentInChildren(type, includeInactive); }
        public T GetComponentInChildren<T>(bool includeInactive) { return gameObjectField.GetComponentInChildren<T>(includeInactive); }
        public T GetComponentInChildren<T>() { return gameObjectField.GetComponentInChildren<T>(false); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return gameObjectField.GetComponentsInChildren(type, includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObjectField.GetComponentsInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return gameObjectField.GetComponentsInChildren<T>(false); }
        public Component GetComponentInParent(Type type) { return gameObjectField.GetComponentInParent(type); }
        public T GetComponentInParent<T>() { return gameObjectField.GetComponentInParent<T>(); }
        public T[] GetComponentsInParent<T>(bool includeInactive = false) { return gameObjectField.GetComponentsInParent<T>(includeInactive); }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObjectField.SendMessage(methodName, value, options); }
        public void SendMessage(string methodName, SendMessageOptions options) { gameObjectField.SendMessage(methodName, options); }
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { gameObjectField.BroadcastMessage(methodName, parameter, options); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { gameObjectField.BroadcastMessage(methodName, options); }
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;
        // OnEnable was called and OnDisable not yet
        internal bool enabledCalled;

        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                EngineLoop.EnabledChanged(this);
            }
        }
        public bool isActiveAndEnabled { get { return enabledField && !destroyed && gameObjectField != null && gameObjectField.activeInHierarchy; } }
    }
}
