// Stand-in for Unity's engine: MonoBehaviour (coroutines) and ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine); }
        public void StopCoroutine(IEnumerator routine) { Coroutines.Stop(this, c => c.root == routine); }
        public void StopAllCoroutines() { Coroutines.Stop(this, c => true); }
    }

    public class ScriptableObject : Object
    {
        internal static List<ScriptableObject> all = new List<ScriptableObject>();

        public ScriptableObject() { all.Add(this); }

        public static ScriptableObject CreateInstance(Type type) { return Create(type, null); }
        // fill runs on the new object before its Awake and OnEnable (Resources fills it from data)
        internal static ScriptableObject Create(Type type, Action<ScriptableObject> fill)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            Serializer.ApplyDefaults(so);
            if (fill != null) fill(so);
            EngineLoop.Call(so, "Awake");
            EngineLoop.Call(so, "OnEnable");
            return so;
        }
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
    }
}
