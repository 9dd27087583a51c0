/*
 * Result types for nearest-point searches. WptDistance pairs a waypoint with its distance and
 * index, which the monitor uses for its range tests and to move LastWpNo; FixAnnotation does the
 * same for a track fix.
 */
using Geo.Gps.Serialization.Xml.Gpx.Gpx11;
using Geo.Measure;
using Geo.Gps;

namespace Cardio.Core
{
    public class WptDistance
    {
        public WptDistance()
        { }

        public Distance? Distance { get; set; }
        public GpxWaypoint WayPoint { get; set; }
        public int WpNo { get; set; }
        public int StepNo { get; set; }
        public int InfoNo { get; set; }
    }

    class FixAnnotation
    {
        public FixAnnotation()
        { }

        public Fix Fix { get; set; }
        public Distance? Distance { get; set; }
        public int FixNo { get; set; }
    }
}
