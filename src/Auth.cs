using System.Collections.Generic;
using Com.ZalnoVel.Common;
using Windows.Storage;

namespace Com.ZalnoVel.Data
{
    /// <summary>
    /// A logged-in user account; the credential tables are keyed by user name.
    /// </summary>
    public class Auth
    {
        public bool Success { get; set; }

        public string Challenge { get; set; }

        public string UserName { get; set; }

        public string Milkcode { get; set; }

        public Dictionary<string, string> DEV2_SDIDCredential { get; } = new Dictionary<string, string>();

        public Dictionary<string, string> SDIDCredential { get; } = new Dictionary<string, string>();

        public Dictionary<string, string> DEV2_SDToken { get; } = new Dictionary<string, string>();

        public Dictionary<string, string> SDToken { get; } = new Dictionary<string, string>();

        /// <summary>
        /// Stores the account in the local settings and makes it the current one.
        /// </summary>
        public void SaveAccount()
        {
            ApplicationDataContainer account = ApplicationData.Current.LocalSettings.CreateContainer("Account", ApplicationDataCreateDisposition.Always);
            account.Values["UserName"] = UserName;
            account.Values["DEV2_SDIDCredential"] = DEV2_SDIDCredential[UserName];
            account.Values["SDIDCredential"] = SDIDCredential[UserName];
            account.Values["DEV2_SDToken"] = DEV2_SDToken[UserName];
            account.Values["SDToken"] = SDToken[UserName];
            account.Values["Milkcode"] = Milkcode;

            ApiPoolData.Instance.SDID = SDIDCredential[UserName];
            ApiPoolData.Instance.IsLogedin = true;
        }
    }
}
