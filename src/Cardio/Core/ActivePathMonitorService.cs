/*
 * Turns each tracked location into path events. Setting LastTrackedLocation runs HandlePosition
 * while the walker is still on the path. HandlePosition saves the session state, then exits the
 * path when the next step waypoint is over 20 miles away. Otherwise it takes the nearest waypoint
 * and decides between entering a step, entering an info point or leaving one. The foreground flag
 * picks which event of each pair is raised. Two remembered waypoints keep one arrival from firing
 * on every fix, and _onPath, once false, stops all further handling for this instance.
 */
using System;
using Geo.Gps.Serialization.Xml.Gpx.Gpx11;
using AD.Exceptions;
using Geo;
using Geo.Geometries;
using Geo.Measure;
using Newtonsoft.Json;
using AD;
using Xamarin;

namespace Cardio.Core
{
	public class ActivePathMonitorService: IActivePathMonitorService
	{
		#region Logging

		private ILogger _logger;

		const string TAG = "ActivePathMonitor";

		#endregion


		public event EventHandler CheckAppStatus;

		IGpsDataService _gpsService;
		IActivePathService _pathService;
		/// <summary>
		/// Set false on a far exit or on reaching the end waypoint; only the constructor sets it
		/// back to true, so later locations are still stored but no longer handled.
		/// </summary>
		bool _onPath = true;

		Coordinate _lastLocation;
		bool isAppOnForeground;

		public ActivePathMonitorService ()
		{
			_logger = Resolver.Resolve<ILogger> ();
			_logger.Debug (TAG, "Created service");

			_pathService = Resolver.Resolve<IActivePathService> ();
			_gpsService = Resolver.Resolve<IGpsDataService> ();
			_onPath = true;
			// the nearest waypoint search starts again from the beginning of the path
			_gpsService.LastWpNo = 0;
		}

		public bool IsAppOnForeground {
			get { return isAppOnForeground; }
			set { 
				isAppOnForeground = value;

			}
		}

		/// <summary>
		/// The events start as empty delegates, so HandlePosition raises them without a null check.
		/// </summary>
		public event EventHandler OnPathExitForeground = delegate {};
		public event EventHandler OnPathExitBackground = delegate {};
		public event EventHandler OnStepEnterForeground = delegate {};
		public event EventHandler OnStepEnterBackground = delegate {};
		public event EventHandler OnInfoEnterForeground = delegate {};
		public event EventHandler OnInfoEnterBackground = delegate {};
		public event EventHandler OnInfoExit = delegate {};
		public event EventHandler OnPathCompleted = delegate {};

		public GpxWaypoint NearestWaypoint { get; set; }

		public string InfoDescription { get; set; }
		#region File Manager

		private IFileStore fileManager;

		#endregion

		public Coordinate LastTrackedLocation {
			get { return _lastLocation;}
			set { 
				_lastLocation = value; 
				if (_onPath)
					HandlePosition (value);
			}
		}

		/// <summary>
		/// Set as soon as a step or end waypoint is in range, even when that step is then skipped
		/// as out of order, so the same waypoint is not processed again until a different step
		/// waypoint is reached.
		/// </summary>
		GpxWaypoint lastCheckedWpStep;
		/// <summary>
		/// Info point the walker is currently inside, or null; a non-null value is what makes the
		/// exit branch possible.
		/// </summary>
		GpxWaypoint lastCheckedWpInfo;

