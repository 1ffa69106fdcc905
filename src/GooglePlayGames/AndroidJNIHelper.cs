/*
 * IClientImpl builds a PlatformConfiguration and a TokenClient. The TokenClient returns the email
 * and access token directly and delivers the id token for a server client id through a callback.
 * ReportProgress reports an id's progress value and answers through a bool callback.
 */
using System;
using UnityEngine;

namespace GooglePlayGames
{
    internal interface IClientImpl {
        GooglePlayGames.Native.PInvoke.PlatformConfiguration CreatePlatformConfiguration();
        TokenClient CreateTokenClient(bool reset);
    }

    internal delegate void ReportProgress(string id, double progress,
        Action<bool> callback);

    internal interface TokenClient
    {
        string GetEmail();

        string GetAccessToken();

        void GetIdToken(string serverClientId, Action<string> idTokenCallback);

        void SetRationale(string rationale);

    }
}
