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

        /// <summary>
        /// This stub has only generic lookups; Unity also has GetComponent(Type),
        /// GetComponent(string) and TryGetComponent.
        /// </summary>
        public T GetComponent<T>() { return gameObjectField.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObjectField.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return gameObjectField.GetComponentInChildren<T>(includeInactive); }
        public T GetComponentInChildren<T>() { return gameObjectField.GetComponentInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObjectField.GetComponentsInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return gameObjectField.GetComponentsInChildren<T>(false); }
        public T GetComponentInParent<T>() { return gameObjectField.GetComponentInParent<T>(); }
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
