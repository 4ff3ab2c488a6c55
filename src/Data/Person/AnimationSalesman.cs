/*
 * Salesman animations: greeting, sadness, happiness, and five numbered idle variants.
 */
namespace Data.Person
{
    public enum AnimationSalesman
    {
        Greeting,
        Sadness,
        Idle_0,
        Idle_1,
        Idle_2,
        Idle_3,
        Idle_4,
        Happiness
    }
}
