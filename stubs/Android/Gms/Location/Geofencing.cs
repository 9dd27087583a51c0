// Stand-in for Google Play Services (Android.Gms.Location): geofences that follow the device's gps fixes.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Gms.Common.Apis;
using Android.Locations;

namespace Android.Gms.Location
{
	public interface IGeofence
	{
		string RequestId { get; }
	}

	public static class Geofence
	{
		public const int GeofenceTransitionEnter = 1;
		public const int GeofenceTransitionExit = 2;
		public const long GeofenceNeverExpire = -1;
	}

	public class GeofenceBuilder : Java.Lang.Object
	{
		readonly CircularGeofence geofence = new CircularGeofence();

		public GeofenceBuilder SetRequestId(string requestId)
		{
			geofence.RequestId = requestId;
			return this;
		}

		public GeofenceBuilder SetTransitionTypes(int transitionTypes)
		{
			geofence.TransitionTypes = transitionTypes;
			return this;
		}

		public GeofenceBuilder SetCircularRegion(double latitude, double longitude, float radius)
		{
			geofence.Latitude = latitude;
			geofence.Longitude = longitude;
			geofence.Radius = radius;
			return this;
		}

		/// <summary>
		/// The duration is ignored, so geofences never expire; Play Services drops a geofence once
		/// its expiration duration has passed.
		/// </summary>
		public GeofenceBuilder SetExpirationDuration(long durationMillis)
		{
			return this;
		}

		/// <summary>
		/// Nothing is checked and the same instance is returned each time; Play Services' build
		/// throws when the request id, transition types or circular region are not set.
		/// </summary>
		public IGeofence Build()
		{
			return geofence;
		}
	}

	class CircularGeofence : Java.Lang.Object, IGeofence
	{
		public string RequestId { get; set; }
		public int TransitionTypes;
		public double Latitude, Longitude;
		public float Radius;

		/// <summary>
		/// Great-circle distance from the centre, in metres, within the radius.
		/// </summary>
		public bool Holds(Locations.Location fix)
		{
			const double earthRadius = 6371009;
			double lat1 = Latitude * Math.PI / 180, lat2 = fix.Latitude * Math.PI / 180;
			double dLat = lat2 - lat1, dLon = (fix.Longitude - Longitude) * Math.PI / 180;
			double a = Math.Pow(Math.Sin(dLat / 2), 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Pow(Math.Sin(dLon / 2), 2);
			return 2 * earthRadius * Math.Asin(Math.Min(1, Math.Sqrt(a))) <= Radius;
		}
	}

	public class GeofencingRequest : Java.Lang.Object
	{
		public const int InitialTriggerEnter = 1;

		public IList<IGeofence> Geofences { get; private set; }
		public int InitialTrigger { get; private set; }

		public class Builder : Java.Lang.Object
		{
			readonly GeofencingRequest request = new GeofencingRequest { Geofences = new List<IGeofence>() };

			public Builder AddGeofences(IList<IGeofence> geofences)
			{
				foreach (var geofence in geofences)
				{
					request.Geofences.Add(geofence);
				}
				return this;
			}

			public Builder SetInitialTrigger(int initialTrigger)
			{
				request.InitialTrigger = initialTrigger;
				return this;
			}

			public GeofencingRequest Build()
			{
				return request;
			}
		}
	}

	public interface IGeofencingApi
	{
		IPendingResult AddGeofences(IGoogleApiClient client, GeofencingRequest request, PendingIntent pendingIntent);
		IPendingResult RemoveGeofences(IGoogleApiClient client, PendingIntent pendingIntent);
	}

	public static class LocationServices
	{
		public static readonly Api Api = new Api();
		public static readonly IGeofencingApi GeofencingApi = new GeofencingApi();
	}

	class GeofencingApi : IGeofencingApi
	{
		/// <summary>
		/// The client is not used, so adding works even before Connect; Play Services needs the
		/// client connected and throws otherwise.
		/// </summary>
		public IPendingResult AddGeofences(IGoogleApiClient client, GeofencingRequest request, PendingIntent pendingIntent)
		{
			ActivityThread.Current.GetState(() => new GeofenceMonitor()).Add(request, pendingIntent);
			return PendingResult.Success();
		}

