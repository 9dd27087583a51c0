/*
 * Registers and unregisters the path's waypoints as geofences.
 */
using Cardio.Core;

namespace Cardio.Core
{
	public interface IGeofenceRegistrarService
	{ 
		void RegisterWaypoints ();
		void UnregisterWaypoints ();
	}
}
