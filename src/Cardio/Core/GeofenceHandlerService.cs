/*
 * Relays geofence activity. The monitor sets CurrentStepNo and InfoDescription and calls the enter
 * and exit methods, and each of these raises its matching event for subscribers. The events start
 * as empty delegates, so raising them needs no null check.
 */
using System;
using AD;

namespace Cardio.Core
{
	public class GeofenceHandlerService: IGeofenceHandlerService
	{

		public event EventHandler OnWayPointEnter = delegate {};
		public event EventHandler OnInfoPointEnter = delegate {};
		public event EventHandler OnInfoPointExit = delegate {};
		public event EventHandler OnPathExit = delegate {};

		#region IGeofenceHandlerService implementation

		public int CurrentStepNo { get; set;}

		public string InfoDescription { get; set; }

		public void WayPointEnter()
		{
			this.OnWayPointEnter (this, new EventArgs ());
		}

		public void InfoPointEnter()
		{
			this.OnInfoPointEnter (this, new EventArgs ());
		}

		public void InfoPointExit()
		{
			this.OnInfoPointExit (this, new EventArgs ());
		}

		public void PathExit()
		{
			this.OnPathExit (this, new EventArgs ());
		}
		#endregion

		public GeofenceHandlerService ()
		{
		}
	}
}
