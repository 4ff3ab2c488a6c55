namespace Data.Person
{
    /// <summary>
    /// Social (emote) animations; the value is the animator's Social selector index.
    /// </summary>
    public enum AnimationSocial
    {
        Greeting,
        Dialog_Random,
        Facepalm,
        Support,
        Victory,
        VictoryJump
    }
}
