/*
 * Gives the assistant's portrait a randomly chosen idle animation and links the assistant's
 * selection to its work task. Requesting the portrait starts a coroutine that picks the idle
 * state, and selecting the actor updates the work task before the base actor runs.
 */
using UnityEngine;




namespace View.Actors
{
    [AddComponentMenu("Kingdom/View/Actors/Character Assistant Actor")]
    [DisallowMultipleComponent]
    public class CharacterAssistantActor : CharacterActor
    {
        /// <summary>
        /// Names passed to Animator.Play, so each must match a state in the portrait's animator
        /// controller.
        /// </summary>
        readonly string[] portraitIdleStates = new string[] { "Idle", "Idle Passive 00", "Idle Passive 01", "Idle Passive 02", "Idle Passive 03" };

        public override GameObject GetPortraitObject(out Bounds headBounds)
        {
            // Randomizing only happens when a portrait instance already exists before the base
            // call returns it.
            if (portraitInstance != null)
            {
                Animator animator = portraitInstance.GetComponent<Animator>();
                if (animator)
                {
                    StartCoroutine(RandomizeIdleStateJob(animator));
                }
            }
            return base.GetPortraitObject(out headBounds);
        }

        System.Collections.IEnumerator RandomizeIdleStateJob(Animator portraitAnimator)
        {
            // The state change is deferred until the current frame finishes rendering.
            yield return new WaitForEndOfFrame();
            // Range's integer upper bound is exclusive, giving indexes 0 through 4.
            portraitAnimator.Play(portraitIdleStates[UnityEngine.Random.Range(0, portraitIdleStates.Length)]);
            yield break;
        }

        public override void SetSelection(bool selected)
        {
            Logic.Persons.PersonAssistant person = this.personInfo as Logic.Persons.PersonAssistant;



            Logic.Persons.Tasks.TaskAssistantWork workTask = person.FindTask<Logic.Persons.Tasks.TaskAssistantWork>(true);
            if (workTask != null)
            {
                // Set only when the assistant currently has a work task.
                workTask.personIsSelected = selected;
            }

            base.SetSelection(selected);
        }
    }
}
