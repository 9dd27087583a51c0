// Stand-in for Mono.Android (Android.App): the device's main thread, which runs the app's activities and services; the host's handle.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;

namespace Android.App
{
	/// <summary>
	/// One device: its UI thread (a queue with a SynchronizationContext, so awaits in activities
	/// come back to it), the back stack, the running services, the intents sent to other apps and
	/// the event log. An exception on the UI thread is kept as the crash, and the thread goes on.
	/// </summary>
	public sealed class ActivityThread
	{
		static volatile ActivityThread current;

		readonly Assembly app;
		readonly Thread thread;
		readonly Queue<Action> queue = new Queue<Action>();
		readonly List<Activity> backStack = new List<Activity>();
		readonly List<Service> services = new List<Service>();
		readonly List<Intent> sentIntents = new List<Intent>();
		readonly List<Dialog> dialogs = new List<Dialog>();
		readonly List<string> events = new List<string>();
		readonly Dictionary<Type, object> states = new Dictionary<Type, object>();
		bool stopped;
		bool foreground;
		int lastStartId;

		internal Application Application;
		internal readonly string PackageName;
		internal readonly Java.IO.File FilesDir;
		internal readonly AssetManager Assets;
		internal readonly Resources Resources;

		ActivityThread(Assembly app, string filesDir)
		{
			this.app = app;
			var folder = Path.GetDirectoryName(app.Location);
			PackageName = (string)XDocument.Load(Path.Combine(folder, "Properties", "AndroidManifest.xml")).Root.Attribute("package");
			Directory.CreateDirectory(filesDir);
			FilesDir = new Java.IO.File(filesDir);
			Assets = new AssetManager(Path.Combine(folder, "Assets"));
			Resources = new Resources(app, folder);
			thread = new Thread(Loop) { IsBackground = true, Name = "main" };
		}

		public static ActivityThread Current
		{
			get { return current; }
		}

		/// <summary>
		/// Shuts the previous device down, starts a new one for the app and launches its
		/// MainLauncher activity; returns once that activity is resumed (or has crashed).
		/// </summary>
		public static ActivityThread Boot(Assembly app, string filesDir)
		{
			current?.Shutdown();
			var device = new ActivityThread(app, filesDir);
			current = device;
			device.Application = new Application();
			device.thread.Start();
			try
			{
				device.Invoke(device.LaunchMain);
			}
			catch (Exception)
			{
				// Kept as the crash.
			}
			return device;
		}

		public static void Run(Action action)
		{
			current.Invoke(action);
		}

		public static T Run<T>(Func<T> func)
		{
			var result = default(T);
			current.Invoke(() => result = func());
			return result;
		}

		public static void Post(Action action)
		{
			current.Enqueue(action);
		}

		public static bool IsOnUiThread
		{
			get { return current != null && current.IsUiThread; }
		}

		public Activity ResumedActivity { get; private set; }

		public IReadOnlyList<Activity> BackStack
		{
			get { return backStack.ToArray(); }
		}

		public IReadOnlyList<Service> RunningServices
		{
			get { return services.ToArray(); }
		}

		/// <summary>
		/// Intents that named no activity or service of the app.
		/// </summary>
		public IReadOnlyList<Intent> SentIntents
		{
			get { return sentIntents.ToArray(); }
		}

		/// <summary>
		/// The topmost showing dialog of the resumed activity.
		/// </summary>
		public Dialog ShowingDialog
		{
			get
			{
				lock (dialogs)
				{
					return dialogs.LastOrDefault(d => d.Context == ResumedActivity);
				}
			}
		}

		public Exception Crash { get; private set; }

		/// <summary>
		/// "kind: text" lines: notification, vibrate, keyboard, spoken, crash...
		/// </summary>
		public IReadOnlyList<string> Events
		{
			get
			{
				lock (events)
				{
					return events.ToArray();
				}
			}
		}

		internal void Record(string kind, string text)
		{
			lock (events)
			{
				events.Add(kind + ": " + text);
			}
		}

		/// <summary>
		/// One object per device and type, for the device-wide state of the other parts.
		/// </summary>
		internal T GetState<T>(Func<T> create)
		{
			lock (states)
			{
				if (!states.TryGetValue(typeof(T), out var state))
				{
					states[typeof(T)] = state = create();
				}
				return (T)state;
			}
		}

		/// <summary>
		/// Home: the resumed activity is paused and stopped.
		/// </summary>
		public void MoveToBackground()
		{
			Invoke(() =>
			{
				foreground = false;
				var top = Top;
				if (top != null && top.LifeState == Activity.State.Resumed)
				{
					Pause(top);
					Stop(top);
				}
			});
		}

