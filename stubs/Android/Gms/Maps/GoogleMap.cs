// Stand-in for Google Play Services (Android.Gms.Maps): the map fragment and the map, which keeps what the app draws.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Gms.Maps.Model;
using Android.Locations;

namespace Android.Gms.Maps
{
	public class SupportMapFragment : Android.Support.V4.App.Fragment
	{
		public SupportMapFragment()
		{
			// The map exists from construction; Play Services' deprecated Map getter gives null
			// until the fragment's view has been made.
			Map = new GoogleMap(this);
		}

		public GoogleMap Map { get; private set; }
	}

	public class GoogleMap : Java.Lang.Object
	{
		readonly SupportMapFragment fragment;
		readonly List<Marker> markers = new List<Marker>();
		readonly List<Circle> circles = new List<Circle>();
		readonly List<Polyline> polylines = new List<Polyline>();
		FixListener myLocation;

		internal GoogleMap(SupportMapFragment fragment)
		{
			this.fragment = fragment;
			UiSettings = new UiSettings();
		}

		public event EventHandler<MyLocationChangeEventArgs> MyLocationChange;

		public UiSettings UiSettings { get; private set; }

		public IReadOnlyList<Marker> Markers
		{
			get { return markers; }
		}

		public IReadOnlyList<Circle> Circles
		{
			get { return circles; }
		}

		public IReadOnlyList<Polyline> Polylines
		{
			get { return polylines; }
		}

		/// <summary>
		/// The last camera move (its bounds and padding, or its position).
		/// </summary>
		public CameraUpdate LastCameraUpdate { get; private set; }

		/// <summary>
		/// The my-location layer takes gps fixes from the device's LocationManager while the
		/// map's activity is the resumed one.
		/// </summary>
		public bool MyLocationEnabled
		{
			get { return myLocation != null; }
			set
			{
				if (value && myLocation == null)
				{
					myLocation = new FixListener(OnFix);
					LocationManager.Device.RequestLocationUpdates(LocationManager.GpsProvider, 0, 0, myLocation);
				}
				else if (!value && myLocation != null)
				{
					LocationManager.Device.RemoveUpdates(myLocation);
					myLocation = null;
				}
			}
		}

		void OnFix(Locations.Location location)
		{
			if (fragment.Activity != null && fragment.Activity != ActivityThread.Current.ResumedActivity)
			{
				return;
			}
			MyLocationChange?.Invoke(this, new MyLocationChangeEventArgs(location));
		}

		public Marker AddMarker(MarkerOptions options)
		{
			var marker = new Marker { Position = options.Position, Title = options.Title };
			markers.Add(marker);
			return marker;
		}

		public Circle AddCircle(CircleOptions options)
		{
			var circle = new Circle { Center = options.Center, Radius = options.Radius, FillColor = options.FillColor, StrokeColor = options.StrokeColor };
			circles.Add(circle);
			return circle;
		}

		public Polyline AddPolyline(PolylineOptions options)
		{
			var polyline = new Polyline { Points = options.Points.ToArray(), Width = options.Width, Color = options.Color };
			polylines.Add(polyline);
			return polyline;
		}

		public void Clear()
		{
			markers.Clear();
			circles.Clear();
			polylines.Clear();
		}

		/// <summary>
		/// The update is only recorded; no camera position is kept or applied, so a later read of
		/// LastCameraUpdate is the only effect.
		/// </summary>
		public void MoveCamera(CameraUpdate update)
		{
			LastCameraUpdate = update;
		}

		public class MyLocationChangeEventArgs : EventArgs
		{
			public MyLocationChangeEventArgs(Locations.Location location)
			{
				Location = location;
			}

			public Locations.Location Location { get; private set; }
		}
	}

	public class UiSettings : Java.Lang.Object
	{
		public bool MyLocationButtonEnabled { get; set; } = true;
	}

	public class CameraUpdate : Java.Lang.Object
	{
		public LatLngBounds Bounds { get; internal set; }
		public int Padding { get; internal set; }
		public CameraPosition Position { get; internal set; }
	}

	public static class CameraUpdateFactory
	{
		public static CameraUpdate NewLatLngBounds(LatLngBounds bounds, int padding)
		{
			return new CameraUpdate { Bounds = bounds, Padding = padding };
		}

		public static CameraUpdate NewCameraPosition(CameraPosition position)
		{
			return new CameraUpdate { Position = position };
		}
	}
}
