/*
 * Extension methods that measure the distance between two points, given either as two positions or
 * as a GPX waypoint and a coordinate, and turn a GPX waypoint into a Play Services geofence. Both
 * distance overloads use the spherical law of cosines on a sphere of 40,000 km circumference and
 * return kilometres.
 */
using System;
using Geo.Measure;
using Geo.Abstractions.Interfaces;
using Geo.Gps.Serialization.Xml.Gpx.Gpx11;
using Geo;
using Android.Gms.Location;

namespace CardioDroid
{
	public static class Extensions
	{
		private static double DegreesToRadians(double degrees)
		{
			return degrees * Math.PI / 180.0;
		}

		public static Distance CalculateDistance(this IPosition location1, IPosition location2)
		{
			const double earthCircumference = 40000; // km
			double distance = 0;

			var lat1 = DegreesToRadians(location1.GetCoordinate().Latitude);
			var long1 = DegreesToRadians(location1.GetCoordinate().Longitude);

			var lat2 = DegreesToRadians(location2.GetCoordinate().Latitude);
			var long2 = DegreesToRadians(location2.GetCoordinate().Longitude);

			// Folds the longitude gap into 0..π, so 350° apart becomes 10°.
			var deltaLong = Math.Abs(long1 - long2);
			if (deltaLong > Math.PI)
			{
				deltaLong = (2 * Math.PI) - deltaLong;
			}

			// Math.Min stops rounding from pushing the cosine above 1, where Acos would return NaN
			// for identical points.
			var angle = Math.Acos(Math.Min(1.0, (Math.Sin(lat2) * Math.Sin(lat1)) + (Math.Cos(lat2) * Math.Cos(lat1) * Math.Cos(deltaLong))));
			// Turns the central angle into an arc length: 90° apart gives π/2, so 40000 × (π/2) /
			// 2π = 10,000 km.
			distance = (earthCircumference * angle) / (2 * Math.PI);

			return new Distance(distance, DistanceUnit.Km);
		}

		/// <summary>
		/// Same formula as the IPosition overload, reading the waypoint's lat and lon as doubles.
		/// </summary>
		public static Distance CalculateDistance(this GpxWaypoint location1, Coordinate location2)
		{
			const double earthCircumference = 40000; // km
			double distance = 0;

			var lat1 = DegreesToRadians((double)location1.lat);
			var long1 = DegreesToRadians((double)location1.lon);

			var lat2 = DegreesToRadians(location2.Latitude);
			var long2 = DegreesToRadians(location2.Longitude);

			var deltaLong = Math.Abs(long1 - long2);
			if (deltaLong > Math.PI)
			{
				deltaLong = (2 * Math.PI) - deltaLong;
			}

			var angle = Math.Acos(Math.Min(1.0, (Math.Sin(lat2) * Math.Sin(lat1)) + (Math.Cos(lat2) * Math.Cos(lat1) * Math.Cos(deltaLong))));
			distance = (earthCircumference * angle) / (2 * Math.PI);

			return new Distance(distance, DistanceUnit.Km);
		}

		public static IGeofence ToGeofence(this GpxWaypoint wp)
		{
			// The waypoint name becomes the request id; the fence fires on both entry and exit and
			// never expires.
			var builder = new GeofenceBuilder()
				.SetRequestId(wp.name)
				.SetTransitionTypes(Geofence.GeofenceTransitionEnter | Geofence.GeofenceTransitionExit)
				.SetCircularRegion((double)wp.lat, (double)wp.lon, Constants.WP_RADIUS_METERS)
				.SetExpirationDuration(Geofence.GeofenceNeverExpire);
			return builder.Build();
		}
	}
}
