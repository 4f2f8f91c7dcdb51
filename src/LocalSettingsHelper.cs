using Windows.Storage;

namespace Com.ZalnoVel.Helper
{
    public static class LocalSettingsHelper
    {
        public static ApplicationDataContainer GetSystemAccountContainer()
        {
            return ApplicationData.Current.LocalSettings.CreateContainer("SystemAccount", ApplicationDataCreateDisposition.Always);
        }
    }
}
