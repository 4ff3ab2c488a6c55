// Stands in for the Unity engine: a controller that plays its base controller with some clips replaced, looked up by the original clip's name.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        private readonly Dictionary<string, AnimationClip> overrides = new Dictionary<string, AnimationClip>();

        public AnimatorOverrideController()
        {
        }

        public AnimatorOverrideController(RuntimeAnimatorController controller)
        {
            runtimeAnimatorController = controller;
        }

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public AnimationClip this[string name]
        {
            get
            {
                AnimationClip clip;
                if (overrides.TryGetValue(name, out clip))
                    return clip;
                return FindOriginal(name);
            }
            set { overrides[name] = value; }
        }

        internal override AnimatorState[] GetStates()
        {
            return runtimeAnimatorController != null ? runtimeAnimatorController.GetStates() : new AnimatorState[0];
        }

        // A clip replaced by name plays instead of the base controller's clip; a null replacement keeps the original.
        internal override AnimationClip GetClip(AnimationClip motion)
        {
            AnimationClip clip;
            if (motion != null && overrides.TryGetValue(motion.name, out clip) && clip != null)
                return clip;
            return runtimeAnimatorController != null ? runtimeAnimatorController.GetClip(motion) : motion;
        }

        private AnimationClip FindOriginal(string name)
        {
            if (runtimeAnimatorController == null)
                return null;
            foreach (AnimationClip clip in runtimeAnimatorController.animationClips)
            {
                if (clip != null && clip.name == name)
                    return clip;
            }
            return null;
        }
    }
}
