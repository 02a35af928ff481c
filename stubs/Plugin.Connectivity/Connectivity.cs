// Stand-in for Xam.Plugin.Connectivity (not served by the registry): the network state of this
// machine, which a test may switch off to play a phone without network.
using System.Linq;
using System.Net.NetworkInformation;
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity.Abstractions
{
    public interface IConnectivity
    {
        bool IsConnected { get; }
    }
}

namespace Plugin.Connectivity
{
    public class ConnectivityImplementation : IConnectivity
    {
        /// <summary>
        /// Set to true or false to play a network state; null reads the machine's interfaces.
        /// </summary>
        public bool? Override { get; set; }

        public bool IsConnected => Override ?? NetworkInterface.GetAllNetworkInterfaces().Any(i => i.OperationalStatus == OperationalStatus.Up);
    }

    public static class CrossConnectivity
    {
        public static IConnectivity Current { get; } = new ConnectivityImplementation();
    }
}
