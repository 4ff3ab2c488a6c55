/*
 * Movement animation kinds for a person: walking, fast walking, or running.
 */
namespace Data.Person
{
    public enum AnimationWalking
    {
        Walking,
        Running,
        WalkingFast
    }
}
