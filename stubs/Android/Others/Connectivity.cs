// Stand-in of Connectivity.Plugin: network state from the device's ConnectivityManager; changes arrive as its connectivity broadcasts.
using System;
using Android.App;
using Android.Content;
using Android.Net;

namespace Connectivity.Plugin.Abstractions
{
    public class ConnectivityChangedEventArgs : EventArgs
    {
        public bool IsConnected { get; set; }
    }

    public delegate void ConnectivityChangedEventHandler(object sender, ConnectivityChangedEventArgs e);

    /// <summary>
    /// Declares only IsConnected and ConnectivityChanged, whereas the plugin's interface also
    /// offers connection types, bandwidths and reachability checks.
    /// </summary>
    public interface IConnectivity
    {
        bool IsConnected { get; }

        event ConnectivityChangedEventHandler ConnectivityChanged;
    }
}

namespace Connectivity.Plugin
{
    using Connectivity.Plugin.Abstractions;

    public static class CrossConnectivity
    {
        private static readonly Lazy<IConnectivity> Implementation = new Lazy<IConnectivity>(() => new ConnectivityImplementation());

        public static IConnectivity Current => Implementation.Value;
    }

    internal sealed class ConnectivityImplementation : IConnectivity
    {
        private readonly ConnectivityChangeReceiver _receiver;
        private bool _lastConnected;

        internal ConnectivityImplementation()
        {
            _lastConnected = IsConnected;
            _receiver = new ConnectivityChangeReceiver(this);
            Application.Context.RegisterReceiver(_receiver, new IntentFilter(ConnectivityManager.ConnectivityAction));
        }

        public event ConnectivityChangedEventHandler ConnectivityChanged;

        public bool IsConnected
        {
            get
            {
                var manager = (ConnectivityManager)Application.Context.GetSystemService(Context.ConnectivityService);
                var info = manager?.ActiveNetworkInfo;
                return info != null && info.IsConnected;
            }
        }

        internal void OnNetworkChanged()
        {
            bool connected = IsConnected;
            if (connected == _lastConnected)
            {
                return;
            }
            _lastConnected = connected;
            ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs { IsConnected = connected });
        }

        private sealed class ConnectivityChangeReceiver : BroadcastReceiver
        {
            private readonly ConnectivityImplementation _owner;

            internal ConnectivityChangeReceiver(ConnectivityImplementation owner)
            {
                _owner = owner;
            }

            public override void OnReceive(Context context, Intent intent)
            {
                _owner.OnNetworkChanged();
            }
        }
    }
}
