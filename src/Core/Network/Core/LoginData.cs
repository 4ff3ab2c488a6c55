namespace Core.Network.Core
{
    /// <summary>
    /// Core.SocialAPI declares another OnLoginComplete that takes only a LoginResult.
    /// </summary>
    public delegate void OnLoginComplete(LoginStatus status, LoginData loginData, bool isNewClientID);

    public enum LoginStatus
    {
        OK,
        Failed
    }

    /// <summary>
    /// What the server hands back on login; nothing in the game reads its contents yet.
    /// </summary>
    public class LoginData
    {
    }
}
