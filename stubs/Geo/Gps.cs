// Stand-in for the Geo library (Geo.Gps, Geo.Gps.IO, Geo.Gps.Serialization): GPS data read from GPX 1.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using Geo.Abstractions.Interfaces;

namespace Geo.Gps
{
	public class GpsData
	{
		public List<Track> Tracks { get; } = new List<Track> ();
		public List<Waypoint> Waypoints { get; } = new List<Waypoint> ();
	}

	public class Track
	{
		public List<TrackSegment> Segments { get; } = new List<TrackSegment> ();
	}

	public class TrackSegment
	{
		public List<Fix> Fixes { get; } = new List<Fix> ();
	}

	/// <summary>
	/// A track point; equal only to itself.
	/// </summary>
	public class Fix : IPosition
	{
		public Fix (double latitude, double longitude, DateTime timeUtc) : this (new Coordinate (latitude, longitude), timeUtc)
		{
		}

		public Fix (Coordinate coordinate, DateTime timeUtc)
		{
			Coordinate = coordinate;
			TimeUtc = timeUtc;
		}

		public Coordinate Coordinate { get; }
		public DateTime TimeUtc { get; }

		public Coordinate GetCoordinate ()
		{
			return Coordinate;
		}
	}

	public class Waypoint : IPosition
	{
		public Waypoint (Coordinate coordinate)
		{
			Coordinate = coordinate;
		}

		public Coordinate Coordinate { get; }

		public Coordinate GetCoordinate ()
		{
			return Coordinate;
		}
	}
}

namespace Geo.Gps.IO
{
	/// <summary>
	/// Holds a copy of the stream in memory, so it can be read again from Position 0.
	/// </summary>
	public class StreamWrapper : MemoryStream
	{
		public StreamWrapper (Stream stream)
		{
			stream.CopyTo (this);
			Position = 0;
		}
	}
}

namespace Geo.Gps.Serialization
{
	using Geo.Gps.IO;

	public class Gpx11Serializer
	{
		static readonly XNamespace Gpx = "http://www.topografix.com/GPX/1/1";

		/// <summary>
		/// Reads wpt in file order, and trk/trkseg/trkpt with time (UTC) and ele; a point without
		/// ele gets a plain Coordinate.
		/// </summary>
		public GpsData DeSerialize (StreamWrapper stream)
		{
			var root = XDocument.Load (stream).Root;
			var data = new GpsData ();

			foreach (var wpt in root.Elements (Gpx + "wpt"))
				data.Waypoints.Add (new Waypoint (ReadCoordinate (wpt)));

			foreach (var trk in root.Elements (Gpx + "trk")) {
				var track = new Track ();
				foreach (var trkseg in trk.Elements (Gpx + "trkseg")) {
					var segment = new TrackSegment ();
					foreach (var trkpt in trkseg.Elements (Gpx + "trkpt")) {
						var time = trkpt.Element (Gpx + "time");
						var timeUtc = time == null ? default (DateTime) : XmlConvert.ToDateTime (time.Value, XmlDateTimeSerializationMode.Utc);
						segment.Fixes.Add (new Fix (ReadCoordinate (trkpt), timeUtc));
					}
					track.Segments.Add (segment);
				}
				data.Tracks.Add (track);
			}

			return data;
		}

		static Coordinate ReadCoordinate (XElement point)
		{
			var lat = (double) point.Attribute ("lat");
			var lon = (double) point.Attribute ("lon");
			var ele = point.Element (Gpx + "ele");
			return ele == null ? new Coordinate (lat, lon) : new CoordinateZ (lat, lon, (double) ele);
		}
	}
}
