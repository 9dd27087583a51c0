/*
 * Runs in the background while a path is walked, feeding position and foreground state to the path
 * monitor service and reacting to its events. OnCreate registers for GPS fixes, and
 * OnLocationChanged keeps only the latest one in _lastLocation. OnHandleIntent then loops on a
 * worker thread, every 5 seconds handing that coordinate and a fresh foreground check to the
 * monitor. The event handlers wired in InitMonitorService post notifications, open activities or
 * speak info text. The handlers for leaving or finishing the path clear _onPath and stop the
 * service, which ends the loop.
 */
using AD;
using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using Android.Speech.Tts;
using Android.Util;
using Cardio.Core;
using Geo;
using Geo.Gps.Serialization.Xml.Gpx.Gpx11;
using System;
using System.Threading;

namespace CardioDroid
{
	[Service]
	[IntentFilter(new String[]{"com.albemex.CardioWalk.ActivePathMonitor"})]
	public class ActivePathMonitor: IntentService, ILocationListener
	{
		// Loop condition for OnHandleIntent; once cleared, the worker thread returns after its
		// current 5-second sleep.
		private bool _onPath = true;
		private ILogger _logger;
		private const string TAG = "ActivePathMonitor";
		private LocationManager _locationManager;
		private IGpsDataService _gpsService;
		private IActivePathService _pathService;
		// Null until the first fix, so the monitor can receive null on early turns.
		private Coordinate _lastLocation;
		private TextToSpeech _textToSpeech;

		private IActivePathMonitorService _monitorService;
		

		private bool IsAppOnForeground
		{
			get
			{
				return CheckIfIsAppOnForeground(ApplicationContext);
			}
		}

		public ActivePathMonitor()
		{

		}

		public override void OnCreate()
		{
			base.OnCreate();
			_logger = Resolver.Resolve<ILogger>();
			_logger.Debug(TAG, "Created service");
			_locationManager = (LocationManager)GetSystemService(LocationService);
			InitMonitorService();			

			_pathService = Resolver.Resolve<IActivePathService>();
			_gpsService = Resolver.Resolve<IGpsDataService>();
			// One engine: its listener gets it once built, before the engine reports it is ready,
			// and sets its language.
			var speechListener = new TextSpeechListener(null);
			_textToSpeech = new TextToSpeech(ApplicationContext, speechListener);
			speechListener.Tts = _textToSpeech;
			
			_onPath = true;
			// Fixes come from the GPS provider at most once per 1000 ms and only after 3 m of
			// movement; OnDestroy removes this same listener.
			_locationManager.RequestLocationUpdates(LocationManager.GpsProvider, 1000, 3, this);
		}

		private void InitMonitorService()
		{
			_monitorService = Resolver.Resolve<IActivePathMonitorService>();
			// A first snapshot; the loop in OnHandleIntent reads it again on each turn.
			_monitorService.IsAppOnForeground = IsAppOnForeground;
			// Leaving the path in background posts a notification that opens ImReadyActivity when
			// tapped, then ends the session.
			_monitorService.OnPathExitBackground += (sender, e) =>
			{
				NotificationManager notificationManager = (NotificationManager) GetSystemService(Service.NotificationService);
				Notification notification = new Notification(Resource.Drawable.icon, "Ti sei allontanato troppo dal percorso!");
				var pendingIntent = PendingIntent.GetActivity(this, 0, new Intent(this,typeof(ImReadyActivity)), 0);
				notification.SetLatestEventInfo(
					this, "Cardio Walk", "Ti sei allontanato troppo dal percorso!La sessione verrà abbandonata!", pendingIntent);
				notificationManager.Notify(0, notification);

				_onPath = false;
				StopSelf();
			};
			
			_monitorService.OnPathExitForeground += (sender, e) =>
			{
				// Starting an activity from a service needs NewTask; ReorderToFront brings an
				// existing ExitPathActivity forward instead of stacking another.
				var intent = new Intent(Application.Context, typeof(ExitPathActivity));
				intent.SetAction(Intent.ActionView);
				intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ReorderToFront);
				this.StartActivity(intent);
				
				_onPath = false;
				StopSelf();
			};

			_monitorService.OnStepEnterBackground += (sender, e) => 
			{
				//notifico l'ingresso
				var vibrator = (Vibrator) GetSystemService(Service.VibratorService);
				vibrator.Vibrate(500);
				// Background step entry only vibrates and notifies; the foreground handler below
				// opens the step activity directly.
				NotifyMe(_monitorService.NearestWaypoint);
			};
			
			_monitorService.OnStepEnterForeground += (sender, e) =>
			{
				var vibrator = (Vibrator) GetSystemService(Service.VibratorService);
				vibrator.Vibrate(500);

				var intent = new Intent(Application.Context, typeof(StepRilevaEAnnotaActivity));
				intent.SetAction(Intent.ActionView);
				intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ReorderToFront);
				intent.PutExtra(Constants.INTENT_EXTRA_WPTNAME, _monitorService.NearestWaypoint.name);
				this.StartActivity(intent);
			};

