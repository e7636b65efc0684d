// Stand-in for Xam.Plugin.Connectivity (not served here): the network state read from this
// machine's network interfaces (connected when any interface is up, the loopback included),
// a real TCP connection attempt for IsRemoteReachable, and ConnectivityChanged raised when the
// machine's addresses or availability change. Tests can switch it Offline to reach the screens'
// no-network paths.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading.Tasks;
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity.Abstractions
{
    public enum ConnectionType
    {
        WiFi,
        Desktop,
        Other
    }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public bool IsConnected { get; set; }
    }

    public delegate void ConnectivityChangedEventHandler(object sender, ConnectivityChangedEventArgs e);
}

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        static readonly Connectivity current = new Connectivity();

        public static Connectivity Current => current;
    }

    public sealed class Connectivity
    {
        volatile bool offline;

        internal Connectivity()
        {
            try
            {
                NetworkChange.NetworkAddressChanged += (s, e) => MachineChanged();
                NetworkChange.NetworkAvailabilityChanged += (s, e) => MachineChanged();
            }
            catch (Exception) { } // no change notifications on this platform: the state is still read on each call
        }

        public event ConnectivityChangedEventHandler ConnectivityChanged;

        /// <summary>Switches the network off (true) or back to the machine's state (false), as a test's airplane mode.</summary>
        public bool Offline
        {
            get => offline;
            set
            {
                if (offline == value)
                    return;
                offline = value;
                Raise();
            }
        }

        public bool IsConnected => !offline && UpInterfaces().Any();

        public IEnumerable<ConnectionType> ConnectionTypes =>
            offline ? new List<ConnectionType>() : UpInterfaces().Select(Map).Distinct().ToList();

        public Task<bool> IsRemoteReachable(string host, int msTimeout = 5000) => IsRemoteReachable(host, 80, msTimeout);

        public async Task<bool> IsRemoteReachable(string host, int port, int msTimeout)
        {
            if (!IsConnected || string.IsNullOrWhiteSpace(host))
                return false;
            using (var client = new TcpClient())
            {
                try
                {
                    var connect = client.ConnectAsync(HostName(host), port);
                    _ = connect.ContinueWith(t => t.Exception, TaskContinuationOptions.OnlyOnFaulted);
                    if (await Task.WhenAny(connect, Task.Delay(msTimeout)).ConfigureAwait(false) != connect)
                        return false;
                    await connect.ConfigureAwait(false);
                    return client.Connected;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        // "https://www.google.com" -> "www.google.com"
        static string HostName(string host)
        {
            if (Uri.TryCreate(host, UriKind.Absolute, out var uri) && !string.IsNullOrEmpty(uri.Host))
                return uri.Host;
            return host.Split('/')[0];
        }

        static IEnumerable<NetworkInterface> UpInterfaces()
        {
            NetworkInterface[] all;
            try { all = NetworkInterface.GetAllNetworkInterfaces(); }
            catch (NetworkInformationException) { return Enumerable.Empty<NetworkInterface>(); }
            return all.Where(n => n.OperationalStatus == OperationalStatus.Up ||
                                  n.NetworkInterfaceType == NetworkInterfaceType.Loopback && n.OperationalStatus == OperationalStatus.Unknown);
        }

        static ConnectionType Map(NetworkInterface n)
        {
            switch (n.NetworkInterfaceType)
            {
                case NetworkInterfaceType.Wireless80211:
                    return ConnectionType.WiFi;
                case NetworkInterfaceType.Ethernet:
                case NetworkInterfaceType.Ethernet3Megabit:
                case NetworkInterfaceType.FastEthernetT:
                case NetworkInterfaceType.FastEthernetFx:
                case NetworkInterfaceType.GigabitEthernet:
                    return ConnectionType.Desktop;
                default:
                    return ConnectionType.Other;
            }
        }

        // The machine's notifications come on a background thread; a phone raises them on its
        // main thread, so they are passed there when the app's platform is up.
        void MachineChanged()
        {
            if (offline)
                return;
            try
            {
                Xamarin.Forms.Device.BeginInvokeOnMainThread(Raise);
            }
            catch (Exception)
            {
                Raise();
            }
        }

        void Raise() => ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs { IsConnected = IsConnected });
    }
}
