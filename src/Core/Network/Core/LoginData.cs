namespace Core.Network.Core
{
    /// <summary>
    /// Core.SocialAPI declares another OnLoginComplete that takes only a LoginResult.
    /// </summary>
    public delegate void OnLoginComplete(LoginStatus status, LoginData loginData, bool isNewClientID);
}
