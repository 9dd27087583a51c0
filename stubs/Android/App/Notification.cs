// Stand-in for Mono.Android (Android.App): notifications, pending intents and the activity manager.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Service.Notification;

namespace Android.App
{
	/// <summary>
	/// Title and text are kept in Extras under ExtraTitle and ExtraText, as on Android.
	/// </summary>
	public class Notification : Java.Lang.Object
	{
		public const string ExtraText = "android.text";
		public const string ExtraTitle = "android.title";

		Notification()
		{
		}

		/// <summary>
		/// The icon and ticker text are dropped in this stub, while Android keeps them in the
		/// notification's Icon and TickerText fields.
		/// </summary>
		public Notification(int icon, string tickerText)
		{
		}

		public PendingIntent ContentIntent { get; set; }

		public Bundle Extras { get; } = new Bundle();

		public void SetLatestEventInfo(Context context, string contentTitle, string contentText, PendingIntent contentIntent)
		{
			Extras.Values[ExtraTitle] = contentTitle;
			Extras.Values[ExtraText] = contentText;
			ContentIntent = contentIntent;
		}

		public class Builder : Java.Lang.Object
		{
			readonly Notification notification = new Notification();

			public Builder(Context context)
			{
			}

			public Builder SetContentTitle(string title)
			{
				notification.Extras.Values[ExtraTitle] = title;
				return this;
			}

			public Builder SetContentText(string text)
			{
				notification.Extras.Values[ExtraText] = text;
				return this;
			}

			/// <summary>
			/// This stub ignores the icon, the vibration pattern and the only-alert-once setting;
			/// on Android they decide the status bar icon and how the notification alerts.
			/// </summary>
			public Builder SetSmallIcon(int icon)
			{
				return this;
			}

			public Builder SetVibrate(long[] pattern)
			{
				return this;
			}

			public Builder SetOnlyAlertOnce(bool onlyAlertOnce)
			{
				return this;
			}

			/// <summary>
			/// Auto-cancel is ignored here, so a posted notification stays until Cancel is called;
			/// on Android, tapping it also removes it.
			/// </summary>
			public Builder SetAutoCancel(bool autoCancel)
			{
				return this;
			}

			public Builder SetContentIntent(PendingIntent intent)
			{
				notification.ContentIntent = intent;
				return this;
			}

			public Notification Build()
			{
				return notification;
			}
		}
	}

	/// <summary>
	/// Keeps the posted notifications by id, newest last, and writes each one's text to the
	/// device's event log.
	/// </summary>
	public class NotificationManager : Java.Lang.Object
	{
		readonly ActivityThread device;
		readonly List<StatusBarNotification> posted = new List<StatusBarNotification>();

		internal NotificationManager(ActivityThread device)
		{
			this.device = device;
		}

		public void Notify(int id, Notification notification)
		{
			lock (posted)
			{
				posted.RemoveAll(n => n.Id == id);
				posted.Add(new StatusBarNotification(id, notification));
			}
			device.Record("notification", (string)notification.Extras.Get(Notification.ExtraText));
		}

		public void Cancel(int id)
		{
			lock (posted)
			{
				posted.RemoveAll(n => n.Id == id);
			}
		}

		public StatusBarNotification[] GetActiveNotifications()
		{
			lock (posted)
			{
				return posted.ToArray();
			}
		}
	}

	[Flags]
	public enum PendingIntentFlags
	{
		UpdateCurrent = 0x8000000
	}

	/// <summary>
	/// As on Android, asking again for the same kind, request code and intent (action, data and
	/// component) gives the same PendingIntent; UpdateCurrent replaces its extras.
	/// </summary>
	public sealed class PendingIntent : Java.Lang.Object
	{
		readonly ActivityThread device;
		readonly bool service;
		readonly int requestCode;
		readonly Intent intent;

		PendingIntent(ActivityThread device, bool service, int requestCode, Intent intent)
		{
			this.device = device;
			this.service = service;
			this.requestCode = requestCode;
			this.intent = new Intent(intent);
		}

		public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
		{
			return Get(context.Device, false, requestCode, intent, flags);
		}

		public static PendingIntent GetService(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
		{
			return Get(context.Device, true, requestCode, intent, flags);
		}

		static PendingIntent Get(ActivityThread device, bool service, int requestCode, Intent intent, PendingIntentFlags flags)
		{
			var all = device.GetState(() => new List<PendingIntent>());
			lock (all)
			{
				// Two intents match here only on component, action and data; Android's filter
				// equality also compares the MIME type, categories and package.
				var existing = all.FirstOrDefault(p => p.service == service && p.requestCode == requestCode
					&& p.intent.Component == intent.Component && p.intent.Action == intent.Action
					&& p.intent.Data?.ToString() == intent.Data?.ToString());
				if (existing == null)
				{
					existing = new PendingIntent(device, service, requestCode, intent);
					all.Add(existing);
				}
				else if (flags.HasFlag(PendingIntentFlags.UpdateCurrent))
				{
					existing.intent.ExtrasBundle = new Bundle(intent.ExtrasBundle);
				}
				return existing;
			}
		}

		public void Send()
		{
			Send(null, 0, null);
		}

		/// <summary>
		/// Starts the target with the fill-in intent's extras added.
		/// </summary>
		public void Send(Context context, int code, Intent intent)
		{
			var target = new Intent(this.intent);
			if (intent != null)
			{
				target.ExtrasBundle.PutAll(intent.ExtrasBundle);
			}
			if (service)
			{
				device.StartService(target);
			}
			else
			{
				device.StartActivity(target);
			}
		}
	}

	/// <summary>
	/// The app's one process is in the foreground while one of its activities is resumed.
	/// </summary>
	public class ActivityManager : Java.Lang.Object
	{
		readonly ActivityThread device;

		internal ActivityManager(ActivityThread device)
		{
			this.device = device;
		}

		public IList<RunningAppProcessInfo> RunningAppProcesses
		{
			get
			{
				// This stub gives only these two values; Android also reports levels such as
				// visible or service for a process that is not in the foreground.
				var importance = device.ResumedActivity != null ? Importance.Foreground : Importance.Background;
				return new List<RunningAppProcessInfo> { new RunningAppProcessInfo { ProcessName = device.PackageName, Importance = importance } };
			}
		}

		public class RunningAppProcessInfo : Java.Lang.Object
		{
			public string ProcessName { get; set; }

			public Importance Importance { get; set; }
		}
	}

	public enum Importance
	{
		Foreground = 100,
		Background = 400
	}
}

namespace Android.Service.Notification
{
	public class StatusBarNotification : Java.Lang.Object
	{
		internal StatusBarNotification(int id, Android.App.Notification notification)
		{
			Id = id;
			Notification = notification;
		}

		public int Id { get; private set; }

		public Android.App.Notification Notification { get; private set; }
	}
}
