// Stands in for the Unity engine: an audio source; there is no audio output, so clips are not heard.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip)
        {
        }
    }
}
