// Stand-in for Google Play Services (Android.Gms.Maps.Model): positions, bounds and the shapes drawn on a map.
using System;
using System.Collections.Generic;
using Android.Graphics;

namespace Android.Gms.Maps.Model
{
	public class LatLng : Java.Lang.Object
	{
		/// <summary>
		/// Values are kept as given; Play Services clamps latitude to -90..90 and wraps longitude
		/// into -180..180.
		/// </summary>
		public LatLng(double latitude, double longitude)
		{
			Latitude = latitude;
			Longitude = longitude;
		}

		public double Latitude { get; private set; }
		public double Longitude { get; private set; }
	}

	public class LatLngBounds : Java.Lang.Object
	{
		/// <summary>
		/// No check is made; Play Services throws when the southwest latitude is north of the
		/// northeast one.
		/// </summary>
		public LatLngBounds(LatLng southwest, LatLng northeast)
		{
			Southwest = southwest;
			Northeast = northeast;
		}

		public LatLng Southwest { get; private set; }
		public LatLng Northeast { get; private set; }

		public class Builder : Java.Lang.Object
		{
			double south = double.MaxValue, west = double.MaxValue, north = double.MinValue, east = double.MinValue;

			public Builder Include(LatLng point)
			{
				south = Math.Min(south, point.Latitude);
				north = Math.Max(north, point.Latitude);
				// Plain min and max of longitudes, so points either side of the 180° line give a
				// bounds spanning the globe; Play Services picks the narrower span across it.
				west = Math.Min(west, point.Longitude);
				east = Math.Max(east, point.Longitude);
				return this;
			}

			public LatLngBounds Build()
			{
				if (south > north)
				{
					throw new Java.Lang.IllegalStateException("no included points");
				}
				return new LatLngBounds(new LatLng(south, west), new LatLng(north, east));
			}
		}
	}

	public class CameraPosition : Java.Lang.Object
	{
		public CameraPosition(LatLng target, float zoom, float tilt, float bearing)
		{
			Target = target;
			Zoom = zoom;
			Tilt = tilt;
			Bearing = bearing;
		}

		public LatLng Target { get; private set; }
		public float Zoom { get; private set; }
		public float Tilt { get; private set; }
		public float Bearing { get; private set; }
	}

	public class BitmapDescriptor : Java.Lang.Object
	{
		internal BitmapDescriptor(Bitmap bitmap)
		{
			Bitmap = bitmap;
		}

		public Bitmap Bitmap { get; private set; }
	}

	public static class BitmapDescriptorFactory
	{
		public static BitmapDescriptor FromBitmap(Bitmap image)
		{
			return new BitmapDescriptor(image);
		}
	}

	public class MarkerOptions : Java.Lang.Object
	{
		public LatLng Position { get; private set; }
		public string Title { get; private set; }

		public MarkerOptions SetPosition(LatLng position)
		{
			Position = position;
			return this;
		}

		public MarkerOptions SetTitle(string title)
		{
			Title = title;
			return this;
		}
	}

	public class Marker : Java.Lang.Object
	{
		public LatLng Position { get; internal set; }
		public string Title { get; internal set; }
		public BitmapDescriptor Icon { get; private set; }

		public void SetIcon(BitmapDescriptor icon)
		{
			Icon = icon;
		}
	}

	public class CircleOptions : Java.Lang.Object
	{
		public LatLng Center { get; private set; }
		public double Radius { get; private set; }
		public int FillColor { get; private set; }
		/// <summary>
		/// Defaults to 0 (transparent); Play Services' CircleOptions defaults stroke to opaque
		/// black.
		/// </summary>
		public int StrokeColor { get; private set; }

		public CircleOptions InvokeCenter(LatLng center)
		{
			Center = center;
			return this;
		}

		public CircleOptions InvokeRadius(double radius)
		{
			Radius = radius;
			return this;
		}

		public CircleOptions InvokeFillColor(int color)
		{
			FillColor = color;
			return this;
		}

		public CircleOptions InvokeStrokeColor(int color)
		{
			StrokeColor = color;
			return this;
		}
	}

	public class Circle : Java.Lang.Object
	{
		public LatLng Center { get; internal set; }
		public double Radius { get; internal set; }
		public int FillColor { get; internal set; }
		public int StrokeColor { get; internal set; }
	}

	public class PolylineOptions : Java.Lang.Object
	{
		public PolylineOptions()
		{
			Points = new List<LatLng>();
		}

		public List<LatLng> Points { get; private set; }
		public float Width { get; private set; } = 10;
		public int Color { get; private set; } = unchecked((int)0xff000000);

		public PolylineOptions Add(LatLng point)
		{
			Points.Add(point);
			return this;
		}

		public PolylineOptions InvokeWidth(float width)
		{
			Width = width;
			return this;
		}

		public PolylineOptions InvokeColor(int color)
		{
			Color = color;
			return this;
		}
	}

	public class Polyline : Java.Lang.Object
	{
		public IList<LatLng> Points { get; internal set; }
		public float Width { get; internal set; }
		public int Color { get; internal set; }
	}
}
