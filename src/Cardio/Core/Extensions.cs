/*
 * Computes the great-circle distance between two points with the spherical law of cosines, on a
 * sphere of 40000 km circumference, and returns it in kilometres. Both overloads follow the same
 * steps and differ only in where latitude and longitude are read from.
 */
using System;
using System.Linq;
using Geo;
using Geo.Abstractions.Interfaces;
using Geo.Measure;
using Geo.Gps.Serialization.Xml.Gpx.Gpx11;
namespace Cardio.Core
{
	public static class Extensions
	{
		// Convert degrees to Radians
		static double DegreesToRadians(double degrees)
		{
			return ((degrees) * Math.PI / (180));
		}

		public static Distance CalculateDistance (this IPosition location1, IPosition location2)
		{

			// The arc is the angle's share of the 40000 km circumference, 40000 * angle / 2π; a
			// quarter turn (angle π/2) gives 10000 km.
			double earthCircumference = 40000;

			double d = 0;

			double latitude1 = DegreesToRadians (location1.GetCoordinate ().Latitude);
			double longitude1 = DegreesToRadians (location1.GetCoordinate ().Longitude);
			double latitude2 = DegreesToRadians (location2.GetCoordinate ().Latitude);
			double longitude2 = DegreesToRadians (location2.GetCoordinate ().Longitude);
			double longDiff = Math.Abs (longitude1 - longitude2);

			// The absolute longitude gap is folded to at most π, so 170° and -170° give 20° rather
			// than 340°.
			if (longDiff > Math.PI) {
				longDiff = 2 * Math.PI - longDiff;
			}

			// Clamping at 1 keeps rounding on near-identical points from passing Acos a value
			// above 1, which would return NaN; equal points give angle 0.
			double angle = Math.Acos (Math.Min (1.0, (Math.Sin (latitude2) * Math.Sin (latitude1)) + (Math.Cos (latitude2) * Math.Cos (latitude1) * Math.Cos (longDiff))));

			d = (earthCircumference*angle)/(2 * Math.PI);

			return new Distance(d,Geo.Measure.DistanceUnit.Kilometer);
			
		}

		public static Distance CalculateDistance (this GpxWaypoint location1, Geo.Coordinate location2)
		{
			
			double earthCircumference = 40000;
			
			double d = 0;
			
			// The waypoint's lat and lon are cast to double before conversion; the rest repeats
			// the overload above.
			double latitude1 = DegreesToRadians ((double)location1.lat);
			double longitude1 = DegreesToRadians ((double)location1.lon);
			double latitude2 = DegreesToRadians (location2.Latitude);
			double longitude2 = DegreesToRadians (location2.Longitude);
			double longDiff = Math.Abs (longitude1 - longitude2);
			
			if (longDiff > Math.PI) {
				longDiff = 2 * Math.PI - longDiff;
			}
			
			double angle = Math.Acos (Math.Min (1.0, (Math.Sin (latitude2) * Math.Sin (latitude1)) + (Math.Cos (latitude2) * Math.Cos (latitude1) * Math.Cos (longDiff))));
			
			d = (earthCircumference*angle)/(2 * Math.PI);
			
			return new Distance(d,Geo.Measure.DistanceUnit.Kilometer);
			
		}
	}

}
