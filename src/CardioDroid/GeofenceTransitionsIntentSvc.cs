/*
 * Reacts to geofence events from Google Play location services by looking up each triggering
 * geofence's request ID as a GPX waypoint name. Entering a step or end waypoint past the last
 * annotated step vibrates the device and advances the handler's step number. It also saves that
 * step when a last-state file exists, then opens StepRilevaEAnnotaActivity if the app is in the
 * foreground or posts a notification if not. Info waypoints set the handler's description on enter
 * and clear it on exit. Dependencies come from the static Resolver, which ApplicationBase's
 * initialization sets.
 */
using Android.App;
using Android.Content;
using Android.OS;
using AD;
using Cardio.Core;
using Geo.Gps.Serialization.Xml.Gpx.Gpx11;
using Android.Gms.Location;
using System.Collections.Generic;
using AD.IoC;
using AD.TypeExtensions;
using System;
using System.Diagnostics;

namespace CardioDroid
{
	[Service(Exported=false)]
	public class GeofenceTransitionsIntentSvc : IntentService
	{
		const string TAG = "GeofenceTransitionsIntentService";

		private ILogger _logger;
		private IGpsDataService _data;
		private IGeofenceHandlerService _geofenceHandler;

		/// <summary>
		/// OnBind returns this, letting a bound client reach the running service instance through
		/// GetService.
		/// </summary>
		public class GeofenceTransitionBinder : Binder
		{
			private GeofenceTransitionsIntentSvc service;

			public GeofenceTransitionBinder(GeofenceTransitionsIntentSvc service)
			{
				this.service = service;
			}

			public GeofenceTransitionsIntentSvc GetService()
			{
				return service;
			}
		}

		/// <summary>
		/// The type name becomes the IntentService worker name, and the three dependencies are
		/// resolved once per service instance.
		/// </summary>
		public GeofenceTransitionsIntentSvc()
			: base(typeof(GeofenceTransitionsIntentSvc).Name)
		{
			// get ILogger from IoC
			_logger = Resolver.Resolve<ILogger>();
			_data = Resolver.Resolve<IGpsDataService>();
			_geofenceHandler = Resolver.Resolve<IGeofenceHandlerService>();
		}

		public override void OnCreate()
		{
			base.OnCreate();
		}

		protected override void OnHandleIntent(Intent intent)
		{
			GeofencingEvent geofencingEvent = GeofencingEvent.FromIntent(intent);
			_logger.Info(TAG, "Got Geofence Event");

			// An errored event is only logged, and none of its geofences are handled.
			if (geofencingEvent.HasError)
			{
				_logger.Error(TAG, "Location Services error: " + geofencingEvent.ErrorCode);
			}
			else
			{
				int geofenceTransition = geofencingEvent.GeofenceTransition;
				IList<IGeofence> triggeringGeofences = geofencingEvent.TriggeringGeofences;

				if (geofenceTransition == Geofence.GeofenceTransitionEnter) {

					try
					{
						_logger.Debug(TAG, "Transition: START");

						// The triggering geofences are handled in order. An exception on one is
						// logged and rethrown, which abandons the rest.
						foreach (IGeofence geofence in triggeringGeofences)
						{
							_logger.Debug(TAG, "Geofence ID: {0}", geofence.RequestId);

							GpxWaypoint enteredWpt = _data.GetWaypointByName(geofence.RequestId).Waypoint;

							if (enteredWpt.type == "step" || enteredWpt.type == "end") {

								// get route step number
								var count = 0;
								// The loop counts the start, step and end waypoints that precede
								// the entered one in file order. For file order start A, info B,
								// step C, step D, entering D counts A and C, so count is 2. If the
								// name is never matched, every route point is counted.
								foreach (Geo.Gps.Serialization.Xml.Gpx.Gpx11.GpxWaypoint wpt in _data.XmlFile.wpt)
								{
									if(wpt.name == enteredWpt.name) break;
									if(wpt.type == "start" || wpt.type == "step" || wpt.type  =="end")
										count++;
								}

								// get current route step number
								IActivePathService activePathService = Resolver.Resolve<IActivePathService>();
								// Only a step beyond the last annotated one is activated. With
								// count 2, a LastAnnotatedStep of 1 passes, while 2 or more is
								// treated as a revisit and skipped.
								if (activePathService.LastAnnotatedStep < count)
								{
									// vibra
									Vibrator v = (Vibrator)GetSystemService(VibratorService);
									// Vibrate for 500 milliseconds
									v.Vibrate(500);

									_logger.Debug(TAG, "Activate step: {0}", geofence.RequestId);
									// The step number is one-based among route points including
									// start. In the example above, entering D sets it to 3.
									_geofenceHandler.CurrentStepNo = count+1;
									_geofenceHandler.WayPointEnter();

									// save current waypoint
									IFileStore fileStore = Resolver.Resolve<IFileStore>();
									// The state is written back as JSON only when the file already
									// exists. It is taken from the active path service and carries
									// the new step number.
									if (fileStore.Exists(Constants.LAST_STATE_FILE_NAME))
									{
										SessionState state = activePathService.GetPathState();
										state.CurrentStep = _geofenceHandler.CurrentStepNo;
										fileStore.WriteFile(Constants.LAST_STATE_FILE_NAME, Resolver.Resolve<IJsonConverter>().SerializeObject(state));
									}

									// if app is in foreground...

									if ( IsAppOnForeground(this.ApplicationContext))
									{
										// ...start activity StepRilevaEAnnotaActivity
										Intent viewIntent = new Intent(Android.App.Application.Context, typeof(StepRilevaEAnnotaActivity));
										viewIntent.SetAction(Intent.ActionView);
										// NewTask is needed to start an activity from a service
										// context. NoHistory keeps the activity out of the back
										// stack once the user leaves it.
										viewIntent.SetFlags(ActivityFlags.NewTask | ActivityFlags.NoHistory);
										viewIntent.PutExtra(Constants.INTENT_EXTRA_WPTNAME, enteredWpt.name);
										StartActivity(viewIntent);
									}
									else
									{
										// ...else show notification
										NotifyMe(geofenceTransition, geofence);
									}
								}
								else
								{
									_logger.Warn(TAG, "Entering previous step!! (skipping)");
								}
									
							}
							else if (enteredWpt.type == "info") {
								// vibra
								Vibrator v = (Vibrator)GetSystemService(VibratorService);
								// Vibrate for 500 milliseconds
								v.Vibrate(500);

								// In the foreground, info waypoints update the handler rather than
								// opening an activity. In the background they notify.
								if (!IsAppOnForeground(this.ApplicationContext))
								{
									NotifyMe(geofenceTransition, geofence);
								}
								else
								{
									_geofenceHandler.InfoDescription = enteredWpt.desc;
									_geofenceHandler.InfoPointEnter();
								}
							}
						}
					}
					catch (Exception e)
					{
						_logger.Exception(TAG, e, e.Message);
						// A bare throw rethrows with the original stack after logging, so the
						// failure still ends this intent's handling.
						throw;
					}

				} else if (geofenceTransition == Geofence.GeofenceTransitionExit) {

					try
					{
						foreach (IGeofence geofence in triggeringGeofences)
						{
							_logger.Debug(TAG, "Geofence ID: {0}", geofence.RequestId);

							GpxWaypoint enteredWpt = _data.GetWaypointByName(geofence.RequestId).Waypoint;

							// On exit only info waypoints have an effect. Leaving a step or end
							// waypoint does nothing.
							if (enteredWpt.type == "info") {
								_geofenceHandler.InfoDescription = String.Empty;
								_geofenceHandler.InfoPointExit();
							}
						}

					}
					catch (Exception e)
					{
						_logger.Exception(TAG, e, e.Message);
						throw;
					}
				}
			}
		}

