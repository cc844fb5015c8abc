// Stand-in of Mono.Android's Android.Locations: a location fix, the location service (the GPS provider is
// on while DeviceState.GpsOn is) and the geocoder, which names the nearest of a few known cities.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Android.Locations
{
    public class Location : Java.Lang.Object
    {
        public Location(string provider) { Provider = provider; }

        public string Provider { get; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }

        /// <summary>The device's present location.</summary>
        internal static Location OfDevice(string provider) =>
            new Location(provider) { Latitude = DeviceState.Latitude, Longitude = DeviceState.Longitude };
    }

    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";
        public const string NetworkProvider = "network";

        public bool IsProviderEnabled(string provider) =>
            provider == GpsProvider ? DeviceState.GpsOn : provider == NetworkProvider && DeviceState.GpsOn && DeviceState.NetworkOn;
    }

    public class Address : Java.Lang.Object
    {
        readonly string[] lines;

        internal Address(double latitude, double longitude, string[] lines, string locality, string adminArea, string postalCode)
        {
            Latitude = latitude;
            Longitude = longitude;
            this.lines = lines;
            Locality = locality;
            AdminArea = adminArea;
            PostalCode = postalCode;
        }

        public double Latitude { get; }
        public double Longitude { get; }
        public string Locality { get; }
        public string AdminArea { get; }
        public string PostalCode { get; }
        /// <summary>
        /// Fixed in this stub; on Android it is whatever the geocoder set, possibly null.
        /// </summary>
        public string CountryName => "India";
        public int MaxAddressLineIndex => lines.Length - 1;
        /// <summary>
        /// A negative index gives null here, unlike Android, which throws IllegalArgumentException.
        /// </summary>
        public string GetAddressLine(int index) => index >= 0 && index < lines.Length ? lines[index] : null;
    }

    /// <summary>Looking an address up needs the network, as on the phone.</summary>
    public class Geocoder : Java.Lang.Object
    {
        static readonly (double lat, double lon, string city, string state, string pin)[] cities =
        {
            (19.0760, 72.8777, "Mumbai", "Maharashtra", "400001"),
            (28.6139, 77.2090, "New Delhi", "Delhi", "110001"),
            (12.9716, 77.5946, "Bengaluru", "Karnataka", "560001"),
            (13.0827, 80.2707, "Chennai", "Tamil Nadu", "600001"),
            (22.5726, 88.3639, "Kolkata", "West Bengal", "700001"),
        };

        public Geocoder(Android.Content.Context context) { }

        /// <summary>
        /// Unlike Android, which throws IllegalArgumentException for out-of-range coordinates, this
        /// stub checks none and returns at most one address.
        /// </summary>
        public IList<Address> GetFromLocation(double latitude, double longitude, int maxResults)
        {
            if (!DeviceState.NetworkOn) throw new Java.IO.IOException("grpc failed");
            var c = cities.OrderBy(x => Math.Pow(x.lat - latitude, 2) + Math.Pow(x.lon - longitude, 2)).First();
            var line = c.city + ", " + c.state + " " + c.pin + ", India";
            return new List<Address> { new Address(latitude, longitude, new[] { line }, c.city, c.state, c.pin) }.Take(Math.Max(0, maxResults)).ToList();
        }
    }
}
