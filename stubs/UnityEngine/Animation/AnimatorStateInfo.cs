// Stands in for the Unity engine: the state an Animator layer is in.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string stateName;

        public bool IsName(string name)
        {
            return stateName == name;
        }
    }
}