		protected void NotifyMe(int transitionType, IGeofence geofence) {
			string label = (transitionType == Geofence.GeofenceTransitionEnter) ? "Entered Geofence" : "Exited Geofence";

			GpxWaypoint enteredWpt = _data.GetWaypointByName(geofence.RequestId).Waypoint;
			// This generic label text survives only for waypoint types other than info, step and
			// end.
			string text = String.Format ("{0}: [{1}] {2}", label, enteredWpt.type, geofence.RequestId);

			// manage step waypoints
			if (enteredWpt.type == "info") {
				text = enteredWpt.desc;
			} else if (enteredWpt.type == "step") {
				// Step and end waypoints show Titolo1 from the Info of the waypoint found by the
				// same name.
				text = AD.Resolver.Resolve<Cardio.Core.IGpsDataService>().GetWaypointByName(enteredWpt.name).Info.Titolo1;
			} else if (enteredWpt.type == "end") {
				text = AD.Resolver.Resolve<Cardio.Core.IGpsDataService>().GetWaypointByName(enteredWpt.name).Info.Titolo1;
			}

			Notification.Builder builder = new Notification.Builder(this)
				.SetContentTitle ("Cardiowalk")
				.SetContentText (text)
				.SetSmallIcon (Resource.Drawable.ic_action_warning)
				.SetVibrate(new long[]{1000, 1000, 1000})
				.SetOnlyAlertOnce(true)
				.SetAutoCancel(true);

			// manage step waypoints
			if (enteredWpt.type == "step" || enteredWpt.type == "end") {
				Intent viewIntent = new Intent(Android.App.Application.Context, typeof(StepRilevaEAnnotaActivity));
				viewIntent.SetAction(Intent.ActionView);
				viewIntent.SetFlags(ActivityFlags.NewTask | ActivityFlags.NoHistory);
				viewIntent.PutExtra(Constants.INTENT_EXTRA_WPTNAME, enteredWpt.name);
				// UpdateCurrent puts this waypoint's name in the PendingIntent that the request code
				// may already hold.
				builder.SetContentIntent(PendingIntent.GetActivity(this, 0, viewIntent, PendingIntentFlags.UpdateCurrent));
			}


			Notification notification = builder.Build();

				// Get the notification Manager
				NotificationManager notificationManager =	GetSystemService (NotificationService) as NotificationManager;
					
				// Publish the notification:
				notificationManager.Notify (902350, notification);
		}
	

		private bool IsAppOnForeground(Context context)
		{
			ActivityManager activityManager = (ActivityManager) context.GetSystemService(Context.ActivityService);

			IList<ActivityManager.RunningAppProcessInfo> appProcesses = activityManager.RunningAppProcesses;

			// With no process list, the app is treated as not in the foreground.
			if (appProcesses == null)
			{
				return false;
			} 

			string packageName = context.PackageName;

			foreach (ActivityManager.RunningAppProcessInfo appProcess in appProcesses)
			{
				// A process counts only when its importance is Foreground and its name equals the
				// package name.
				if ((appProcess.Importance == Importance.Foreground) && appProcess.ProcessName.Equals(packageName))
				{
					return true;
				}
			}
			return false;
		}



		public override IBinder OnBind(Intent intent)
		{
			// Each bind gets a new binder that wraps this same service.
			return new GeofenceTransitionBinder(this);
		}
	}
}
