/*
 * Links a GPX waypoint to its step number and per-step extra info. ExtraInfo carries a distance, a
 * grade as text with a minimum and maximum, two titles read by StepAnnotation.Title, and a
 * description.
 */
using Geo.Gps.Serialization.Xml.Gpx.Gpx11;

namespace Cardio.Core
{
	public class WaypointInfo
	{
		public WaypointInfo ()
		{
		}

		public class ExtraInfo
		{
			public ExtraInfo () {
			}

			public double DistanzaDaPercorrere { get; set; }
			public string GradoDiAffaticamento { get; set; }
			public int GradoDiAffaticamentoMin { get; set; }
			public int GradoDiAffaticamentoMax { get; set; }

			public string Titolo1 { get; set;}
			public string Titolo2 { get; set;}

			public string Descrizione { get; set;}
		}

		public int StepNumber { get; set; }
		public GpxWaypoint Waypoint { get; set; }
		public WaypointInfo.ExtraInfo Info { get; set; }
	}
}
