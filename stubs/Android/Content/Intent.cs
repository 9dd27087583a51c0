// Stand-in for Mono.Android (Android.Content, Android.Content.PM, Android.Provider): intents and the constants the app names.
using System;
using Android.OS;

namespace Android.Content
{
	/// <summary>
	/// An intent names an activity or service of the app by its type, or else an action for
	/// another app. Extras are kept as objects.
	/// </summary>
	public class Intent : Java.Lang.Object
	{
		public const string ActionCall = "android.intent.action.CALL";
		public const string ActionChooser = "android.intent.action.CHOOSER";
		public const string ActionSend = "android.intent.action.SEND";
		public const string ActionView = "android.intent.action.VIEW";
		public const string ExtraEmail = "android.intent.extra.EMAIL";
		public const string ExtraIntent = "android.intent.extra.INTENT";
		public const string ExtraTitle = "android.intent.extra.TITLE";

		internal Bundle ExtrasBundle = new Bundle();

		public Intent()
		{
		}

		public Intent(string action)
		{
			Action = action;
		}

		public Intent(string action, Android.Net.Uri uri)
		{
			Action = action;
			Data = uri;
		}

		/// <summary>
		/// The context is ignored here; Android builds the component from the context's package
		/// name and the class.
		/// </summary>
		public Intent(Context packageContext, Type type)
		{
			Component = type;
		}

		public Intent(Intent o)
		{
			Action = o.Action;
			Data = o.Data;
			Type = o.Type;
			Flags = o.Flags;
			Component = o.Component;
			ExtrasBundle = new Bundle(o.ExtrasBundle);
		}

		/// <summary>
		/// The class of the app that this intent names, if any.
		/// </summary>
		internal Type Component { get; private set; }

		public string Action { get; set; }

		public Android.Net.Uri Data { get; private set; }

		public string Type { get; private set; }

		public ActivityFlags Flags { get; set; }

		public Bundle Extras
		{
			get { return ExtrasBundle.Values.Count == 0 ? null : new Bundle(ExtrasBundle); }
		}

		public static Intent CreateChooser(Intent target, string title)
		{
			return new Intent(ActionChooser).Put(ExtraIntent, target).Put(ExtraTitle, title);
		}

		public Intent SetAction(string action)
		{
			Action = action;
			return this;
		}

		/// <summary>
		/// Data and type clear each other, as on Android.
		/// </summary>
		public Intent SetData(Android.Net.Uri data)
		{
			Data = data;
			Type = null;
			return this;
		}

		public Intent SetType(string type)
		{
			Type = type;
			Data = null;
			return this;
		}

		public Intent SetDataAndType(Android.Net.Uri data, string type)
		{
			Data = data;
			Type = type;
			return this;
		}

		public Intent SetFlags(ActivityFlags flags)
		{
			Flags = flags;
			return this;
		}

		public Intent PutExtra(string name, string value)
		{
			return Put(name, value);
		}

		public Intent PutExtra(string name, string[] value)
		{
			return Put(name, value);
		}

		public Intent PutExtra(string name, int value)
		{
			return Put(name, value);
		}

		public Intent PutExtra(string name, double value)
		{
			return Put(name, value);
		}

		Intent Put(string name, object value)
		{
			ExtrasBundle.Values[name] = value;
			return this;
		}

		public string GetStringExtra(string name)
		{
			return ExtrasBundle.Get(name) as string;
		}

		public int GetIntExtra(string name, int defaultValue)
		{
			return ExtrasBundle.Get(name) is int value ? value : defaultValue;
		}

		public double GetDoubleExtra(string name, double defaultValue)
		{
			return ExtrasBundle.Get(name) is double value ? value : defaultValue;
		}
	}

	[Flags]
	public enum ActivityFlags
	{
		ReorderToFront = 0x20000,
		NewTask = 0x10000000,
		NoHistory = 0x40000000
	}

	public enum DialogButtonType
	{
		Negative = -2,
		Positive = -1
	}

	public class DialogClickEventArgs : EventArgs
	{
		public DialogClickEventArgs(int which)
		{
			Which = which;
		}

		public int Which { get; private set; }
	}
}

namespace Android.Content.PM
{
	public enum ScreenOrientation
	{
		Portrait = 1
	}
}

namespace Android.Provider
{
	public static class Settings
	{
		public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";
	}
}
