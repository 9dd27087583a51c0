// Stand-in for the Geo library (Geo, Geo.Geometries, Geo.Abstractions.Interfaces): coordinates and points.
using Geo.Abstractions.Interfaces;

namespace Geo.Abstractions.Interfaces
{
	public interface IPosition
	{
		Coordinate GetCoordinate ();
	}

	public interface Is3D
	{
		double Elevation { get; }
	}
}

namespace Geo
{
	public class Coordinate : IPosition
	{
		public Coordinate (double latitude, double longitude)
		{
			Latitude = latitude;
			Longitude = longitude;
		}

		public double Latitude { get; }
		public double Longitude { get; }

		public Coordinate GetCoordinate ()
		{
			return this;
		}
	}

	/// <summary>
	/// A coordinate with an elevation in metres, as GPX points with an ele element carry.
	/// </summary>
	public class CoordinateZ : Coordinate, Is3D
	{
		public CoordinateZ (double latitude, double longitude, double elevation) : base (latitude, longitude)
		{
			Elevation = elevation;
		}

		public double Elevation { get; }
	}
}

namespace Geo.Geometries
{
	public class Point
	{
		public Point (double latitude, double longitude)
		{
			Coordinate = new Coordinate (latitude, longitude);
		}

		public Coordinate Coordinate { get; }
	}
}
