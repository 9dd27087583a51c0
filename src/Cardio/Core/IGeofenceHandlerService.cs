/*
 * Four trigger methods pair with same-named events for waypoint and info-point entry, info exit
 * and path exit; it also holds a step number and info text.
 */
using System;
using Geo;
using Geo.Gps;
using Geo.Measure;

namespace Cardio.Core
{
	public interface IGeofenceHandlerService
	{ 
		event EventHandler OnWayPointEnter;
		event EventHandler OnInfoPointEnter;
		event EventHandler OnInfoPointExit;
		event EventHandler OnPathExit;

		void WayPointEnter();
		void InfoPointEnter();
		void InfoPointExit();
		void PathExit();

        int CurrentStepNo { get; set; }
        string InfoDescription { get; set; }

	}
}
