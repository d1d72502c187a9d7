// Stand-in for Unity's engine: Animator keeps its parameters and a current state (named by the last
// Play or trigger), AnimationCurve evaluates its keys linearly.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string name;
        internal float start;
        internal float speed;

        // Nothing is animated, so every state lasts one second.
        public float length { get { return 1f; } }
        public bool IsName(string name) { return this.name == name || "Base Layer." + this.name == name; }
    }

    // The clock is unscaled time, so states move on while the game is paused (as UI animators do).
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private readonly HashSet<string> triggers = new HashSet<string>();
        private string state = "";
        private float stateStart;
        private float transition;

        public float speed = 1f;
        // The controller's graph, which is not here, as "from>to" entries set by the scene: a
        // trigger's target state, or the state that follows a state once its length has passed.
        public string[] transitions = new string[0];

        // A trigger moves to its target state (or to the state of its own name) in a quarter second.
        public void SetTrigger(string name)
        {
            triggers.Add(name);
            CrossFade(Next(name) ?? name, 0.25f);
        }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public void SetInteger(string name, int value) { ints[name] = value; }

        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            state = stateName;
            stateStart = Time.unscaledTime - normalizedTime;
            transition = 0f;
        }
        public void CrossFade(string stateName, float transitionDuration)
        {
            Play(stateName);
            transition = transitionDuration;
        }
        public bool IsInTransition(int layerIndex)
        {
            Advance();
            return Time.unscaledTime - stateStart < transition;
        }

        // Back to the default state with no parameters set.
        public void Rebind()
        {
            floats.Clear();
            ints.Clear();
            bools.Clear();
            triggers.Clear();
            Play("");
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Advance();
            return new AnimatorStateInfo { name = state, start = stateStart, speed = speed };
        }

        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex)
        {
            return IsInTransition(layerIndex) ? GetCurrentAnimatorStateInfo(layerIndex) : new AnimatorStateInfo { name = "", start = Time.unscaledTime, speed = speed };
        }

        private string Next(string from)
        {
            foreach (string t in transitions)
            {
                int i = t.IndexOf('>');
                if (i > 0 && t.Substring(0, i) == from) return t.Substring(i + 1);
            }
            return null;
        }

        private void Advance()
        {
            for (int n = 0; n < 100 && enabled; n++)
            {
                string next = Next(state);
                if (next == null || (Time.unscaledTime - stateStart) * speed < 1f) return;
                stateStart += 1f / (speed > 0f ? speed : 1f);
                state = next;
                transition = 0f;
            }
        }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys = new Keyframe[0];

        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        }

        // Clamped outside the keys, linear between them.
        public float Evaluate(float time)
        {
            if (keys == null || keys.Length == 0) return 0f;
            Keyframe[] k = (Keyframe[])keys.Clone();
            Array.Sort(k, (a, b) => a.time.CompareTo(b.time));
            if (time <= k[0].time) return k[0].value;
            for (int i = 1; i < k.Length; i++)
            {
                if (time <= k[i].time)
                {
                    float span = k[i].time - k[i - 1].time;
                    return span <= 0f ? k[i].value : Mathf.LerpUnclamped(k[i - 1].value, k[i].value, (time - k[i - 1].time) / span);
                }
            }
            return k[k.Length - 1].value;
        }
    }
}
