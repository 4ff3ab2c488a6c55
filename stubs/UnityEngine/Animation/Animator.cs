// Stands in for the Unity engine: an Animator that keeps its parameters and the state it was told to play. Nothing is animated;
// a change of state or parameter counts as a transition that lasts until the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private Dictionary<int, int> integers = new Dictionary<int, int>();
        private string stateName = string.Empty;
        private int transitionEndFrame = -1;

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
        }

        private void BeginTransition()
        {
            transitionEndFrame = Time.frameCount + 1;
        }
    }
}
