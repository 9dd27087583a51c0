/*
 * Reads of views and actions on them go through ActivityThread.Run, so they happen on the device's
 * UI thread. Views are looked up by resource id among the visible views of the showing dialog or,
 * if none, the resumed activity. Screen and WaitFor poll until the app reaches an expected state.
 * Tests run one after another, as the assembly attribute below requires, since the booted flag,
 * the service container and a static field of ImReadyActivity are shared by every Phone. Dispose
 * stops a running walk, shuts the device down and fails the test if the app crashed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using AD;
using Android.App;
using Android.Content;
using Android.Locations;
using Android.Views;
using Android.Widget;
using Cardio.Core;
using CardioDroid;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CardioDroid.Tests
{
	/// <summary>
	/// Boots the app on the device stand-in, in a files folder of its own, and acts on it as a user
	/// would. The container is process-wide, so the walk's services are registered anew before each
	/// boot, as a fresh process would have them.
	/// </summary>
	public sealed class Phone : IDisposable
	{
		/// <summary>
		/// False only until the first Phone boots; every later Phone resets the container's
		/// services before booting.
		/// </summary>
		static bool booted;

		public readonly ActivityThread Device;
		public readonly string FilesDir;

		public Phone(string filesDir = null)
		{
			if (booted)
				ResetServices();
			// By default each Phone gets a new, empty folder under the temp directory; passing an
			// earlier Phone's FilesDir boots on the files that Phone left.
			FilesDir = filesDir ?? Path.Combine(Path.GetTempPath(), "cardiowalk-tests", Guid.NewGuid().ToString("N"));
			Device = ActivityThread.Boot(typeof(SplashScreen).Assembly, FilesDir);
			booted = true;
		}

		static void ResetServices()
		{
			var ioc = Resolver.Resolve<IDependencyContainer>();
			ioc.RegisterAsSingleton(typeof(IGpsDataService), typeof(GpsDataService));
			ioc.RegisterAsSingleton(typeof(IActivePathService), typeof(ActivePathService));
			ioc.RegisterAsSingleton(typeof(IGeofenceHandlerService), typeof(GeofenceHandlerService));
			ioc.RegisterAsSingleton(typeof(IGeofenceRegistrarService), typeof(GeofenceRegistrarService));
			// Puts the app back on the default path, not yet chosen, so each launch begins by
			// browsing.
			Resolver.Resolve<IGpsDataService>().SelectPathByName(Constants.DEFAULT_PATH_NAME);
			Resolver.Resolve<IActivePathService>().PathSelected = false;
			var poi = Resolver.Resolve<IPOIDataService>();
			// Loaded points of interest are flushed so the next launch loads them again.
			if (poi.DataLoaded)
				poi.FlushData();
			// A new process starts with the start distance unmeasured.
			typeof(ImReadyActivity).GetField("_startDistance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Constants.MIN_START_DISTANCE + 1);
		}

		public static T Service<T>() where T : class
		{
			return Resolver.Resolve<T>();
		}

		public static void WaitFor(Func<bool> condition, double seconds = 20)
		{
			var end = DateTime.Now.AddSeconds(seconds);
			// The condition is checked on the UI thread every 50 ms; the deadline is checked
			// before each sleep, so with the default 20 seconds a condition still false then fails
			// the test as timed out.
			while (!ActivityThread.Run(condition))
			{
				Assert.True(DateTime.Now < end, "timed out");
				Thread.Sleep(50);
			}
		}

		public T Screen<T>() where T : Activity
		{
			WaitFor(() => Device.ResumedActivity is T);
			return (T)Device.ResumedActivity;
		}

		public static int Id(string name)
		{
			var context = Application.Context;
			return context.Resources.GetIdentifier(name, "id", context.PackageName);
		}

		/// <summary>
		/// Walks depth first, a view before its children; a view that is not Visible is skipped
		/// with its whole subtree.
		/// </summary>
		static IEnumerable<View> Visible(View view)
		{
			if (view.Visibility != ViewStates.Visible)
				yield break;
			yield return view;
			var group = view as ViewGroup;
			for (var i = 0; group != null && i < group.ChildCount; i++)
				foreach (var child in Visible(group.GetChildAt(i)))
					yield return child;
		}

		public IEnumerable<View> Views(string id)
		{
			// A showing dialog takes the place of the activity, so while it is up the activity's
			// views can't be found or clicked.
			var root = Device.ShowingDialog != null ? Device.ShowingDialog.Window.DecorView : Device.ResumedActivity.Window.DecorView;
			// ToList runs the walk inside Run, on the UI thread, rather than later when the caller
			// enumerates.
			return ActivityThread.Run(() => Visible(root).Where(v => v.Id == Id(id)).ToList());
		}

		public T View<T>(string id) where T : View
		{
			// Single fails unless exactly one visible view has the id.
			return (T)Views(id).Single();
		}

		public bool Shows(string id)
		{
			return Views(id).Any();
		}

		public string Text(string id)
		{
			return ActivityThread.Run(() => View<TextView>(id).Text);
		}

		public string[] Texts(string id)
		{
			return ActivityThread.Run(() => Views(id).Select(v => ((TextView)v).Text).ToArray());
		}

		/// <summary>
		/// Chooses the default path, stands on its start, takes the pulse and starts the first phase.
		/// </summary>
		public void StartWalk(int pulse)
		{
			Screen<ImReadyActivity>();
			Click("btnReady");
			Location(45.9724, 8.8801);
			Click("btn_start_path");
			Screen<StepRilevaEAnnotaActivity>();
			Type("editText1", pulse.ToString());
			Click("btnContinue");
			Screen<StepInfoActivity>();
			Click("buttonstartstep");
			Screen<ImReadyActivity>();
			Assert.True(Service<IActivePathService>().IsRunning);
		}

		/// <summary>
		/// A finger reaches only a visible, enabled view.
		/// </summary>
		public void Click(string id, int n = 1)
		{
			// n counts from 1 in walk order: n = 2 clicks the second visible view with that id.
			var view = Views(id).ElementAt(n - 1);
			Assert.True(view.Enabled, id + " is disabled");
			ActivityThread.Run(() => view.PerformClick());
		}

		public void Type(string id, string text)
		{
			ActivityThread.Run(() => View<EditText>(id).Text = text);
		}

		public void Seek(string id, int value)
		{
			ActivityThread.Run(() => View<SeekBar>(id).Progress = value);
		}

		public string DialogText()
		{
			var dialog = Device.ShowingDialog;
			Assert.NotNull(dialog);
			// Texts of all visible TextViews in the dialog, joined by |, so tests check them with
			// Contains.
			return ActivityThread.Run(() => string.Join("|", Visible(dialog.Window.DecorView).OfType<TextView>().Select(t => t.Text)));
		}

		public void DialogButton(string text)
		{
			var dialog = Device.ShowingDialog;
			Assert.NotNull(dialog);
			// Exactly one visible button must carry the label.
			ActivityThread.Run(() => Visible(dialog.Window.DecorView).OfType<Button>().Single(b => b.Text == text).PerformClick());
		}

		public void Back()
		{
			ActivityThread.Run(() => Device.ResumedActivity.OnBackPressed());
		}

		static LocationManager Locations
		{
			get { return (LocationManager)Application.Context.GetSystemService(Context.LocationService); }
		}

		public void Location(double latitude, double longitude)
		{
			// The empty Run waits for the UI thread to take a turn after the fix is set, before
			// the caller reads the screen.
			Locations.SetTestProviderLocation(LocationManager.GpsProvider, new Location(LocationManager.GpsProvider) { Latitude = latitude, Longitude = longitude });
			ActivityThread.Run(() => { });
		}

		public void Gps(bool on)
		{
			Locations.SetTestProviderEnabled(LocationManager.GpsProvider, on);
		}

		/// <summary>
		/// Each extra is put as a string under its key.
		/// </summary>
		public void Start<T>(params (string key, string value)[] extras) where T : Activity
		{
			var intent = new Intent(Application.Context, typeof(T));
			foreach (var extra in extras)
				intent.PutExtra(extra.key, extra.value);
			ActivityThread.Run(() => Application.Context.StartActivity(intent));
		}

		public bool Stored(string file)
		{
			return File.Exists(Path.Combine(FilesDir, file));
		}

		/// <summary>
		/// A walk still running is stopped before the device shuts down; a crash recorded by the
		/// device fails the test here.
		/// </summary>
		public void Dispose()
		{
			var walk = Service<IActivePathService>();
			if (walk.IsRunning)
				walk.Stop();
			Device.Shutdown();
			Assert.Null(Device.Crash);
		}
	}
}
