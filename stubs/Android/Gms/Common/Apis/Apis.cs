// Stand-in of Android.Gms.Common.Apis: a GoogleApiClient that connects on the device's main looper and results delivered there.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.Gms.Common.Apis
{
    public sealed class Api : Java.Lang.Object
    {
        internal Api(string name)
        {
            Name = name;
        }

        internal string Name { get; }
    }

    public interface IResultCallback : IJavaObject
    {
        void OnResult(Java.Lang.Object result);
    }

    public sealed class Statuses : Java.Lang.Object
    {
        internal Statuses(int statusCode)
        {
            StatusCode = statusCode;
        }

        public int StatusCode { get; }

        public bool IsSuccess => StatusCode == ConnectionResult.Success;

        public override string ToString()
        {
            return "Status{statusCode=" + (IsSuccess ? "SUCCESS" : StatusCode.ToString()) + ", resolution=null}";
        }
    }

    public abstract class PendingResult : Java.Lang.Object
    {
        public abstract void SetResultCallback(IResultCallback callback);
    }

    internal sealed class CompletedPendingResult : PendingResult
    {
        private readonly Java.Lang.Object _result;

        internal CompletedPendingResult(Java.Lang.Object result)
        {
            _result = result;
        }

        public override void SetResultCallback(IResultCallback callback)
        {
            DeviceHost.Post(() => callback.OnResult(_result));
        }
    }

    public abstract class GoogleApiClient : Java.Lang.Object
    {
        public interface IConnectionCallbacks : IJavaObject
        {
            void OnConnected(Bundle connectionHint);

            void OnConnectionSuspended(int cause);
        }

        public interface IOnConnectionFailedListener : IJavaObject
        {
            void OnConnectionFailed(ConnectionResult result);
        }

        public abstract bool IsConnected { get; }

        public abstract bool IsConnecting { get; }

        public abstract void Connect();

        public abstract void Disconnect();

        public sealed class Builder : Java.Lang.Object
        {
            private readonly Context _context;
            private readonly List<IConnectionCallbacks> _callbacks = new List<IConnectionCallbacks>();
            private readonly List<IOnConnectionFailedListener> _failedListeners = new List<IOnConnectionFailedListener>();
            private readonly List<Api> _apis = new List<Api>();

            public Builder(Context context)
            {
                _context = context;
            }

            public Builder AddConnectionCallbacks(IConnectionCallbacks listener)
            {
                _callbacks.Add(listener);
                return this;
            }

            public Builder AddOnConnectionFailedListener(IOnConnectionFailedListener listener)
            {
                _failedListeners.Add(listener);
                return this;
            }

            public Builder AddApi(Api api)
            {
                _apis.Add(api);
                return this;
            }

            public GoogleApiClient Build()
            {
                if (_apis.Count == 0)
                {
                    throw new InvalidOperationException("must call addApi() to add at least one API");
                }
                return new DeviceApiClient(_callbacks, _failedListeners);
            }
        }
    }

    internal sealed class DeviceApiClient : GoogleApiClient
    {
        private readonly List<IConnectionCallbacks> _callbacks;
        /// <summary>
        /// Connection-failed listeners are kept but never called, because Connect always ends in
        /// OnConnected; the real client reports failures to these listeners with a
        /// ConnectionResult.
        /// </summary>
        private readonly List<IOnConnectionFailedListener> _failedListeners;
        private volatile bool _connected;
        private volatile bool _connecting;

        internal DeviceApiClient(List<IConnectionCallbacks> callbacks, List<IOnConnectionFailedListener> failedListeners)
        {
            _callbacks = new List<IConnectionCallbacks>(callbacks);
            _failedListeners = new List<IOnConnectionFailedListener>(failedListeners);
        }

        public override bool IsConnected => _connected;

        public override bool IsConnecting => _connecting;

        // Play services are present, so the connection always succeeds on the next looper turn.
        public override void Connect()
        {
            if (_connected || _connecting)
            {
                return;
            }
            _connecting = true;
            DeviceHost.Post(() =>
            {
                if (!_connecting)
                {
                    return;
                }
                _connecting = false;
                _connected = true;
                foreach (var callback in _callbacks)
                {
                    callback.OnConnected(null);
                }
            });
        }

        public override void Disconnect()
        {
            _connecting = false;
            _connected = false;
        }
    }
}
