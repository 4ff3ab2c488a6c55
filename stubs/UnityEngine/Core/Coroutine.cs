// Stands in for the Unity engine: UnityEngine.Coroutine, run by the frame driver (EngineHost).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal enum Phase { Start, Frame, EndOfFrame }

        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        readonly List<Coroutine> waiters = new List<Coroutine>();
        internal bool done;
        object waitingFor;
        float resumeAt;
        int yieldFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            stack.Push(routine);
        }

        internal void Stop()
        {
            if (done)
                return;
            done = true;
            owner.coroutines.Remove(this);
        }

        bool Ready(Phase phase)
        {
            if (done || !owner || !owner.gameObject.activeInHierarchy)
                return false;
            var w = waitingFor;
            if (w is Coroutine)
                return false;
            if (w is WaitForEndOfFrame)
                return phase == Phase.EndOfFrame && yieldFrame <= Time.frameCount;
            if (phase != Phase.Frame)
                return false;
            if (w is WaitForSeconds)
                return Time.time >= resumeAt;
            if (w is CustomYieldInstruction cy)
                return !cy.keepWaiting;
            return yieldFrame < Time.frameCount;
        }

        internal void Tick(Phase phase)
        {
            if (Ready(phase))
                Step(phase);
        }

        internal void Step(Phase phase)
        {
            while (!done)
            {
                var top = stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                    Finish();
                    return;
                }
                if (done)
                    return;
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0)
                    {
                        Finish();
                        return;
                    }
                    continue;
                }
                var current = top.Current;
                if (current is CustomYieldInstruction cy)
                {
                    if (!cy.keepWaiting)
                        continue;
                }
                else if (current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                else if (current is Coroutine other)
                {
                    if (other.done)
                        continue;
                    other.waiters.Add(this);
                }
                waitingFor = current;
                yieldFrame = Time.frameCount;
                if (current is WaitForSeconds ws)
                    resumeAt = Time.time + ws.seconds;
                return;
            }
        }

        void Finish()
        {
            done = true;
            owner.coroutines.Remove(this);
            foreach (var w in waiters.ToArray())
                if (!w.done && w.waitingFor == this)
                {
                    w.waitingFor = null;
                    w.Step(Phase.Frame);
                }
            waiters.Clear();
        }
    }
}
