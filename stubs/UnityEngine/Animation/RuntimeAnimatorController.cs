// Stands in for the Unity engine: an animator controller, holding the states it plays (the first is the default state)
// and the clips of those states.
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        public AnimatorState[] states { get; set; } = new AnimatorState[0];

        public AnimationClip[] animationClips
        {
            get
            {
                var clips = new List<AnimationClip>();
                foreach (AnimatorState state in GetStates())
                {
                    AnimationClip clip = GetClip(state.motion);
                    if (clip != null && !clips.Contains(clip))
                        clips.Add(clip);
                }
                return clips.ToArray();
            }
        }

        internal virtual AnimatorState[] GetStates()
        {
            return states;
        }

        // The clip a state's motion plays through this controller.
        internal virtual AnimationClip GetClip(AnimationClip motion)
        {
            return motion;
        }
    }
}
