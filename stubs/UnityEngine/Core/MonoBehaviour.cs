// Stands in for the Unity engine: UnityEngine.MonoBehaviour (scripts and their coroutines).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            coroutines.Add(c);
            EngineHost.coroutines.Add(c);
            c.Step(Coroutine.Phase.Start);
            return c;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in coroutines.ToArray())
                if (c.routine == routine)
                    c.Stop();
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.owner == this)
                routine.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (var c in coroutines.ToArray())
                c.Stop();
        }
    }
}
