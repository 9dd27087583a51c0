using System.Collections.Generic;
using Geo;
using Geo.Gps;
using Geo.Gps.Serialization;
using Geo.Gps.Serialization.Xml.Gpx.Gpx11;

namespace Cardio.Core
{
    /// <summary>
    /// Path list plus the selected path's track and waypoints. SelectPathByName reloads Data and
    /// XmlFile, and the distance and nearest-point queries then use that loaded track.
    /// </summary>
    public interface IGpsDataService
    {
		void SelectPathByName ( string name );
		List<PathInfo> AvailablePaths { get; }
		PathInfo CurrentPathInfo { get; }
		int CurrentPathIndex{ get; }

		Geo.Measure.Distance? GetDistanceFromTo(Geo.Abstractions.Interfaces.IPosition from, Geo.Abstractions.Interfaces.IPosition to);

		Geo.Gps.Fix GetNearest ( Coordinate coords );

		WaypointInfo GetWaypointByName ( string name );

		string GetStartingWaypointName();


		/// <summary>
		///  Get the nearest WPT (step or end step only) and it is useful in the calculation of heartbeat
		/// </summary>
		/// <param name="coords"></param>
		/// <returns></returns>
		WptDistance GetNearestWaypoint ( Coordinate coords );

        void RollbackNearestWaypoint();

        int LastWpNo { get; set; }
        GpsData Data {get; }
        GpxFile XmlFile { get; }
    }
}
