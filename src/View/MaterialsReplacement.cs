using System;
using UnityEngine;

namespace View
{
    /// <summary>
    /// Named material policies for an object's renderers (the portrait uses one to look right in
    /// the UI). Applying a policy puts its material on the given renderers, or on every renderer
    /// under this object when none are given.
    /// </summary>
    [DisallowMultipleComponent]
    public class MaterialsReplacement : MonoBehaviour
    {
        [Serializable]
        public class Policy
        {
            public string name;
            public Material material;
        }

        public Policy[] policies;

        public bool ReplaceMaterials(string policyName, Renderer[] targets)
        {
            if (policies == null)
                return false;

            Policy policy = Array.Find(policies, p => p != null && p.name == policyName);
            if (policy == null || policy.material == null)
                return false;

            foreach (var r in targets ?? GetComponentsInChildren<Renderer>(true))
            {
                if (r != null)
                    r.sharedMaterial = policy.material;
            }
            return true;
        }
    }
}