			_monitorService.OnPathCompleted += (sender, e) =>
			{
				// Completion stops the service without any notification.
				_onPath = false;
				StopSelf();
			};
			_monitorService.OnInfoEnterBackground += (sender, e) =>
			{
				var vibrator = (Vibrator)GetSystemService(Service.VibratorService);
				vibrator.Vibrate(500);
				NotifyMe(_monitorService.NearestWaypoint);
			};
			_monitorService.OnInfoEnterForeground += (sender, e) =>
			{
                // Flush drops any speech still queued, so only the newest description is read.
                _textToSpeech.Speak(_monitorService.InfoDescription, QueueMode.Flush, null);
			};
			_monitorService.OnInfoExit += (sender, e) =>
			{
				_textToSpeech.Stop();
			};
		}

		public void OnLocationChanged(Location location)
		{
			_logger.Debug(TAG, "@@ NEW LOCATION: {0}", location);
			// Only stored; the monitor sees it on the loop's next turn, up to 5 seconds later.
			_lastLocation = new Coordinate(location.Latitude, location.Longitude);
		}

		public void OnProviderDisabled(string provider)
		{
			_logger.Debug(TAG, "@@ location provider disabled");
		}

		public void OnProviderEnabled(string provider)
		{
			_logger.Debug(TAG, "@@ location provider enabled");
		}

		public void OnStatusChanged(string provider, [GeneratedEnum] Availability status, Bundle extras)
		{
			_logger.Debug(TAG, "@@ location status changed -- provider: {0}, availability: {1}", provider, status);
		}

		protected override void OnHandleIntent(Intent intent)
		{
				
			IGeofenceHandlerService geofenceHandler = Resolver.Resolve<IGeofenceHandlerService>();
			// Each intent starts with empty info text on the geofence handler.
			geofenceHandler.InfoDescription = string.Empty;


			while (_onPath)
			{
				// The sleep comes first, so the monitor gets its first location 5 seconds after
				// the intent starts.
				Thread.Sleep(TimeSpan.FromSeconds(5));
				_monitorService.IsAppOnForeground = IsAppOnForeground;
				_monitorService.LastTrackedLocation = _lastLocation;
			}
		}

		public override void OnDestroy()
		{
			base.OnDestroy();

			// Ends the worker loop if it is still running; updates are then unregistered and the
			// speech engine released.
			_onPath = false;
			_locationManager.RemoveUpdates(this);
			if (_textToSpeech != null)
			{
				_textToSpeech.Stop();
				_textToSpeech.Shutdown();
			}
		}

		protected void NotifyMe(GpxWaypoint waypoint)
		{
			// Picks the text by waypoint type: info shows its desc; step and end show Titolo1 of
			// the waypoint that the GPS data service finds by that name; any other type shows
			// "Entered: " and the name.
			string message = string.Format("Entered: {0}", waypoint.name);
			if (waypoint.type ==  "info")
			{
				message = waypoint.desc;
			}
			else if (waypoint.type == "step" || waypoint.type == "end")
			{
				//IF PRECEDENTE SO CHE HO UNO STEP DI RFERIMENTO. LO VADO A CERCARE NEL SERVIZIO GPS E VADO A PRENDERMI
				//QUELLO GIUSTO
				message = Resolver.Resolve<IGpsDataService>().GetWaypointByName(waypoint.name).Info.Titolo1;
			}

			var notification = new Notification.Builder(this)
				.SetContentTitle("Cardiowalk")
				.SetContentText(message)
				.SetSmallIcon(Resource.Drawable.icon)
				.SetVibrate(new long[] { 1000, 1000, 1000 })
				.SetOnlyAlertOnce(true)
				.SetAutoCancel(true);


			// Only step and end notifications open StepRilevaEAnnotaActivity on tap; UpdateCurrent
			// refreshes the extras of a pending intent with request code 0, so the latest waypoint
			// name is delivered.
			if (waypoint.type ==  "step" ||
			    waypoint.type == "end")
			{
				//INTENT PER ANDARE A STEPRILEVA
				var intent = new Intent(Application.Context, typeof(StepRilevaEAnnotaActivity));
				intent.SetAction(Intent.ActionView);
				intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ReorderToFront);
				intent.PutExtra(Constants.INTENT_EXTRA_WPTNAME, waypoint.name);
				
				var pendingIntent = PendingIntent.GetActivity(this, 0, intent, PendingIntentFlags.UpdateCurrent);
				notification.SetContentIntent(pendingIntent);
			}

			var notificationManager = (NotificationManager) GetSystemService (NotificationService);
			// A fixed id, so each call replaces the previous waypoint notification instead of
			// adding another.
			notificationManager.Notify(902350, notification.Build());
		}

		#region IMPORTANCE CheckIfIsAppOnForeground 

		// True only when the screen is on and a running process named after this package has
		// foreground importance. IsInteractive is tried first, with IsScreenOn used if reading it
		// throws; a null process list counts as background.
		private bool CheckIfIsAppOnForeground(Context context)
		{
			PowerManager pm = (PowerManager) context.GetSystemService(Context.PowerService);
			try
			{
				if (!pm.IsInteractive) // if screen is not on
				{
					return false;
				}
			}
			catch(Exception)
			{
				if (!pm.IsScreenOn) // if screen is not on
				{
					return false;
				}
			}

			ActivityManager am = (ActivityManager)context.GetSystemService(Context.ActivityService);
			var appProcesses = am.RunningAppProcesses;

			if (appProcesses == null)
			{
				return false;
			}

			string packageName = context.PackageName;
			foreach (ActivityManager.RunningAppProcessInfo appProcess in appProcesses)
			{
				if (appProcess.Importance == Importance.Foreground && appProcess.ProcessName.Equals(packageName))
				{
					return true;
				}
			}

			return false;
		}

		#endregion
	}
}
