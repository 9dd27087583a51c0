namespace AD.Plugins.Location
{
	/// <summary>
	/// A position reported by location tracking.
	/// </summary>
	public class GeoLocation
	{
		public Coordinates Coordinates { get; set; }
	}

	public class Coordinates
	{
		public double Latitude { get; set; }
		public double Longitude { get; set; }
	}

	/// <summary>
	/// Options, errors and GPS events of location tracking; named only in signatures.
	/// </summary>
	public class LocationOptions
	{
	}

	public class LocationError
	{
	}

	public class GpsEvent
	{
	}
}