		/// <summary>
		/// Opening the app again: the top activity comes back, or the launcher activity starts.
		/// </summary>
		public void BringToForeground()
		{
			Invoke(() =>
			{
				var top = Top;
				if (top == null)
				{
					LaunchMain();
				}
				else
				{
					foreground = true;
					Restart(top);
				}
			});
		}

		/// <summary>
		/// The device goes off: its activities are stopped and destroyed, its services destroyed,
		/// and its UI thread ends. Later posts to it are dropped.
		/// </summary>
		public void Shutdown()
		{
			try
			{
				MoveToBackground();
				Invoke(() =>
				{
					foreach (var activity in backStack.ToArray())
					{
						Finish(activity);
					}
					foreach (var service in services.ToArray())
					{
						StopService(service);
					}
				});
			}
			catch (Exception)
			{
				// Kept as the crash.
			}
			lock (queue)
			{
				stopped = true;
				Monitor.Pulse(queue);
			}
			if (!IsUiThread)
			{
				thread.Join();
			}
		}

		Activity Top
		{
			get { return backStack.LastOrDefault(); }
		}

		internal bool IsUiThread
		{
			get { return Thread.CurrentThread == thread; }
		}

		void Loop()
		{
			SynchronizationContext.SetSynchronizationContext(new UiContext(this));
			while (true)
			{
				Action action;
				lock (queue)
				{
					while (queue.Count == 0 && !stopped)
					{
						Monitor.Wait(queue);
					}
					if (stopped)
					{
						return;
					}
					action = queue.Dequeue();
				}
				try
				{
					action();
				}
				catch (Exception e)
				{
					OnCrash(e);
				}
			}
		}

		internal void OnCrash(Exception e)
		{
			lock (events)
			{
				Crash = Crash ?? e;
			}
			Record("crash", e.GetType().FullName + ": " + e.Message);
		}

		internal bool Enqueue(Action action)
		{
			lock (queue)
			{
				if (stopped)
				{
					return false;
				}
				queue.Enqueue(action);
				Monitor.Pulse(queue);
				return true;
			}
		}

		/// <summary>
		/// At once on the UI thread, else posted to it.
		/// </summary>
		internal void RunOnUiThread(Action action)
		{
			if (IsUiThread)
			{
				action();
			}
			else
			{
				Enqueue(action);
			}
		}

		/// <summary>
		/// Runs on the UI thread and waits (inline when already on it); an exception is kept as
		/// the crash and rethrown to the caller.
		/// </summary>
		internal void Invoke(Action action)
		{
			if (IsUiThread)
			{
				action();
				return;
			}
			Exception error = null;
			var done = new ManualResetEventSlim();
			var posted = Enqueue(() =>
			{
				try
				{
					action();
				}
				catch (Exception e)
				{
					error = e;
					OnCrash(e);
				}
				finally
				{
					done.Set();
				}
			});
			while (posted && !done.Wait(100))
			{
				posted = thread.IsAlive;
			}
			if (!posted)
			{
				throw new InvalidOperationException("The device is shut down.");
			}
			if (error != null)
			{
				ExceptionDispatchInfo.Capture(error).Throw();
			}
		}

		void LaunchMain()
		{
			var main = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
			StartActivity(new Intent(Application, main));
		}

		/// <summary>
		/// An intent naming an activity of the app creates it on top (OnCreate, OnStart, OnResume)
		/// and stops the one it covers, finishing that one if it is NoHistory. Any other intent is
		/// sent outside the app.
		/// </summary>
		internal void StartActivity(Intent intent)
		{
			if (!IsUiThread)
			{
				Enqueue(() => StartActivity(intent));
				return;
			}
			var type = intent.Component;
			if (type == null || !typeof(Activity).IsAssignableFrom(type))
			{
				sentIntents.Add(intent);
				return;
			}
			var previous = Top;
			if (previous != null && previous.LifeState == Activity.State.Resumed)
			{
				Pause(previous);
			}
			var activity = (Activity)New(type);
			activity.Intent = intent;
			activity.NoHistory = type.GetCustomAttribute<ActivityAttribute>()?.NoHistory == true || intent.Flags.HasFlag(ActivityFlags.NoHistory);
			backStack.Add(activity);
			foreground = true;
			activity.LifeState = Activity.State.Created;
			activity.OnCreate(null);
			Start(activity);
			Resume(activity);
			if (previous != null && previous.LifeState == Activity.State.Paused)
			{
				Stop(previous);
			}
			if (previous != null && previous.NoHistory)
			{
				Finish(previous);
			}
		}

