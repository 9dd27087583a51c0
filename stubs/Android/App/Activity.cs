// Stand-in for Mono.Android (Android.App): activities, the application and the manifest attributes.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android.App
{
	/// <summary>
	/// The device's ActivityThread drives the lifecycle; the activity keeps its window, its
	/// managed dialogs and where it is in its lifecycle.
	/// </summary>
	public class Activity : Context
	{
		internal enum State
		{
			New, Created, Started, Resumed, Paused, Stopped, Destroyed
		}

		readonly Dictionary<int, Dialog> dialogs = new Dictionary<int, Dialog>();
		Window window;
		ActionBar actionBar;

		internal State LifeState;
		internal bool NoHistory;

		public Intent Intent { get; set; }

		public string Title { get; set; }

		public bool IsFinishing { get; internal set; }

		public bool IsDestroyed
		{
			get { return LifeState == State.Destroyed; }
		}

		public Window Window
		{
			get { return window ?? (window = new Window(this)); }
		}

		public ActionBar ActionBar
		{
			get { return actionBar ?? (actionBar = new ActionBar(this)); }
		}

		public LayoutInflater LayoutInflater
		{
			get { return LayoutInflater.From(this); }
		}

		public View CurrentFocus
		{
			get { return Window.CurrentFocus; }
		}

		protected internal virtual void OnCreate(Bundle savedInstanceState)
		{
		}

		protected internal virtual void OnStart()
		{
		}

		protected internal virtual void OnRestart()
		{
		}

		protected internal virtual void OnResume()
		{
		}

		protected internal virtual void OnPause()
		{
		}

		protected internal virtual void OnStop()
		{
		}

		protected internal virtual void OnDestroy()
		{
		}

		public virtual void OnBackPressed()
		{
			Finish();
		}

		public virtual void Finish()
		{
			Device.Finish(this);
		}

		public void SetContentView(int layoutResID)
		{
			Window.SetContentView(layoutResID);
		}

		public View FindViewById(int id)
		{
			return Window.FindViewById(id);
		}

		public T FindViewById<T>(int id) where T : View
		{
			return (T)FindViewById(id);
		}

		public void RunOnUiThread(Action action)
		{
			Device.RunOnUiThread(action);
		}

		/// <summary>
		/// No result ever comes back: the intent is started like any other.
		/// </summary>
		public void StartActivityForResult(Intent intent, int requestCode)
		{
			StartActivity(intent);
		}

		/// <summary>
		/// The dialog of an id is created by OnCreateDialog once, then shown again each time.
		/// </summary>
		public void ShowDialog(int id)
		{
			if (!dialogs.TryGetValue(id, out var dialog))
			{
				dialogs[id] = dialog = OnCreateDialog(id);
			}
			dialog.Show();
		}

		protected internal virtual Dialog OnCreateDialog(int id)
		{
			return null;
		}
	}

	/// <summary>
	/// The application's own context; Application.Context is the current device's.
	/// </summary>
	public class Application : Context
	{
		public static Context Context
		{
			get { return ActivityThread.Current.Application; }
		}
	}

	public class ActionBar : Java.Lang.Object
	{
		readonly Activity activity;

		internal ActionBar(Activity activity)
		{
			this.activity = activity;
		}

		public void SetDisplayShowHomeEnabled(bool showHome)
		{
		}

		public void SetDisplayShowTitleEnabled(bool showTitle)
		{
		}

		public void SetDisplayShowCustomEnabled(bool showCustom)
		{
		}

		/// <summary>
		/// The custom view goes into the activity's window, where FindViewById finds it.
		/// </summary>
		public void SetCustomView(int resId)
		{
			LayoutInflater.From(activity).Inflate(resId, (ViewGroup)activity.Window.DecorView);
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Label { get; set; }

		public string Icon { get; set; }

		public string Theme { get; set; }

		public bool MainLauncher { get; set; }

		public bool NoHistory { get; set; }

		public ScreenOrientation ScreenOrientation { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ServiceAttribute : Attribute
	{
		public bool Exported { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class IntentFilterAttribute : Attribute
	{
		public IntentFilterAttribute(string[] actions)
		{
			Actions = actions;
		}

		public string[] Actions { get; private set; }
	}
}
