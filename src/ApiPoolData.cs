using System;
using Com.ZalnoVel.Helper;

namespace Com.ZalnoVel.Common
{
    /// <summary>
    /// The state the network calls share: the device serials, the current user and the tokens.
    /// </summary>
    public sealed class ApiPoolData
    {
        private static readonly ApiPoolData instance = new ApiPoolData();

        public static ApiPoolData Instance
        {
            get { return instance; }
        }

        private ApiPoolData()
        {
            StartTick = (long)(DateTime.Now - DateTime.Parse("1970-1-1")).TotalSeconds;
        }

        public string SDID { get; set; } = "";

        public string SN { get; set; } = "";

        public string LocalSN { get; set; } = "";

        public bool IsLogedin { get; set; }

        public bool IsGetSystemTokenSuccess { get; set; }

        /// <summary>
        /// Seconds since 1970-01-01 on the local clock when the instance was made.
        /// </summary>
        public long StartTick { get; private set; }

        /// <summary>
        /// The system token that ApiPool.GetSystemToken stored, or "" before one is stored.
        /// </summary>
        public string OauthAccessToken
        {
            get { return (string)LocalSettingsHelper.GetSystemAccountContainer().Values["AccessToken"] ?? ""; }
        }
    }
}
