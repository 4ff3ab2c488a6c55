/*
 * Serializable bundle of idle-behaviour tunables, edited in the Unity inspector. It holds the wait
 * times before idle actions start, per-second chances for walking, greeting and interacting, and
 * an emote time range for interactions.
 */
using System;

using UnityEngine;

namespace Logic.Persons
{
    /// <summary>
    /// Logic manager idle settings.
    /// </summary>
    [Serializable]
    public class IdleSettings
    {
        [Header("Idle - unselected")]
        [Tooltip("Minimum Idle time without selection to start some idle-unselected actions (in seconds).")]
        public float timeIdleUnselectedToDoSomething = 10f;
        [Tooltip("Minimum Idle time without selection to try next idle-unselected action after first (in seconds).")]
        public float timeIdleUnselectedToDoNextAction = 5f;
        /// <summary>
        /// Chances are per second after the idle threshold, in 0 .. 1; the default 0.1 gives a
        /// one-in-ten chance each second.
        /// </summary>
        [Tooltip("Chance to start walking after \"Time Idle Unselected To Do Something\" passed, per each second after that (0 .. 1).")]
        public float idleWalkChancePerSecond = 0.1f;
        [Tooltip("Chance to run greeting emote after \"Time Idle Unselected To Do Something\" passed, per each second after that (0 .. 1).")]
        public float idleGreetingEmoteChancePerSecond = 0.1f;
        [Tooltip("Chance to start interaction with other character after \"Time Idle Unselected To Do Something\" passed, per each second after that (0 .. 1).")]
        public float idleInteractionChancePerSecond = 0.1f;
        /// <summary>
        /// Lower and upper bound of the interaction emote time, 3 and 10 by default.
        /// </summary>
        public float idleInteractionMinEmoteTime = 3f;
        public float idleInteractionMaxEmoteTime = 10f;

        [Header("Idle - selected")]
        [Tooltip("Minimum Idle time when selected to start some idle-selected actions (in seconds).")]
        public float timeIdleSelectedToDoSomething = 10f;
	}
}
