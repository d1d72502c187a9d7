// Stand-in for Unity's engine: the player loop the host and the tests drive (Frame, Reset, FixedStep).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static List<Component> deferred = new List<Component>();
        static int deferDepth;
        static Dictionary<Type, Dictionary<string, MethodInfo[]>> methodCache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

        // raised once per fixed step, after the components' FixedUpdate
        public static event Action FixedStep;

        public static void Frame(float deltaTime)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = deltaTime;
            // Unity caps deltaTime at Time.maximumDeltaTime, a third of a second by default. Here
            // the given delta is taken as it is, so one long frame runs every fixed step it
            // covers.
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += deltaTime;
            // Real time is simulated here: it advances only by the delta each Frame is given,
            // whereas Unity's realtimeSinceStartup follows the wall clock.
            Time.realtimeSinceStartup += deltaTime;
            Input.NextFrame();
            behaviours.RemoveAll(b => b.destroyed);

            RunStarts();
            float frameDelta = Time.deltaTime;
            while (Time.fixedDeltaTime > 0f && Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1E-05f)
            {
                Time.fixedTime += Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                CallAll("FixedUpdate");
                if (FixedStep != null)
                {
                    try { FixedStep(); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            }
            Time.deltaTime = frameDelta;

            CallAll("Update");
            Coroutines.Run(0);
            CallAll("LateUpdate");
            ProcessDestroys();
            Coroutines.Run(2);
            SceneManager.ProcessPending();
            ProcessDestroys();
        }

        // Destroys every object and clears scenes, registrations, time and static engine state
        public static void Reset()
        {
            // objects that OnDisable/OnDestroy make while the others go are destroyed too
            for (int pass = 0; pass < 4 && GameObject.all.Any(g => !g.destroyed); pass++)
            {
                foreach (GameObject go in GameObject.all.ToArray())
                {
                    if (!go.destroyed && go.transform.parentField == null) DestroyNow(go);
                }
            }
            foreach (ScriptableObject so in ScriptableObject.all) so.destroyed = true;
            ScriptableObject.all.Clear();
            GameObject.all.Clear();
            behaviours.Clear();
            destroyQueue.Clear();
            deferred.Clear();
            deferDepth = 0;
            Coroutines.running.Clear();
            SceneManager.Reset();
            Resources.Reset();
            Time.Reset();
            Input.Reset();
            Application.Reset();
            PlayerPrefs.Reload();
        }

        internal static void Broadcast(string message, object value)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.destroyed && mb.gameObject.activeInHierarchy) Send(mb, message, value, value != null);
            }
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.started && mb.awoken && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
        }

        static void CallAll(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started && mb.isActiveAndEnabled && Find(mb.GetType(), message, false) != null) Call(mb, message);
            }
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        static void ProcessDestroys()
        {
            while (true)
            {
                KeyValuePair<Object, float>[] due = destroyQueue.Where(d => d.Value <= Time.time).ToArray();
                if (due.Length == 0) return;
                destroyQueue.RemoveAll(d => d.Value <= Time.time);
                foreach (KeyValuePair<Object, float> d in due) if (!Object.IsNull(d.Key)) DestroyNow(d.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            GameObject go = obj as GameObject;
            Component comp = obj as Component;
            if (go != null)
            {
                if (go.activeInHierarchy) ActivationChanged(go, false);
                List<GameObject> tree = go.SelfAndDescendants(true).ToList();
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.components.ToArray()) if (c.awoken) Call(c, "OnDestroy");
                }
                if (go.transform.parentField != null) go.transform.parentField.children.Remove(go.transform);
                foreach (GameObject g in tree)
                {
                    g.destroyed = true;
                    GameObject.all.Remove(g);
                    foreach (Component c in g.components) c.destroyed = true;
                }
            }
            else if (comp != null)
            {
                if (comp is Transform)
                {
                    Debug.LogError("Can't destroy Transform component of '" + comp.name + "'.");
                    return;
                }
                Deactivate(comp);
                if (comp.awoken) Call(comp, "OnDestroy");
                comp.gameObject.components.Remove(comp);
                comp.destroyed = true;
                if (comp is MonoBehaviour) Coroutines.Stop((MonoBehaviour)comp, c => true);
            }
            else
            {
                if (obj is ScriptableObject)
                {
                    Call(obj, "OnDisable");
                    Call(obj, "OnDestroy");
                    ScriptableObject.all.Remove((ScriptableObject)obj);
                }
                obj.destroyed = true;
            }
        }

        // Runs build with Awake/OnEnable of the components it adds held back until fill has run
        internal static void Deferred(Action build, Action<List<Component>> fill)
        {
            deferDepth++;
            int start = deferred.Count;
            try
            {
                build();
                fill(deferred.Skip(start).ToList());
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            deferDepth--;
            if (deferDepth > 0) return;
            List<Component> list = deferred.ToList();
            deferred.Clear();
            foreach (Component c in list)
            {
                c.pending = false;
                if (!c.destroyed && c.gameObject.activeInHierarchy) Activate(c);
            }
        }

        static void Defer(Component c)
        {
            if (c.pending) return;
            c.pending = true;
            deferred.Add(c);
        }

        internal static void ComponentAdded(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null) behaviours.Add(mb);
            if (!c.gameObject.activeInHierarchy) return;
            if (deferDepth > 0) Defer(c);
            else Activate(c);
        }

        static void Activate(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake");
            }
            Behaviour b = c as Behaviour;
            if (b != null && b.enabledField && !b.enabledCalled && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.enabledCalled = true;
                Call(b, "OnEnable");
            }
        }

        static void Deactivate(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b == null || !b.enabledCalled) return;
            b.enabledCalled = false;
            Call(b, "OnDisable");
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            foreach (GameObject g in go.SelfAndDescendants(true).ToList())
            {
                if (g.destroyed) continue;
                foreach (Component c in g.components.ToArray())
                {
                    if (c.destroyed) continue;
                    if (!active)
                    {
                        Deactivate(c);
                        if (c is MonoBehaviour) Coroutines.Stop((MonoBehaviour)c, r => true);
                    }
                    else if (g.activeInHierarchy)
                    {
                        if (deferDepth > 0 && !c.awoken) Defer(c);
                        else Activate(c);
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.destroyed || b.gameObject == null) return;
            if (!b.enabledField) Deactivate(b);
            else if (b.gameObject.activeInHierarchy)
            {
                if (deferDepth > 0 && !b.awoken) Defer(b);
                else Activate(b);
            }
        }

        static MethodInfo[] Methods(Type type, string name)
        {
            Dictionary<string, MethodInfo[]> byName;
            if (!methodCache.TryGetValue(type, out byName)) methodCache[type] = byName = new Dictionary<string, MethodInfo[]>();
            MethodInfo[] found;
            if (!byName.TryGetValue(name, out found))
            {
                List<MethodInfo> list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                {
                    list.AddRange(t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .Where(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1));
                }
                byName[name] = found = list.ToArray();
            }
            return found;
        }

        static MethodInfo Find(Type type, string name, bool hasValue)
        {
            MethodInfo[] ms = Methods(type, name);
            if (hasValue)
            {
                MethodInfo one = ms.FirstOrDefault(m => m.GetParameters().Length == 1);
                if (one != null) return one;
            }
            return ms.FirstOrDefault(m => m.GetParameters().Length == 0);
        }

        // Calls target.name(value) if it has such a method; an exception is logged
        static object Invoke(Object target, string name, object value, bool hasValue)
        {
            MethodInfo m = Find(target.GetType(), name, hasValue);
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 1 ? new[] { value } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        // A message: a method returning IEnumerator runs as a coroutine
        internal static bool Send(Object target, string name, object value, bool hasValue)
        {
            if (Find(target.GetType(), name, hasValue) == null) return false;
            IEnumerator e = Invoke(target, name, value, hasValue) as IEnumerator;
            MonoBehaviour mb = target as MonoBehaviour;
            if (e != null && !Object.IsNull(mb)) Coroutines.Start(mb, e);
            return true;
        }

        internal static void Call(Object target, string name) { Send(target, name, null, false); }
    }
}
