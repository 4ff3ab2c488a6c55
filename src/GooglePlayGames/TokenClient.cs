/*
 * Internal source of sign-in data: email by callback or directly, access token, ID token for a
 * server client, and a rationale.
 */
using System;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames
{
    internal interface TokenClient
    {
        void GetEmail(Action<CommonStatusCodes, string> callback);

        string GetEmail();

        string GetAccessToken();

        void GetIdToken(string serverClientId, Action<string> idTokenCallback);

        void SetRationale(string rationale);
    }
}
