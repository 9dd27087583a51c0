// Stand-in for Mono.Android (Android.Views.InputMethods): the soft keyboard, shown or hidden in the device's event log.
using System;
using Android.App;
using Android.OS;

namespace Android.Views.InputMethods
{
	/// <summary>
	/// One per device; each call records "keyboard" "shown" or "hidden".
	/// </summary>
	public class InputMethodManager
	{
		bool shown;

		internal InputMethodManager()
		{
		}

		public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags)
		{
			var wasShown = shown;
			shown = false;
			ActivityThread.Current.Record("keyboard", "hidden");
			return wasShown;
		}

		public void ToggleSoftInputFromWindow(IBinder windowToken, ShowSoftInputFlags showFlags, HideSoftInputFlags hideFlags)
		{
			shown = !shown;
			ActivityThread.Current.Record("keyboard", shown ? "shown" : "hidden");
		}
	}

	[Flags]
	public enum HideSoftInputFlags
	{
		None = 0,
		ImplicitOnly = 1,
		NotAlways = 2
	}

	[Flags]
	public enum ShowSoftInputFlags
	{
		None = 0,
		Implicit = 1,
		Forced = 2
	}
}
