// Stand-in for Mono.Android (Android.OS): bundles, binders and the vibrator and power services.
using System.Collections.Generic;
using Android.App;
using Android.Runtime;

namespace Android.OS
{
	/// <summary>
	/// Values are kept as given, so other parts can put any object in an extra.
	/// </summary>
	public sealed class Bundle : Java.Lang.Object
	{
		internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

		public Bundle()
		{
		}

		public Bundle(Bundle b)
		{
			PutAll(b);
		}

		public ICollection<string> KeySet()
		{
			return Values.Keys;
		}

		public object Get(string key)
		{
			return Values.TryGetValue(key, out var value) ? value : null;
		}

		public void PutAll(Bundle b)
		{
			foreach (var pair in b.Values)
			{
				Values[pair.Key] = pair.Value;
			}
		}
	}

	public interface IBinder : IJavaObject
	{
	}

	public class Binder : Java.Lang.Object, IBinder
	{
	}

	/// <summary>
	/// Each vibration is written to the device's event log with its length in milliseconds.
	/// </summary>
	public class Vibrator : Java.Lang.Object
	{
		readonly ActivityThread device;

		internal Vibrator(ActivityThread device)
		{
			this.device = device;
		}

		public void Vibrate(long milliseconds)
		{
			device.Record("vibrate", milliseconds + " ms");
		}
	}

	/// <summary>
	/// The screen is always on.
	/// </summary>
	public class PowerManager : Java.Lang.Object
	{
		internal PowerManager()
		{
		}

		public bool IsInteractive
		{
			get { return true; }
		}

		public bool IsScreenOn
		{
			get { return true; }
		}
	}
}
