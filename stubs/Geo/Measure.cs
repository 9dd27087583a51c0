// Stand-in for the Geo library (Geo.Measure, Geo.Geodesy): distances with a unit, and great-circle distance.
using System;
using Geo.Abstractions.Interfaces;
using Geo.Measure;

namespace Geo.Measure
{
	public enum DistanceUnit
	{
		M = 0,
		Km = 1,
		KM = Km,
		Kilometer = Km,
		Mile = 2
	}

	/// <summary>
	/// A value in a unit; sums are in metres, and comparisons compare the lengths whatever the units.
	/// </summary>
	public struct Distance
	{
		public Distance (double metres) : this (metres, DistanceUnit.M)
		{
		}

		public Distance (double value, DistanceUnit unit)
		{
			Value = value;
			_unit = unit;
		}

		readonly DistanceUnit _unit;

		public double Value { get; }

		double Metres => Value * MetresIn (_unit);

		static double MetresIn (DistanceUnit unit)
		{
			switch (unit) {
			case DistanceUnit.Km: return 1000;
			case DistanceUnit.Mile: return 1609.344;
			default: return 1;
			}
		}

		public Distance ConvertTo (DistanceUnit unit)
		{
			return new Distance (Metres / MetresIn (unit), unit);
		}

		public static Distance operator + (Distance a, Distance b) => new Distance (a.Metres + b.Metres);
		public static bool operator < (Distance a, Distance b) => a.Metres < b.Metres;
		public static bool operator > (Distance a, Distance b) => a.Metres > b.Metres;
	}
}

namespace Geo.Geodesy
{
	public class GeodeticLine
	{
		public Distance Distance { get; set; }
	}

	public static class GeodeticCalculations
	{
		const double EarthRadius = 6371008.8; // mean radius, metres

		/// <summary>
		/// Great-circle line on a sphere of the Earth's mean radius (haversine formula).
		/// </summary>
		public static GeodeticLine CalculateShortestLine (IPosition from, IPosition to)
		{
			var a = from.GetCoordinate ();
			var b = to.GetCoordinate ();
			var lat1 = a.Latitude * Math.PI / 180;
			var lat2 = b.Latitude * Math.PI / 180;
			var dLat = lat2 - lat1;
			var dLon = (b.Longitude - a.Longitude) * Math.PI / 180;
			var h = Math.Pow (Math.Sin (dLat / 2), 2) + Math.Cos (lat1) * Math.Cos (lat2) * Math.Pow (Math.Sin (dLon / 2), 2);
			return new GeodeticLine { Distance = new Distance (2 * EarthRadius * Math.Asin (Math.Min (1, Math.Sqrt (h)))) };
		}
	}
}