		/// <summary>
		/// The activity is paused, stopped and destroyed; if it was on top, the one below comes
		/// back (OnRestart, OnStart, OnResume) first, as on Android.
		/// </summary>
		internal void Finish(Activity activity)
		{
			if (!IsUiThread)
			{
				Enqueue(() => Finish(activity));
				return;
			}
			if (activity.IsFinishing)
			{
				return;
			}
			activity.IsFinishing = true;
			var wasTop = Top == activity;
			if (activity.LifeState == Activity.State.Resumed)
			{
				Pause(activity);
			}
			backStack.Remove(activity);
			var below = Top;
			if (wasTop && below != null && foreground)
			{
				Restart(below);
			}
			if (activity.LifeState == Activity.State.Started || activity.LifeState == Activity.State.Paused)
			{
				Stop(activity);
			}
			foreach (var dialog in ShowingDialogsOf(activity))
			{
				dialog.Dismiss();
			}
			activity.LifeState = Activity.State.Destroyed;
			activity.OnDestroy();
			if (backStack.Count == 0)
			{
				foreground = false;
			}
		}

		/// <summary>
		/// A stopped activity gets OnRestart and OnStart before OnResume.
		/// </summary>
		void Restart(Activity activity)
		{
			if (activity.LifeState == Activity.State.Stopped)
			{
				activity.OnRestart();
				Start(activity);
			}
			if (activity.LifeState != Activity.State.Resumed)
			{
				Resume(activity);
			}
		}

		void Start(Activity activity)
		{
			activity.LifeState = Activity.State.Started;
			activity.OnStart();
		}

		void Resume(Activity activity)
		{
			activity.LifeState = Activity.State.Resumed;
			ResumedActivity = activity;
			activity.OnResume();
		}

		void Pause(Activity activity)
		{
			activity.LifeState = Activity.State.Paused;
			ResumedActivity = null;
			activity.OnPause();
		}

		void Stop(Activity activity)
		{
			activity.LifeState = Activity.State.Stopped;
			activity.OnStop();
		}

		internal void ShowDialog(Dialog dialog)
		{
			lock (dialogs)
			{
				dialogs.Remove(dialog);
				dialogs.Add(dialog);
			}
		}

		internal void HideDialog(Dialog dialog)
		{
			lock (dialogs)
			{
				dialogs.Remove(dialog);
			}
		}

		Dialog[] ShowingDialogsOf(Activity activity)
		{
			lock (dialogs)
			{
				return dialogs.Where(d => d.Context == activity).ToArray();
			}
		}

		/// <summary>
		/// By the intent's component, or by an action that a service of the app declares in its
		/// IntentFilter. The service is created on its first start; every start goes to
		/// OnStartCommand.
		/// </summary>
		internal void StartService(Intent intent)
		{
			if (!IsUiThread)
			{
				Enqueue(() => StartService(intent));
				return;
			}
			var type = ServiceType(intent);
			if (type == null)
			{
				sentIntents.Add(intent);
				return;
			}
			var service = services.FirstOrDefault(s => s.GetType() == type);
			if (service == null)
			{
				service = (Service)New(type);
				services.Add(service);
				service.OnCreate();
			}
			service.OnStartCommand(intent, 0, ++lastStartId);
		}

		internal bool StopService(Intent intent)
		{
			if (!IsUiThread)
			{
				Enqueue(() => StopService(intent));
				return true;
			}
			var service = services.FirstOrDefault(s => s.GetType() == ServiceType(intent));
			return service != null && StopService(service);
		}

		internal bool StopService(Service service)
		{
			if (!services.Remove(service))
			{
				return false;
			}
			service.OnDestroy();
			return true;
		}

		Type ServiceType(Intent intent)
		{
			if (intent.Component != null)
			{
				return typeof(Service).IsAssignableFrom(intent.Component) ? intent.Component : null;
			}
			return app.GetTypes().FirstOrDefault(t => typeof(Service).IsAssignableFrom(t)
				&& t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(intent.Action)));
		}

		/// <summary>
		/// A constructor's own exception comes out unwrapped.
		/// </summary>
		static object New(Type type)
		{
			return Activator.CreateInstance(type, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DoNotWrapExceptions, null, null, null);
		}

		sealed class UiContext : SynchronizationContext
		{
			readonly ActivityThread device;

			public UiContext(ActivityThread device)
			{
				this.device = device;
			}

			public override void Post(SendOrPostCallback d, object state)
			{
				device.Enqueue(() => d(state));
			}

			public override void Send(SendOrPostCallback d, object state)
			{
				device.Invoke(() => d(state));
			}

			public override SynchronizationContext CreateCopy()
			{
				return this;
			}
		}
	}
}
