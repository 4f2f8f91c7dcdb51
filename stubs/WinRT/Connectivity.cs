// Stand-in for the Windows Runtime's Windows.Networking.Connectivity, which exists only on
// Windows: the internet profile is read from this machine's network interfaces.
using System.Net.NetworkInformation;

namespace Windows.Networking.Connectivity
{
    public static class NetworkInformation
    {
        /// <summary>
        /// A profile when an up, non-loopback interface has a gateway, else null.
        /// </summary>
        public static ConnectionProfile GetInternetConnectionProfile()
        {
            foreach (NetworkInterface networkInterface in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (networkInterface.OperationalStatus == OperationalStatus.Up
                    && networkInterface.NetworkInterfaceType != NetworkInterfaceType.Loopback
                    && networkInterface.GetIPProperties().GatewayAddresses.Count > 0)
                {
                    return new ConnectionProfile();
                }
            }
            return null;
        }
    }

    public sealed class ConnectionProfile
    {
        internal ConnectionProfile()
        {
        }

        public NetworkAdapter NetworkAdapter { get; } = new NetworkAdapter();
    }

    public sealed class NetworkAdapter
    {
        internal NetworkAdapter()
        {
        }
    }
}
