// Stand-in for Mono.Android (Android.App): services, and intent services with their worker thread.
using System;
using System.Collections.Generic;
using System.Threading;
using Android.Content;
using Android.OS;

namespace Android.App
{
	/// <summary>
	/// Created once by the device on its first start; each start hands the intent to
	/// OnStartCommand. Its callbacks run on the UI thread.
	/// </summary>
	public abstract class Service : Context
	{
		public virtual void OnCreate()
		{
		}

		public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
		{
			return StartCommandResult.Sticky;
		}

		public virtual void OnDestroy()
		{
		}

		public abstract IBinder OnBind(Intent intent);

		public void StopSelf()
		{
			Device.RunOnUiThread(() => Device.StopService(this));
		}
	}

	/// <summary>
	/// Intents are handled one at a time on a worker thread; once none is left the service stops
	/// itself, as on Android.
	/// </summary>
	public abstract class IntentService : Service
	{
		readonly Queue<Intent> intents = new Queue<Intent>();
		bool working;

		protected IntentService()
		{
		}

		protected IntentService(string name)
		{
		}

		public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
		{
			lock (intents)
			{
				intents.Enqueue(intent);
				if (!working)
				{
					working = true;
					new Thread(Work) { IsBackground = true, Name = GetType().Name }.Start();
				}
			}
			return StartCommandResult.NotSticky;
		}

		public override IBinder OnBind(Intent intent)
		{
			return null;
		}

		protected internal abstract void OnHandleIntent(Intent intent);

		void Work()
		{
			while (true)
			{
				Intent intent;
				lock (intents)
				{
					if (intents.Count == 0)
					{
						working = false;
						break;
					}
					intent = intents.Dequeue();
				}
				try
				{
					OnHandleIntent(intent);
				}
				catch (Exception e)
				{
					Device.OnCrash(e);
				}
			}
			// A start that came in the meantime has its own worker, which stops the service later.
			Device.RunOnUiThread(() =>
			{
				bool idle;
				lock (intents)
				{
					idle = !working;
				}
				if (idle)
				{
					Device.StopService(this);
				}
			});
		}
	}

	public enum StartCommandResult
	{
		NotSticky = 2,
		Sticky = 1
	}

	[Flags]
	public enum StartCommandFlags
	{
		Redelivery = 1,
		Retry = 2
	}
}
