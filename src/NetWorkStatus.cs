/*
 * Tracks whether the device has internet access and tells listeners when that changes.
 * RegisterNetWorkTask records the current state in LocalSettings under "InternetConnected" and in
 * GlobleData.isNetworkOK, then registers two background tasks that fire on network state changes.
 * Both tasks report completion to OnCompleted. OnCompleted reloads the stored flag, fetches a
 * system token if one is still missing and the network is up, then raises OnInternetStatusChanged
 * on the UI dispatcher. The event fires only after RegisterNetWorkTask has attached the Completed
 * handlers.
 */
using Windows.ApplicationModel.Background;
using Windows.Networking.Connectivity;
using Windows.Storage;
using System;
using System.IO.IsolatedStorage;
using Com.ZalnoVel.Common;
using Com.ZalnoVel.Common.Util;
using Com.ZalnoVel.Common.Crash;


namespace Com.ZalnoVel.Net
{
    public sealed class NetWorkStatus
    {
        private const string BackgroundTaskEntryPoint = "BackgroundTasks.NetworkStatusBackgroundTask";
        private const string BackgroundTaskWithConditionName = "ZalnoVel_NetworkStatusWithInternetPresent";
        private static NetWorkStatus _instance;

        /// <summary>
        /// Creates the instance on the first call and returns that same instance afterwards.
        /// </summary>
        public static NetWorkStatus GetInstance()
        {
            if (_instance == null)
            {
                _instance = new NetWorkStatus();
            }
            return _instance;
        }

        /// <summary>
        /// Network status changed event
        /// </summary>
        public event EventHandler OnInternetStatusChanged;

        public void RegisterNetWorkTask()
        {
            try
            {
                // These are the same two names that are registered below.
                BackgroundTaskHelper.UnregisterBackgroundTasks("ZalnoVel_NetworkStatusWithInternetPresent1");
                BackgroundTaskHelper.UnregisterBackgroundTasks("ZalnoVel_NetworkStatusWithInternetPresent2");
                var localSettings = ApplicationData.Current.LocalSettings;
                bool isInternetCondition = GetInternetCondition();
                // Stored so OnCompleted can read the flag back from settings when a task
                // completes.
                localSettings.Values["InternetConnected"] = isInternetCondition;
                GlobleData.isNetworkOK = isInternetCondition;

                // Passing false makes the trigger repeat on every network change rather than fire
                // once. The condition restricts this registration to moments when internet is
                // unavailable; the next one covers the available case.
                var offlineRegistration = BackgroundTaskHelper.RegisterBackgroundTask(
                    "ZalnoVel_NetworkStatusWithInternetPresent1",
                    BackgroundTaskEntryPoint,
                    new SystemTrigger(SystemTriggerType.NetworkStateChange, false),
                    new SystemCondition(SystemConditionType.InternetNotAvailable));

                var onlineRegistration = BackgroundTaskHelper.RegisterBackgroundTask(
                    "ZalnoVel_NetworkStatusWithInternetPresent2",
                    BackgroundTaskEntryPoint,
                    new SystemTrigger(SystemTriggerType.NetworkStateChange, false),
                    new SystemCondition(SystemConditionType.InternetAvailable));

                offlineRegistration.Completed += OnCompleted;
                onlineRegistration.Completed += OnCompleted;
            }
            catch (Exception ex)
            {
                CrashReportTrace.WriteException(ex);
            }
        }

        private async void OnCompleted(IBackgroundTaskRegistration task, BackgroundTaskCompletedEventArgs args)
        {
            var localSettings = ApplicationData.Current.LocalSettings;
            // This is null if the key was never written, and the code then falls back to a live
            // check.
            object internetConnected = localSettings.Values["InternetConnected"];
            if (internetConnected != null)
            {
                GlobleData.isNetworkOK = (bool)internetConnected;
            }
            else
            {
                GlobleData.isNetworkOK = GetInternetCondition();
            }
            // A token is requested only while none has been obtained and the network is considered
            // up.
            if (!ApiPoolData.Instance.IsGetSystemTokenSuccess)
            {
                if (GlobleData.isNetworkOK)
                {
                    await ApiPool.Instance.GetSystemTokenAndSetStatus();
                }
            }
            // Runs after any token request has finished, so listeners see the updated state.
            UIDispatcher.BeginInvoke(OnStatusChanged);
        }

        private void OnStatusChanged()
        {
            if (OnInternetStatusChanged != null)
            {
                OnInternetStatusChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Returns true when a connection profile with a network adapter exists, without testing
        /// whether a host is reachable. Any exception yields false.
        /// </summary>
        public static bool GetInternetCondition()
        {
            bool isInternetConditions = false;
            try
            {
                var profile = NetworkInformation.GetInternetConnectionProfile();
                if (profile == null)
                {
                    isInternetConditions = false;
                    return isInternetConditions;
                }
                var adapter = profile.NetworkAdapter;
                if (adapter == null)
                {
                    isInternetConditions = false;
                    return isInternetConditions;
                }
                isInternetConditions = true;
            }
            catch (Exception)
            {
            }
            return isInternetConditions;
        }
    }
}
