// Stand-in for Mono.Android (Android.Locations): the location service, fed by the host's test provider.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;

namespace Android.Locations
{
	public class LocationManager
	{
		public const string GpsProvider = "gps";
		public const string NetworkProvider = "network";

		readonly object gate = new object();
		readonly Dictionary<string, bool> enabled = new Dictionary<string, bool> { { GpsProvider, true }, { NetworkProvider, true } };
		readonly Dictionary<string, Location> lastKnown = new Dictionary<string, Location>();
		readonly List<KeyValuePair<string, ILocationListener>> listeners = new List<KeyValuePair<string, ILocationListener>>();

		internal LocationManager()
		{
		}

		internal static LocationManager Device
		{
			get { return ActivityThread.Current.GetState(() => new LocationManager()); }
		}

		public bool IsProviderEnabled(string provider)
		{
			lock (gate)
			{
				return enabled.TryGetValue(provider, out var on) && on;
			}
		}

		/// <summary>
		/// Only gps gives fine accuracy; network is coarse.
		/// </summary>
		public IList<string> GetProviders(Criteria criteria, bool enabledOnly)
		{
			lock (gate)
			{
				return enabled.Where(p => !enabledOnly || p.Value)
					.Select(p => p.Key)
					.Where(p => criteria == null || criteria.Accuracy != Accuracy.Fine || p == GpsProvider)
					.ToList();
			}
		}

		public Location GetLastKnownLocation(string provider)
		{
			lock (gate)
			{
				return lastKnown.TryGetValue(provider, out var location) ? location : null;
			}
		}

		/// <summary>
		/// minTime and minDistance are ignored, so every fix from the provider reaches the
		/// listener; Android throttles by both.
		/// </summary>
		public void RequestLocationUpdates(string provider, long minTime, float minDistance, ILocationListener listener)
		{
			lock (gate)
			{
				listeners.Add(new KeyValuePair<string, ILocationListener>(provider, listener));
			}
		}

		public void RemoveUpdates(ILocationListener listener)
		{
			lock (gate)
			{
				listeners.RemoveAll(l => l.Value == listener);
			}
		}

		/// <summary>
		/// The host's fix: kept as the provider's last known location and handed to its listeners
		/// on the UI thread. A disabled provider delivers nothing.
		/// </summary>
		public void SetTestProviderLocation(string provider, Location location)
		{
			ILocationListener[] targets;
			lock (gate)
			{
				// Any known, enabled provider takes a fix; Android throws unless AddTestProvider
				// was called for it first.
				if (!enabled.TryGetValue(provider, out var on) || !on)
				{
					return;
				}
				lastKnown[provider] = location;
				targets = ListenersOf(provider);
			}
			ActivityThread.Post(() =>
			{
				foreach (var listener in targets)
				{
					listener.OnLocationChanged(location);
				}
			});
		}

		public void SetTestProviderEnabled(string provider, bool enable)
		{
			ILocationListener[] targets;
			lock (gate)
			{
				enabled[provider] = enable;
				targets = ListenersOf(provider);
			}
			ActivityThread.Post(() =>
			{
				foreach (var listener in targets)
				{
					if (enable)
					{
						listener.OnProviderEnabled(provider);
					}
					else
					{
						listener.OnProviderDisabled(provider);
					}
				}
			});
		}

		ILocationListener[] ListenersOf(string provider)
		{
			return listeners.Where(l => l.Key == provider).Select(l => l.Value).ToArray();
		}
	}
}
