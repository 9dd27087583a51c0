// The host's part of Android for CardioWalk: boots the app on the device stand-in (stubs/Android) and drives
// it with one typed command a line, through Android API names, printing the screen after each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Locations;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;

// Boots the app's assembly on a simulated device that keeps its data in a "device-data" folder,
// then reads commands from standard input, one per line, until input ends or "quit" is read.
// Execute dispatches each command: it finds views through Find and Visible and passes UI work to
// ActivityThread.Run. After every command, including a failed one, Print writes the front
// activity's visible views, any open dialog, and the device events and sent intents not printed
// before. The events and intents counters keep that position between calls, so each log entry
// appears only once.
var app = typeof(CardioDroid.SplashScreen).Assembly;
var device = ActivityThread.Boot(app, Path.Combine(Environment.CurrentDirectory, "device-data"));
var context = Application.Context;
var locations = (LocationManager)context.GetSystemService(Context.LocationService);
// These count how many entries of device.Events and device.SentIntents Print has already written;
// Print moves them forward.
int events = 0, intents = 0;
// The starting screen is printed before the first command is read.
Print();

string line;
while ((line = Console.ReadLine()) != null)
{
	// Removing empty entries lets runs of spaces separate words; a blank line gives no words and
	// is skipped.
	var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
	if (words.Length == 0)
		continue;
	if (words[0] == "quit")
		break;
	try
	{
		// "wait 1.5" sleeps one and a half seconds; the invariant culture makes the decimal point
		// always a dot, and a missing argument throws into the catch below.
		if (words[0] == "wait")
			Thread.Sleep(TimeSpan.FromSeconds(double.Parse(words[1], CultureInfo.InvariantCulture)));
		else
			Execute(words, line);
		Thread.Sleep(300);
	}
	catch (Exception e)
	{
		// A bad command, a missing argument or an unparsable number is printed after "! " and the
		// loop goes on, so the screen is still printed below.
		Console.WriteLine("! " + e.Message);
	}
	Print();
}
device.Shutdown();

