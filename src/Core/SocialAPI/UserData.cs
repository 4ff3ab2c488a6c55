using UnityEngine;

namespace Core.SocialAPI
{
    /// <summary>
    /// A user of a social network: the player or one of their friends. The email is empty when
    /// unknown, and the image is set only for friends.
    /// </summary>
    public class UserData
    {
        public string userID;
        public string name;
        public string email;
        public Texture2D image;

        public UserData(string userID, string name, string email)
            : this(userID, name, email, null)
        {
        }

        public UserData(string userID, string name, string email, Texture2D image)
        {
            this.userID = userID;
            this.name = name;
            this.email = email;
            this.image = image;
        }
    }
}
