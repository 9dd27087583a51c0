/*
 * Declares nine path events, six of them in foreground and background pairs for leaving the path
 * and entering steps or info points, plus info exit, completion and app-status checks, and
 * settable state: last location, nearest waypoint, info text and a foreground flag.
 */
using System;
using Geo;
using Geo.Measure;
using Cardio.Core;
using AD;
using Geo.Gps.Serialization.Xml.Gpx.Gpx11;

namespace Cardio.Core
{
    public interface IActivePathMonitorService   
	{ 
		event EventHandler CheckAppStatus;

        event EventHandler OnPathExitForeground;
        event EventHandler OnPathExitBackground;
		event EventHandler OnStepEnterForeground;
        event EventHandler OnStepEnterBackground;
		event EventHandler OnInfoEnterForeground;
        event EventHandler OnInfoEnterBackground;
		event EventHandler OnInfoExit;
        event EventHandler OnPathCompleted;

		Coordinate LastTrackedLocation { get; set; }
		GpxWaypoint NearestWaypoint{ get; set; }
		string InfoDescription{ get; set; }
		bool IsAppOnForeground { get; set; }

	}

}
