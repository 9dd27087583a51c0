// Stand-in for Mono.Android (Android.Locations): a fix, the provider criteria and the listener.
using System;
using Android.OS;
using Android.Runtime;

namespace Android.Locations
{
	public class Location : Java.Lang.Object
	{
		public Location(string provider)
		{
			Provider = provider;
		}

		public string Provider { get; set; }
		public double Latitude { get; set; }
		public double Longitude { get; set; }

		public override string ToString()
		{
			// Gives only provider, latitude and longitude in default number form; Android prints
			// six decimals and more fields such as accuracy.
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "Location[{0} {1},{2}]", Provider, Latitude, Longitude);
		}
	}

	public enum Accuracy
	{
		NoRequirement = 0,
		Fine = 1,
		Coarse = 2
	}

	public enum Availability
	{
		OutOfService = 0,
		TemporarilyUnavailable = 1,
		Available = 2
	}

	public class Criteria : Java.Lang.Object
	{
		public Accuracy Accuracy { get; set; }
	}

	public interface ILocationListener : IJavaObject
	{
		void OnLocationChanged(Location location);
		void OnProviderDisabled(string provider);
		void OnProviderEnabled(string provider);
		void OnStatusChanged(string provider, [GeneratedEnum] Availability status, Bundle extras);
	}

	/// <summary>
	/// The listener the other stand-ins (map, geofences) register with the LocationManager.
	/// </summary>
	internal class FixListener : Java.Lang.Object, ILocationListener
	{
		readonly Action<Location> onFix;

		public FixListener(Action<Location> onFix)
		{
			this.onFix = onFix;
		}

		public void OnLocationChanged(Location location)
		{
			onFix(location);
		}

		public void OnProviderDisabled(string provider)
		{
		}

		public void OnProviderEnabled(string provider)
		{
		}

		public void OnStatusChanged(string provider, Availability status, Bundle extras)
		{
		}
	}
}
