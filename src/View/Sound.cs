/*
 * Plays the game's two sound effects as one-shots through one AudioSource. Callers reach it
 * through the static instance, which the latest instance to wake takes over and which is cleared
 * only when that same instance is destroyed.
 */
using UnityEngine;

namespace View
{
    /// <summary>
    /// The game's one-shot sound effects; the scene holds a single instance.
    /// </summary>
    [DisallowMultipleComponent]
    public class Sound : MonoBehaviour
    {
        public static Sound instance { get; private set; }

        public AudioSource audioSource;
        public AudioClip visitorSelectClip;
        public AudioClip newVisitorClip;

        private void Awake()
        {
            instance = this;
            if (audioSource == null)
                audioSource = GetComponent<AudioSource>();
        }

        private void OnDestroy()
        {
            if (instance == this)
                instance = null;
        }

        public void VisitorSelect()
        {
            Play(visitorSelectClip);
        }

        public void NewVisitor()
        {
            Play(newVisitorClip);
        }

        private void Play(AudioClip clip)
        {
            // A missing source or an unassigned clip makes the call do nothing rather than throw.
            if (audioSource != null && clip != null)
                audioSource.PlayOneShot(clip);
        }
    }
}