void Execute(string[] words, string text)
{
	switch (words[0])
	{
		case "screen":
			break;
		case "click":
			// The optional count is 1-based among the visible views with that id, the first by
			// default: "click ok 2" presses the second visible "ok".
			var view = Find(words[1], words.Length > 2 ? int.Parse(words[2]) : 1);
			if (!view.Enabled)
				throw new InvalidOperationException(words[1] + " is disabled");
			ActivityThread.Run(() => view.PerformClick());
			break;
		case "type":
			var field = (EditText)Find(words[1], 1);
			// The text is everything after the id and one space, so inner spaces are kept: "type
			// note two words" sets "two words"; with no text the field is emptied.
			ActivityThread.Run(() => field.Text = words.Length > 2 ? text.Substring(text.IndexOf(words[1]) + words[1].Length + 1) : string.Empty);
			break;
		case "seek":
			var bar = (SeekBar)Find(words[1], 1);
			ActivityThread.Run(() => bar.Progress = int.Parse(words[2]));
			break;
		case "location":
			// "location 45.1 9.2" sends a GPS fix through the test provider, parsed with the
			// invariant culture.
			locations.SetTestProviderLocation(LocationManager.GpsProvider, new Location(LocationManager.GpsProvider) {
				Latitude = double.Parse(words[1], CultureInfo.InvariantCulture),
				Longitude = double.Parse(words[2], CultureInfo.InvariantCulture)
			});
			break;
		case "gps":
			// Only the word "on" enables the provider; any other word disables it.
			locations.SetTestProviderEnabled(LocationManager.GpsProvider, words[1] == "on");
			break;
		case "dialog":
			// The label is the rest of the line after the command, so a button label with spaces
			// matches whole.
			var label = text.Substring(text.IndexOf(' ') + 1);
			var dialog = device.ShowingDialog ?? throw new InvalidOperationException("no dialog open");
			// Only a visible button whose text equals the label exactly is pressed.
			var button = ActivityThread.Run(() => Visible(dialog.Window.DecorView).OfType<Button>().FirstOrDefault(b => b.Text == label))
				?? throw new InvalidOperationException("no dialog button " + label);
			ActivityThread.Run(() => button.PerformClick());
			break;
		case "back":
			// The open dialog takes the back key first.
			var open = device.ShowingDialog;
			ActivityThread.Run(() => { if (open != null) open.Dismiss(); else device.ResumedActivity.OnBackPressed(); });
			break;
		case "home":
			device.MoveToBackground();
			break;
		case "open":
			device.BringToForeground();
			break;
		// Sends the content intent of the last active notification; with none active, Last throws
		// and the error is printed.
		case "notification":
			((NotificationManager)context.GetSystemService(Context.NotificationService)).GetActiveNotifications().Last().Notification.ContentIntent.Send();
			break;
		case "start":
			// The class name is looked up in the app assembly under the CardioDroid namespace;
			// passing true makes an unknown name throw instead of giving null.
			var intent = new Intent(context, app.GetType("CardioDroid." + words[1], true));
			// Splitting at the first "=" only keeps any later "=" in the value; a word with no "="
			// has no extra[1] and throws.
			foreach (var extra in words.Skip(2).Select(w => w.Split('=', 2)))
			{
				// Each value gets the narrowest type that parses: "n=80" is an int, "r=1.5" a
				// double, "name=abc" a string.
				if (int.TryParse(extra[1], out var number))
					intent.PutExtra(extra[0], number);
				else if (double.TryParse(extra[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var real))
					intent.PutExtra(extra[0], real);
				else
					intent.PutExtra(extra[0], extra[1]);
			}
			ActivityThread.Run(() => context.StartActivity(intent));
			break;
		default:
			throw new InvalidOperationException("unknown command " + words[0]);
	}
}

// The n-th visible view with that id, in the open dialog first, then in the activity.
View Find(string id, int n)
{
	// The open dialog's views come before the activity's, so a dialog view wins when both share an
	// id; ToList runs the search inside Run.
	var views = ActivityThread.Run(() => new[] { device.ShowingDialog?.Window.DecorView, device.ResumedActivity.Window.DecorView }
		.Where(root => root != null).SelectMany(Visible).Where(v => v.Id == IdOf(id)).ToList());
	if (views.Count < n)
		throw new InvalidOperationException("no visible view " + id);
	return views[n - 1];
}

int IdOf(string name)
{
	return context.Resources.GetIdentifier(name, "id", context.PackageName);
}

// Walks the tree depth-first, parent before children; a view that is not visible hides its whole
// subtree.
IEnumerable<View> Visible(View view)
{
	if (view.Visibility != ViewStates.Visible)
		yield break;
	yield return view;
	var group = view as ViewGroup;
	for (var i = 0; group != null && i < group.ChildCount; i++)
		foreach (var child in Visible(group.GetChildAt(i)))
			yield return child;
}

void Print()
{
	ActivityThread.Run(() =>
	{
		var activity = device.ResumedActivity;
		Console.WriteLine("== " + (activity == null ? "(no activity in front)" : activity.GetType().Name + (activity.Title == null ? "" : " \"" + activity.Title + "\"")));
		if (activity != null)
			PrintViews(activity.Window.DecorView, activity);
		if (device.ShowingDialog != null)
		{
			Console.WriteLine("-- dialog");
			foreach (var view in Visible(device.ShowingDialog.Window.DecorView).OfType<TextView>())
				Console.WriteLine("  " + view.GetType().Name + " \"" + view.Text + "\"");
		}
		var log = device.Events;
		// Only entries added since the last Print are written.
		for (; events < log.Count; events++)
			Console.WriteLine("* " + log[events]);
		var sent = device.SentIntents;
		for (; intents < sent.Count; intents++)
			Console.WriteLine("* intent: " + sent[intents].Action + " " + sent[intents].Data + " " + string.Join(", ",
				sent[intents].Extras == null ? new string[0] : sent[intents].Extras.KeySet().Select(k => k + "=" + sent[intents].Extras.Get(k))));
	});
}

void PrintViews(View root, Activity activity)
{
	// Only views with a positive id are listed, since GetResourceEntryName needs a resource id to
	// name them.
	foreach (var view in Visible(root).Where(v => v.Id > 0))
	{
		var text = view is TextView ? " \"" + ((TextView)view).Text + "\"" : string.Empty;
		Console.WriteLine("  " + context.Resources.GetResourceEntryName(view.Id) + " " + view.GetType().Name + text + (view.Enabled ? "" : " (disabled)"));
		// When the view's id holds a map fragment, its markers, circles, polylines and camera are
		// printed under it.
		var map = (activity as FragmentActivity)?.SupportFragmentManager.FindFragmentById(view.Id) as SupportMapFragment;
		if (map != null)
			PrintMap(map.Map);
	}
}

void PrintMap(GoogleMap map)
{
	// A marker is named by the last text drawn on its icon bitmap, or by its title when there is
	// none.
	foreach (var marker in map.Markers)
		Console.WriteLine("    marker " + (marker.Icon != null && marker.Icon.Bitmap != null && marker.Icon.Bitmap.DrawnTexts.Count > 0 ? marker.Icon.Bitmap.DrawnTexts.Last() : marker.Title)
			+ " at " + At(marker.Position));
	foreach (var circle in map.Circles)
		Console.WriteLine("    circle r=" + circle.Radius + " at " + At(circle.Center));
	foreach (var polyline in map.Polylines)
		Console.WriteLine("    polyline of " + polyline.Points.Count + " points");
	var camera = map.LastCameraUpdate;
	// A camera update with bounds prints its two corners; any other prints its target and zoom.
	if (camera != null)
		Console.WriteLine("    camera " + (camera.Bounds != null ? "on " + At(camera.Bounds.Southwest) + " - " + At(camera.Bounds.Northeast) : "at " + At(camera.Position.Target) + " zoom " + camera.Position.Zoom));
}

string At(LatLng point)
{
	// Invariant culture keeps a dot as the decimal point, so the comma only separates the two
	// numbers: "45.1,9.2".
	return point.Latitude.ToString(CultureInfo.InvariantCulture) + "," + point.Longitude.ToString(CultureInfo.InvariantCulture);
}
