// Stand-in of Google Play services (Android.Gms.Common, .Common.Apis, .Location): the services are
// installed; a client connects on the UI thread, and fused location reports the device's location
// (DeviceState.Latitude/Longitude) at the requested interval while GPS is on and the client connected.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Gms.Common;
using Android.Gms.Common.Apis;

namespace Android.Gms.Common
{
    public class ConnectionResult : Java.Lang.Object
    {
        public const int Success = 0;
        public const int ServiceMissing = 1;
    }

    public static class GooglePlayServicesUtil
    {
        /// <summary>
        /// Always reports success whatever the device, while the real call checks the installed
        /// services.
        /// </summary>
        public static int IsGooglePlayServicesAvailable(Android.Content.Context context) => ConnectionResult.Success;
        public static bool IsUserRecoverableError(int errorCode) => errorCode == ConnectionResult.ServiceMissing;
        /// <summary>
        /// Gives "SERVICE_MISSING" for every non-zero code, unlike the real call, which names each
        /// code.
        /// </summary>
        public static string GetErrorString(int errorCode) => errorCode == ConnectionResult.Success ? "SUCCESS" : "SERVICE_MISSING";
    }
}

namespace Android.Gms.Common.Apis
{
    public class Api : Java.Lang.Object
    {
    }

    public class GoogleApiClient : Java.Lang.Object
    {
        readonly IConnectionCallbacks callbacks;

        GoogleApiClient(IConnectionCallbacks callbacks) { this.callbacks = callbacks; }

        public bool IsConnected { get; private set; }

        public void Connect()
        {
            Phone.Post(() =>
            {
                if (IsConnected) return;
                IsConnected = true;
                callbacks?.OnConnected(null);
            });
        }

        public void Disconnect() { IsConnected = false; }

        public interface IConnectionCallbacks
        {
            void OnConnected(Android.OS.Bundle connectionHint);
            void OnConnectionSuspended(int cause);
        }

        public interface IOnConnectionFailedListener
        {
            void OnConnectionFailed(ConnectionResult result);
        }

        public class Builder : Java.Lang.Object
        {
            readonly IConnectionCallbacks callbacks;
            readonly List<Api> apis = new List<Api>();

            /// <summary>
            /// The context and the failure listener are ignored, so a failed connection is never
            /// reported to the app.
            /// </summary>
            public Builder(Android.Content.Context context, IConnectionCallbacks connectedListener, IOnConnectionFailedListener connectionFailedListener)
            {
                callbacks = connectedListener;
            }

            public Builder AddApi(Api api) { apis.Add(api); return this; }

            public GoogleApiClient Build()
            {
                if (apis.Count == 0) throw new Java.Lang.IllegalStateException("must call addApi() to add at least one API");
                return new GoogleApiClient(callbacks);
            }
        }
    }
}

namespace Android.Gms.Location
{
    public interface ILocationListener
    {
        void OnLocationChanged(Android.Locations.Location location);
    }

    public class LocationRequest : Java.Lang.Object
    {
        public const int PriorityHighAccuracy = 100;

        public int Priority { get; private set; } = 102;
        public long Interval { get; private set; } = 3600000;
        public long FastestInterval { get; private set; } = 600000;

        public LocationRequest SetPriority(int priority) { Priority = priority; return this; }
        public LocationRequest SetInterval(long millis) { Interval = millis; return this; }
        public LocationRequest SetFastestInterval(long millis) { FastestInterval = millis; return this; }
    }

    public interface IFusedLocationProviderApi
    {
        void RequestLocationUpdates(GoogleApiClient client, LocationRequest request, ILocationListener listener);
    }

    public static class LocationServices
    {
        public static Api API { get; } = new Api();
        public static IFusedLocationProviderApi FusedLocationApi { get; } = new Fused();

        /// <summary>A fix now, then one each interval, on the UI thread, while the client stays connected.</summary>
        class Fused : IFusedLocationProviderApi
        {
            public void RequestLocationUpdates(GoogleApiClient client, LocationRequest request, ILocationListener listener)
            {
                if (!client.IsConnected) throw new Java.Lang.IllegalStateException("GoogleApiClient is not connected yet.");
                Report(client, request, listener);
            }

            static void Report(GoogleApiClient client, LocationRequest request, ILocationListener listener)
            {
                if (!client.IsConnected) return;
                if (DeviceState.GpsOn) listener.OnLocationChanged(Android.Locations.Location.OfDevice("fused"));
                // Waits the larger of the two intervals between fixes, so with the defaults of
                // 3600000 and 600000 a fix comes each hour; the real provider aims at Interval and
                // may deliver as often as FastestInterval.
                Task.Delay((int)Math.Max(request.FastestInterval, request.Interval)).ContinueWith(_ => Phone.Post(() => Report(client, request, listener)));
            }
        }
    }
}
