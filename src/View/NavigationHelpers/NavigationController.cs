using System;
using UnityEngine;
using UnityEngine.AI;

namespace View.NavigationHelpers
{
    /// <summary>
    /// Drives the NavMeshAgent on the same object along a calculated path. The component is
    /// enabled only while navigating: it reports every step and turns itself off when the agent
    /// arrives or the path is lost.
    /// </summary>
    [RequireComponent(typeof(NavMeshAgent))]
    [DisallowMultipleComponent]
    public class NavigationController : MonoBehaviour
    {
        public event Action onNavigationUpdate;
        public event Action<bool> onNavigationComplete;

        /// <summary>Agent avoidance priority while navigating is this base plus the request's delta.</summary>
        public int basePriority = 50;

        private NavMeshAgent agent;

        private NavMeshAgent navMeshAgent
        {
            get
            {
                if (agent == null)
                    agent = GetComponent<NavMeshAgent>();
                return agent;
            }
        }

        private void Awake()
        {
            enabled = false;
        }

        public bool CalculatePath(Vector3 target, int areaMask, out NavMeshPath path)
        {
            path = new NavMeshPath();
            if (navMeshAgent == null || !navMeshAgent.enabled)
                return false;

            int savedMask = navMeshAgent.areaMask;
            navMeshAgent.areaMask = areaMask;
            bool result = navMeshAgent.CalculatePath(target, path) && path.status != NavMeshPathStatus.PathInvalid;
            navMeshAgent.areaMask = savedMask;
            return result;
        }

        public void NavigateTo(NavMeshPath path, float speed, int priorityDelta, int areaMask)
        {
            navMeshAgent.areaMask = areaMask;
            navMeshAgent.speed = speed;
            navMeshAgent.avoidancePriority = Mathf.Clamp(basePriority + priorityDelta, 0, 99);
            navMeshAgent.isStopped = false;
            navMeshAgent.SetPath(path);
            enabled = true;
        }

        public void SetSpeed(float speed)
        {
            navMeshAgent.speed = speed;
        }

        /// <summary>
        /// Stopping on request ends the navigation as not reached.
        /// </summary>
        public void StopMovement()
        {
            if (!enabled)
                return;

            navMeshAgent.isStopped = true;
            navMeshAgent.ResetPath();
            Complete(false);
        }

        private void Update()
        {
            if (navMeshAgent == null || !navMeshAgent.enabled)
            {
                Complete(false);
                return;
            }

            if (onNavigationUpdate != null)
                onNavigationUpdate();

            if (!navMeshAgent.pathPending && navMeshAgent.remainingDistance <= navMeshAgent.stoppingDistance)
            {
                navMeshAgent.ResetPath();
                Complete(true);
            }
        }

        private void Complete(bool reached)
        {
            enabled = false;
            if (onNavigationComplete != null)
                onNavigationComplete(reached);
        }
    }
}
