// Stand-in for the Geo library (Geo.Gps.Serialization.Xml.Gpx.Gpx11): GPX 1.1 classes for XmlSerializer.
using System.Xml.Serialization;

namespace Geo.Gps.Serialization.Xml.Gpx.Gpx11
{
	[XmlRoot ("gpx", Namespace = "http://www.topografix.com/GPX/1/1")]
	public class GpxFile
	{
		/// <summary>
		/// Only wpt is mapped here; the library's class also maps trk, rte and metadata.
		/// </summary>
		[XmlElement ("wpt")]
		public GpxWaypoint[] wpt { get; set; }
	}

	[XmlType (Namespace = "http://www.topografix.com/GPX/1/1")]
	public class GpxWaypoint
	{
		[XmlAttribute]
		public decimal lat { get; set; }

		[XmlAttribute]
		public decimal lon { get; set; }

		public string name { get; set; }
		public string type { get; set; }
		public string desc { get; set; }
	}
}
