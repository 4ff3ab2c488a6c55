// Stands in for the Unity engine: UnityEngine.LayerMask. The names are Unity's built-in layers plus the
// project's user layer "Hidden" (8), which the character actors switch to when hidden.
using System;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Hidden" };


        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(names, layerName);
        }
    }
}