		public IPendingResult RemoveGeofences(IGoogleApiClient client, PendingIntent pendingIntent)
		{
			ActivityThread.Current.GetState(() => new GeofenceMonitor()).Remove(pendingIntent);
			return PendingResult.Success();
		}
	}

	/// <summary>
	/// The device's geofences: each gps fix is checked against them, and entering or leaving one
	/// sends its pending intent with the transition and the triggering geofences.
	/// </summary>
	class GeofenceMonitor
	{
		internal const string ExtraTransition = "com.google.android.location.intent.extra.transition";
		internal const string ExtraGeofences = "com.google.android.location.intent.extra.geofence_list";

		class Entry
		{
			public CircularGeofence Geofence;
			public PendingIntent Intent;
			public bool Inside;
		}

		readonly object gate = new object();
		readonly List<Entry> entries = new List<Entry>();

		public GeofenceMonitor()
		{
			LocationManager.Device.RequestLocationUpdates(LocationManager.GpsProvider, 0, 0, new FixListener(OnFix));
		}

		/// <summary>
		/// A geofence with the id of a kept one replaces it. The last known fix gives the first
		/// state; with InitialTriggerEnter, geofences that already hold the device fire enter.
		/// </summary>
		public void Add(GeofencingRequest request, PendingIntent pendingIntent)
		{
			var last = LocationManager.Device.GetLastKnownLocation(LocationManager.GpsProvider);
			var entered = new List<Entry>();
			lock (gate)
			{
				foreach (CircularGeofence geofence in request.Geofences)
				{
					entries.RemoveAll(e => e.Geofence.RequestId == geofence.RequestId);
					var entry = new Entry { Geofence = geofence, Intent = pendingIntent, Inside = last != null && geofence.Holds(last) };
					entries.Add(entry);
					if (entry.Inside && (request.InitialTrigger & GeofencingRequest.InitialTriggerEnter) != 0)
					{
						entered.Add(entry);
					}
				}
			}
			ActivityThread.Post(() => Send(Geofence.GeofenceTransitionEnter, entered));
		}

		public void Remove(PendingIntent pendingIntent)
		{
			lock (gate)
			{
				entries.RemoveAll(e => e.Intent.Equals(pendingIntent));
			}
		}

		void OnFix(Locations.Location fix)
		{
			var entered = new List<Entry>();
			var exited = new List<Entry>();
			lock (gate)
			{
				foreach (var entry in entries)
				{
					bool inside = entry.Geofence.Holds(fix);
					if (inside != entry.Inside)
					{
						entry.Inside = inside;
						int transition = inside ? Geofence.GeofenceTransitionEnter : Geofence.GeofenceTransitionExit;
						if ((entry.Geofence.TransitionTypes & transition) != 0)
						{
							(inside ? entered : exited).Add(entry);
						}
					}
				}
			}
			Send(Geofence.GeofenceTransitionEnter, entered);
			Send(Geofence.GeofenceTransitionExit, exited);
		}

		/// <summary>
		/// One intent per pending intent, listing its triggering geofences.
		/// </summary>
		static void Send(int transition, List<Entry> triggered)
		{
			foreach (var group in triggered.GroupBy(e => e.Intent))
			{
				var fillIn = new Intent();
				fillIn.ExtrasBundle.Values[ExtraTransition] = transition;
				fillIn.ExtrasBundle.Values[ExtraGeofences] = group.Select(e => (IGeofence)e.Geofence).ToList();
				group.Key.Send(Application.Context, 0, fillIn);
			}
		}
	}

	public class GeofencingEvent : Java.Lang.Object
	{
		public static GeofencingEvent FromIntent(Intent intent)
		{
			var extras = intent.ExtrasBundle?.Values;
			var result = new GeofencingEvent { ErrorCode = -1, GeofenceTransition = -1 };
			if (extras != null && extras.TryGetValue(GeofenceMonitor.ExtraTransition, out var transition))
			{
				result.GeofenceTransition = (int)transition;
				result.TriggeringGeofences = (IList<IGeofence>)extras[GeofenceMonitor.ExtraGeofences];
			}
			return result;
		}

		public bool HasError
		{
			get { return ErrorCode != -1; }
		}

		public int ErrorCode { get; private set; }
		public int GeofenceTransition { get; private set; }
		public IList<IGeofence> TriggeringGeofences { get; private set; }
	}
}
