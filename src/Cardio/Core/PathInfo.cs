/*
 * Holds one path's descriptive data: its GPX file, the step indices counted as intense effort, and
 * per-step extra info used for step titles and for padding sessions.
 */
using System.Collections.Generic;

namespace Cardio.Core
{
	public class PathInfo
	{
		public PathInfo ()
		{
		}

		public string Name { get; set;}
		public string Slug { get; set;}
		public string Description { get; set; }
		public string GpxFile { get; set;}
		public double LengthInKm { get; set;}
		public int DurationInMinutes { get; set;}
		public double DifferenceInMeters { get; set;}
		public List<int> IntenseEffortSteps { get; set;}
		public WaypointInfo.ExtraInfo[] ExtraInfo { get; set;}
	}
}
