using Com.ZalnoVel.Net;
using Windows.ApplicationModel.Background;
using Windows.Storage;

namespace BackgroundTasks
{
    /// <summary>
    /// The entry point NetWorkStatus registers: stores whether the internet is reachable now.
    /// </summary>
    public sealed class NetworkStatusBackgroundTask : IBackgroundTask
    {
        public void Run(IBackgroundTaskInstance taskInstance)
        {
            ApplicationData.Current.LocalSettings.Values["InternetConnected"] = NetWorkStatus.GetInternetCondition();
        }
    }
}
