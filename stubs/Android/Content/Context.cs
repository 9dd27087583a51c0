// Stand-in for Mono.Android (Android.Content): contexts, with the app's files, assets, resources and system services.
using System;
using System.IO;
using Android.App;
using Android.Content.Res;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Content
{
	/// <summary>
	/// Every context belongs to the device that was current when it was made, and shares its
	/// application's files, assets and resources.
	/// </summary>
	public class Context : Java.Lang.Object
	{
		public const string ActivityService = "activity";
		public const string InputMethodService = "input_method";
		public const string LayoutInflaterService = "layout_inflater";
		public const string LocationService = "location";
		public const string NotificationService = "notification";
		public const string PowerService = "power";
		public const string VibratorService = "vibrator";

		internal readonly ActivityThread Device = ActivityThread.Current;

		public Context ApplicationContext
		{
			get { return Device.Application; }
		}

		public string PackageName
		{
			get { return Device.PackageName; }
		}

		public Java.IO.File FilesDir
		{
			get { return Device.FilesDir; }
		}

		public AssetManager Assets
		{
			get { return Device.Assets; }
		}

		public Resources Resources
		{
			get { return Device.Resources; }
		}

		/// <summary>
		/// One service object per device and name; null for a name the device does not offer.
		/// </summary>
		public object GetSystemService(string name)
		{
			switch (name)
			{
				case ActivityService:
					return Device.GetState(() => new ActivityManager(Device));
				case InputMethodService:
					return Device.GetState(() => new InputMethodManager());
				case LayoutInflaterService:
					return LayoutInflater.From(this);
				case LocationService:
					return Device.GetState(() => new Android.Locations.LocationManager());
				case NotificationService:
					return Device.GetState(() => new NotificationManager(Device));
				case PowerService:
					return Device.GetState(() => new PowerManager());
				case VibratorService:
					return Device.GetState(() => new Vibrator(Device));
			}
			return null;
		}

		public void StartActivity(Intent intent)
		{
			Device.StartActivity(intent);
		}

		public void StartActivity(Type type)
		{
			StartActivity(new Intent(this, type));
		}

		public void StartService(Intent service)
		{
			Device.StartService(service);
		}

		public bool StopService(Intent name)
		{
			return Device.StopService(name);
		}

		public TypedArray ObtainStyledAttributes(IAttributeSet set, int[] attrs)
		{
			return new TypedArray(this, set, attrs);
		}
	}
}
