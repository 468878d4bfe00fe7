// Stand-in for the Google maps control Maui.GoogleMaps (not served by any registry here; used by
// src/Views/Entur/TransportMapView.cs): a plain stand-in map view, not a renderer. Map is a View
// with no handler that holds what the app sets (pins, circles, polylines, style, map type, UI
// settings, the region from MoveToRegion and the last camera update from AnimateCamera) and shows
// nothing.
using System.Collections.ObjectModel;

namespace Maui.GoogleMaps
{
    public enum MapType
    {
        Street,
        Satellite,
        Hybrid,
        None,
    }

    public enum PinType
    {
        Generic,
        Place,
    }

    public readonly struct Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }
    }

    public readonly struct Distance
    {
        private Distance(double meters) => Meters = meters;

        public double Meters { get; }

        public static Distance FromMiles(double miles) => new(miles * 1609.344);
        public static Distance FromKilometers(double kilometers) => new(kilometers * 1000);
    }

    public sealed class MapSpan
    {
        private MapSpan(Position center, Distance radius)
        {
            Center = center;
            Radius = radius;
        }

        public Position Center { get; }
        public Distance Radius { get; }

        public static MapSpan FromCenterAndRadius(Position center, Distance radius) => new(center, radius);
    }

    public sealed class Bounds
    {
        public Bounds(Position southWest, Position northEast)
        {
            SouthWest = southWest;
            NorthEast = northEast;
        }

        public Position SouthWest { get; }
        public Position NorthEast { get; }
    }

    public sealed class CameraPosition
    {
        public CameraPosition(Position target, double zoom, double bearing, double tilt)
        {
            Target = target;
            Zoom = zoom;
            Bearing = bearing;
            Tilt = tilt;
        }

        public Position Target { get; }
        public double Zoom { get; }
        public double Bearing { get; }
        public double Tilt { get; }
    }

    /// <summary>Either a camera position or bounds with padding.</summary>
    public sealed class CameraUpdate
    {
        internal CameraUpdate(CameraPosition position, Bounds bounds, int padding)
        {
            Position = position;
            Bounds = bounds;
            Padding = padding;
        }

        public CameraPosition Position { get; }
        public Bounds Bounds { get; }
        public int Padding { get; }
    }

    public static class CameraUpdateFactory
    {
        public static CameraUpdate NewCameraPosition(CameraPosition position) => new(position, null, 0);
        public static CameraUpdate NewBounds(Bounds bounds, int padding) => new(null, bounds, padding);
    }

    public sealed class BitmapDescriptor
    {
        internal BitmapDescriptor(string bundleName) => BundleName = bundleName;

        public string BundleName { get; }
    }

    public static class BitmapDescriptorFactory
    {
        public static BitmapDescriptor FromBundle(string bundleName) => new(bundleName);
    }

    public sealed class MapStyle
    {
        private MapStyle(string json) => Json = json;

        public string Json { get; }

        public static MapStyle FromJson(string json) => new(json);
    }

    public class Pin
    {
        public PinType Type { get; set; }
        public string Label { get; set; }
        public string Address { get; set; }
        public Position Position { get; set; }
        public object Tag { get; set; }
        public BitmapDescriptor Icon { get; set; }
    }

    public class Polyline
    {
        public float StrokeWidth { get; set; }
        public Color StrokeColor { get; set; }
        public IList<Position> Positions { get; } = new List<Position>();
    }

    public class Circle
    {
        public float StrokeWidth { get; set; }
        public Color StrokeColor { get; set; }
        public Color FillColor { get; set; }
        public Position Center { get; set; }
        public Distance Radius { get; set; }
    }

    public sealed class UiSettings
    {
        public bool ZoomControlsEnabled { get; set; } = true;
        public bool ScrollGesturesEnabled { get; set; } = true;
        public bool ZoomGesturesEnabled { get; set; } = true;
    }

    public sealed class MapClickedEventArgs : EventArgs
    {
        public MapClickedEventArgs(Position point) => Point = point;

        public Position Point { get; }
    }

    public class Map : View
    {
        public bool IsTrafficEnabled { get; set; }
        public bool IsIndoorEnabled { get; set; }
        public MapType MapType { get; set; }
        public MapStyle MapStyle { get; set; }
        public UiSettings UiSettings { get; } = new();
        public IList<Pin> Pins { get; } = new ObservableCollection<Pin>();
        public IList<Circle> Circles { get; } = new ObservableCollection<Circle>();
        public IList<Polyline> Polylines { get; } = new ObservableCollection<Polyline>();

        /// <summary>The region of the last MoveToRegion.</summary>
        public MapSpan VisibleRegion { get; private set; }

        /// <summary>The last AnimateCamera update.</summary>
        public CameraUpdate CameraUpdate { get; private set; }

#pragma warning disable CS0067 // never raised: the stand-in shows nothing to tap
        public event EventHandler<MapClickedEventArgs> MapClicked;
#pragma warning restore CS0067

        public void MoveToRegion(MapSpan region, bool animate = true) => VisibleRegion = region;

        public Task AnimateCamera(CameraUpdate update, TimeSpan? duration = null)
        {
            CameraUpdate = update;
            return Task.CompletedTask;
        }
    }
}
