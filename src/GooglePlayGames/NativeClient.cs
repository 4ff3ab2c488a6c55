/*
 * Internal hooks for a native client: creating token clients, fetching player stats through a
 * native API pointer, and building platform configuration, plus a progress-reporting delegate.
 */
using System;
using GooglePlayGames.BasicApi;
using GooglePlayGames.Native.PInvoke;

namespace GooglePlayGames
{
    internal interface IClientImpl
    {
        TokenClient CreateTokenClient(string playerId, bool reset);

        void GetPlayerStats(
            IntPtr apiClientPtr,
            Action<CommonStatusCodes, PlayerStats> callback);

        PlatformConfiguration CreatePlatformConfiguration();
    }

    internal delegate void ReportProgress(string id, double progress, Action<bool> callback);
}
