// Stands in for the Unity engine: an Animator that keeps its parameters and plays its controller's states. Each frame while
// enabled it goes to the first state whose conditions its integer parameters meet (staying in its state when none does; the
// default state first and after Rebind), plays that state's clip (through an override controller's replacement) advancing it
// by Time.deltaTime * speed and looping it, and sends the clip's animation events whose time it passes to the components of
// its GameObject. A change of state or parameter counts as a transition that lasts until the next frame.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private Dictionary<int, int> integers = new Dictionary<int, int>();
        private string stateName = string.Empty;
        private int transitionEndFrame = -1;
        private AnimatorState state;
        private AnimationClip clip;
        private float clipTime;
        private bool clipStarting;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public float speed { get; set; } = 1.0f;

        public static int StringToHash(string name)
        {
            // FNV-1a, so a name gives the same hash in every run.
            unchecked
            {
                uint hash = 2166136261;
                foreach (char c in name)
                    hash = (hash ^ c) * 16777619;
                return (int)hash;
            }
        }

        public void SetInteger(int id, int value)
        {
            if (GetInteger(id) == value)
                return;
            integers[id] = value;
            BeginTransition();
        }

        public int GetInteger(int id)
        {
            int value;
            return integers.TryGetValue(id, out value) ? value : 0;
        }

        public void Play(string stateName)
        {
            this.stateName = stateName;
            state = null;
            if (runtimeAnimatorController != null)
                state = Array.Find(runtimeAnimatorController.GetStates(), s => s.name == stateName);
            clip = null;
            BeginTransition();
        }

        public bool IsInTransition(int layerIndex)
        {
            return Time.frameCount < transitionEndFrame;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { stateName = stateName };
        }

        // Back to the default state with every parameter at its default.
        public void Rebind()
        {
            integers = new Dictionary<int, int>();
            stateName = string.Empty;
            transitionEndFrame = -1;
            state = null;
            clip = null;
        }

        private void BeginTransition()
        {
            transitionEndFrame = Time.frameCount + 1;
        }

        private void Update()
        {
            RuntimeAnimatorController controller = runtimeAnimatorController;
            if (controller == null)
                return;
            AnimatorState next = SelectState(controller.GetStates());
            AnimationClip nextClip = next != null ? controller.GetClip(next.motion) : null;
            if (next != state || nextClip != clip)
            {
                state = next;
                stateName = next != null ? next.name : string.Empty;
                clip = nextClip;
                clipTime = 0.0f;
                clipStarting = true;
            }
            if (clip != null && clip.length > 0.0f && Time.deltaTime * speed > 0.0f)
                Advance(clip, Time.deltaTime * speed);
        }

        private AnimatorState SelectState(AnimatorState[] states)
        {
            foreach (AnimatorState candidate in states)
            {
                if (candidate.conditions.Length > 0 && Array.TrueForAll(candidate.conditions, c => GetInteger(StringToHash(c.parameter)) == c.threshold))
                    return candidate;
            }
            if (state != null && Array.IndexOf(states, state) >= 0)
                return state;
            return states.Length > 0 ? states[0] : null;
        }

        // Plays the clip on by delta seconds, from the end back to its start as often as it passes the end, sending the
        // events passed on the way; an event at the start is sent when the clip starts.
        private void Advance(AnimationClip playing, float delta)
        {
            float from = clipTime;
            float to = clipTime + delta;
            while (to >= playing.length)
            {
                SendEvents(playing, from, playing.length);
                if (clip != playing)
                    return;
                to -= playing.length;
                from = 0.0f;
                clipStarting = true;
            }
            SendEvents(playing, from, to);
            if (clip == playing)
                clipTime = to;
        }

        private void SendEvents(AnimationClip playing, float from, float to)
        {
            bool fromStart = clipStarting;
            clipStarting = false;
            foreach (AnimationEvent animationEvent in playing.events)
            {
                if ((animationEvent.time > from || fromStart && animationEvent.time == from) && animationEvent.time <= to)
                    SendEvent(playing, animationEvent);
            }
        }

        // As the engine does: the method of that name on each script of the GameObject, given the object parameter when it
        // takes one.
        private void SendEvent(AnimationClip playing, AnimationEvent animationEvent)
        {
            bool received = false;
            foreach (MonoBehaviour script in GetComponents<MonoBehaviour>())
            {
                MethodInfo method = FindReceiver(script.GetType(), animationEvent.functionName);
                if (method == null)
                    continue;
                received = true;
                ParameterInfo[] parameters = method.GetParameters();
                Object argument = animationEvent.objectReferenceParameter;
                try
                {
                    method.Invoke(script, parameters.Length == 0 ? null
                        : new object[] { parameters[0].ParameterType.IsInstanceOfType(argument) ? argument : null });
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                }
            }
            if (!received)
                Debug.LogErrorFormat("AnimationEvent '{0}' on animation '{1}' has no receiver! Are you missing a component?", animationEvent.functionName, playing.name);
        }

        // The receiver of each event name is looked up once per script type.
        private static readonly Dictionary<(Type, string), MethodInfo> receivers = new Dictionary<(Type, string), MethodInfo>();

        private static MethodInfo FindReceiver(Type type, string functionName)
        {
            MethodInfo found;
            if (receivers.TryGetValue((type, functionName), out found))
                return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    ParameterInfo[] parameters = method.GetParameters();
                    if (method.Name == functionName && (parameters.Length == 0
                        || parameters.Length == 1 && typeof(Object).IsAssignableFrom(parameters[0].ParameterType)))
                    {
                        found = method;
                        break;
                    }
                }
            }
            receivers[(type, functionName)] = found;
            return found;
        }
    }
}