		void HandlePosition (Coordinate location)
		{
			if (fileManager == null)
				fileManager = Resolver.Resolve<IFileStore> ();

			// Salvataggio stato
			if (fileManager.Exists (Constants.LAST_STATE_FILE_NAME)) {
				// The state file is only rewritten if it already exists; CurrentStep is read
				// before this fix can change it, so it holds the step as of the previous fix.
				SessionState state = _pathService.GetPathState ();
				state.CurrentStep = Resolver.Resolve<IGeofenceHandlerService> ().CurrentStepNo;

				fileManager.WriteFile (
					Constants.LAST_STATE_FILE_NAME,
					Resolver.Resolve<IJsonConverter> ().SerializeObject (state)
				);
			}
			var geofenceHandler = Resolver.Resolve<IGeofenceHandlerService> ();
			// Reset on every fix, so the description and nearest waypoint reflect only what this
			// fix finds.
			geofenceHandler.InfoDescription = string.Empty;
			NearestWaypoint = null;
			_logger.Debug (TAG, "Handle service");
			if (location != null) {
				_logger.Debug ("DBG1", "Position found");

				// Step waypoints are indexed by step number: with no annotation LastAnnotatedStep
				// is -1, so the far test uses Waypoints[0]; after step 2 it uses Waypoints[3].
				var nextWptNumber = _pathService.LastAnnotatedStep + 1;

				var pathData = _gpsService.Data;

				Distance distance = new Point (location.Latitude, location.Longitude).Coordinate.CalculateDistance (pathData.Waypoints [nextWptNumber]);
				// At 25 miles from that waypoint the walk is exited; at 19 miles the
				// nearest-waypoint checks go on.
				if (distance.ConvertTo (DistanceUnit.Mile).Value > 20) {
					Splunk.Mint.Mint.LogEvent (string.Format ("Too Far, distance: {0}", distance.ConvertTo (DistanceUnit.Mile).Value));
					_logger.Debug (TAG, "Too far");

					if (!IsAppOnForeground) {
						OnPathExitBackground (this, new EventArgs ());
					} else {
						OnPathExitForeground (this, new EventArgs ());
					}

					// Stop throws when the path is not running, hence the guard.
					if (_pathService.IsRunning)
						_pathService.Stop ();

					_onPath = false;

				} else {
					WptDistance nearestWpt = _gpsService.GetNearestWaypoint (new Coordinate (location.Latitude, location.Longitude));

					NearestWaypoint = nearestWpt.WayPoint;

					var nearestDist = nearestWpt.Distance.Value.ConvertTo(DistanceUnit.M).Value;
					_logger.Debug ("DBG1", string.Format ("nearest: name={0},type={1},distance={2}", nearestWpt.WayPoint.name, nearestWpt.WayPoint.type, nearestDist));

					var notCheckdYet = (nearestWpt.WayPoint != lastCheckedWpStep);
					// The test is inclusive: 25.0 m counts as in range, 25.1 m does not.
					var inTolleranceRange = ((float)nearestWpt.Distance.Value.ConvertTo (DistanceUnit.M).Value <= Constants.WP_RADIUS_METERS);
					var isValidType = nearestWpt.WayPoint.type == "step" || nearestWpt.WayPoint.type == "end";
					_logger.Debug ("DBG1", "notCheckdYet: {0}, inTolleranceRange: {1}, isValidType: {2}", notCheckdYet, inTolleranceRange, isValidType);

					if (notCheckdYet && inTolleranceRange && isValidType) {
						_logger.Debug ("DBG1", "Inside step");

						var wayPointData = _gpsService.GetWaypointByName (nearestWpt.WayPoint.name);

						lastCheckedWpStep = nearestWpt.WayPoint;

						// Only the step right after the last annotated one is activated, and only
						// while running. With LastAnnotatedStep 2, a waypoint with StepNumber 3
						// activates and sets CurrentStepNo to 4; StepNumber 2 or 5 is skipped.
						if (_pathService.LastAnnotatedStep == wayPointData.StepNumber - 1 && _pathService.IsRunning) {
							_logger.Debug (TAG, "Activate step: {0}", wayPointData.StepNumber);
							Splunk.Mint.Mint.LogEvent (string.Format ("Activate step: {0}", wayPointData.StepNumber));

							// Set before WayPointEnter so its handlers read the new step number.
							geofenceHandler.CurrentStepNo = wayPointData.StepNumber + 1;
							geofenceHandler.WayPointEnter ();

							if (IsAppOnForeground) {
								_logger.Debug (TAG, "in foreground launch intent");
								OnStepEnterForeground (this, new EventArgs ());

							} else {
								_logger.Debug (TAG, "in background send local notification");
								OnStepEnterBackground (this, new EventArgs ());
							}

							// The end type also completes the path, and with _onPath false no
							// later fix is handled.
							if (nearestWpt.WayPoint.type == "end") {
								_onPath = false;
								OnPathCompleted (this, new EventArgs ());
							}

							// The next nearest-waypoint search starts from this waypoint.
							_gpsService.LastWpNo = nearestWpt.WpNo;
						} else {
							_logger.Warn (TAG, "Entering previous step!! (skipping)");
						}
					} else {

						// CHECK FOR INFO POINTS
						_logger.Debug ("DBG1", "Outside step.. check for info");

						// Reached whenever the step conditions fail, including a step waypoint
						// that was already checked; the type test then rules that one out. An info
						// waypoint 28 m away enters, one 31 m away does not.
						inTolleranceRange = nearestDist <= Constants.INFO_RADIUS_METERS;
						notCheckdYet = (lastCheckedWpInfo != nearestWpt.WayPoint);
						isValidType = nearestWpt.WayPoint.type == "info";

						_logger.Debug ("DBG1", "notCheckdYet: {0}, inTolleranceRange: {1}, isValidType: {2}", notCheckdYet, inTolleranceRange, isValidType);

						if (isValidType && notCheckdYet && inTolleranceRange) {
							lastCheckedWpInfo = nearestWpt.WayPoint;
							_logger.Debug ("DBG1", "Enter Info");

							// The handler gets the description in both cases; only in the
							// foreground does it also raise InfoPointEnter, and only then is the
							// text copied to InfoDescription.
							geofenceHandler.InfoDescription = nearestWpt.WayPoint.desc;
							if (!IsAppOnForeground) {
								OnInfoEnterBackground (this, new EventArgs ());
							} else {
								geofenceHandler.InfoPointEnter ();
								InfoDescription = geofenceHandler.InfoDescription;
								OnInfoEnterForeground (this, new EventArgs ());
							}
							_gpsService.LastWpNo = nearestWpt.WpNo;
						} else if (lastCheckedWpInfo != null && (notCheckdYet || !inTolleranceRange)) {
							// The walker left the info point: it is out of range, or another waypoint
							// is now the nearest.
							_logger.Debug ("DBG1", "Exit Info");

							// Clearing it lets the same info point fire again if the walker comes
							// back.
							lastCheckedWpInfo = null;
							geofenceHandler.InfoDescription = string.Empty;
							geofenceHandler.InfoPointExit ();
							OnInfoExit (this, new EventArgs ());
						} else {
							// The nearest waypoint is neither an info point to enter nor an active
							// one to leave, for example a step already checked while no info point
							// is active.
							_logger.Debug (TAG, "Unusable nearest waypoint.. rollback");
						}
					}
				}
			}
		}
	}
}
