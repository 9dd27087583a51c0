/*
 * Checks the app's geofence events, distance and path statistics, active path monitor, logger and
 * IoC container against the Caslano and Lugano GPX files next to the app assembly. Helpers read
 * waypoints and track points from those files and compute reference distances on their own with
 * Km. The app's numbers are therefore compared with values derived in the test rather than
 * hard-coded. Event tests subscribe to a service, move the simulated location in a set order, and
 * compare the queued event names in the order they were raised.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using AD;
using AD.IoC.TinyIoC;
using Android.App;
using Android.Content;
using Cardio.Core;
using CardioDroid;
using Geo;
using Geo.Gps;
using Geo.Measure;
using TinyIoC;
using Xamarin;
using Xunit;

namespace CardioDroid.Tests
{
	public class RuleTests
	{
		/// <summary>
		/// GPX elements live in this namespace, so every lookup uses G plus the local name; a bare
		/// name would match nothing.
		/// </summary>
		static readonly XNamespace G = "http://www.topografix.com/GPX/1/1";

		static XElement[] Points(string kind, string path = "Caslano")
		{
			// The GPX files sit in an Assets folder beside the app assembly; path is the file name
			// without its extension.
			var file = Path.Combine(Path.GetDirectoryName(typeof(SplashScreen).Assembly.Location), "Assets", path + ".gpx");
			return XDocument.Load(file).Descendants(G + kind).ToArray();
		}

		static Coordinate At(XElement point)
		{
			// The explicit XAttribute-to-double conversion reads the number in XML's invariant
			// format, so the current culture does not affect it.
			return new Coordinate((double)point.Attribute("lat"), (double)point.Attribute("lon"));
		}

		static Coordinate At(string waypoint)
		{
			// Single throws when the waypoint name is missing or appears twice.
			return At(Points("wpt").Single(w => (string)w.Element(G + "name") == waypoint));
		}

		/// <summary>
		/// Haversine on a sphere of 40000 km circumference, in km.
		/// </summary>
		static double Km(Coordinate a, Coordinate b)
		{
			double r = Math.PI / 180, dLat = (b.Latitude - a.Latitude) * r, dLon = (b.Longitude - a.Longitude) * r;
			var h = Math.Pow(Math.Sin(dLat / 2), 2) + Math.Cos(a.Latitude * r) * Math.Cos(b.Latitude * r) * Math.Pow(Math.Sin(dLon / 2), 2);
			// The factor 40000 / π times asin(√h) equals 2R·asin(√h) with R = 40000 / 2π. From
			// (0,0) to (90,0), h = sin²(45°) = 0.5 and asin(√0.5) = π/4, so the result is 40000 /
			// π · π/4 = 10000 km.
			return 40000 / Math.PI * Math.Asin(Math.Sqrt(h));
		}

		[Fact]
		public void GeofencesOfThePathRaiseStepAndInfoEventsUntilUnregistered()
		{
			using (var phone = new Phone())
			{
				phone.Screen<ImReadyActivity>();
				var handler = Phone.Service<IGeofenceHandlerService>();
				var raised = new ConcurrentQueue<string>();
				// The handlers read CurrentStepNo and InfoDescription when the event fires, so the
				// queue records the state at that moment.
				handler.OnWayPointEnter += (s, e) => raised.Enqueue("step " + handler.CurrentStepNo);
				handler.OnInfoPointEnter += (s, e) => raised.Enqueue("info " + handler.InfoDescription);
				handler.OnInfoPointExit += (s, e) => raised.Enqueue("info exit");
				Action<string> go = name => phone.Location(At(name).Latitude, At(name).Longitude);
				var geofences = Phone.Service<IGeofenceRegistrarService>();
				geofences.RegisterWaypoints();

				// Reaching step 1 opens the pulse screen. Its event records "step 2", so
				// CurrentStepNo has already moved on to the next step when the event fires.
				go("CAS_STEP1");
				phone.Screen<StepRilevaEAnnotaActivity>();
				go("CAS_INFO1");
				// Moving from info point 1 to the start raises that info point's exit.
				go("CAS_START");
				// The wait also requires every geofence transition service to have finished, so no
				// late event is still on its way.
				Phone.WaitFor(() => raised.Count == 3 && !phone.Device.RunningServices.OfType<GeofenceTransitionsIntentSvc>().Any());
				// The info event carries the desc of the third waypoint in the GPX file.
				Assert.Equal(new[] { "step 2", "info " + Points("wpt")[2].Element(G + "desc").Value, "info exit" }, raised);

				// In the background each step's notification opens its own waypoint.
				phone.Device.MoveToBackground();
				go("CAS_STEP2");
				go("CAS_STEP3");
				Phone.WaitFor(() => phone.Device.Events.Contains("notification: Tappa 3: rallenta il passo"));
				var notifications = (NotificationManager)Application.Context.GetSystemService(Context.NotificationService);
				notifications.GetActiveNotifications().Single().Notification.ContentIntent.Send();
				Assert.Equal("CAS_STEP3", phone.Screen<StepRilevaEAnnotaActivity>().Intent.GetStringExtra("WPTName"));

				geofences.UnregisterWaypoints();
				// After unregistering, no transition service starts. The queue stays at five: the
				// three earlier events plus the two background steps.
				go("CAS_STEP2");
				Assert.Empty(phone.Device.RunningServices.OfType<GeofenceTransitionsIntentSvc>());
				Assert.Equal(5, raised.Count);
			}
		}

		[Fact]
		public void DistancesNearestPointsAndPathStatisticsFollowTheGpx()
		{
			using (var phone = new Phone())
			{
				// On the 40000 km circumference a quarter meridian is 10000 km; 170 and -170 are 20 degrees apart.
				Assert.Equal(10000, Cardio.Core.Extensions.CalculateDistance(new Coordinate(0, 0), new Coordinate(90, 0)).Value, 6);
				// From 170 to -170 on the equator the short way is 20 degrees: 40000 · 20 / 360 =
				// 40000 / 18 ≈ 2222.2 km, not the 340 degrees going the other way round.
				var fold = Cardio.Core.Extensions.CalculateDistance(new Coordinate(0, 170), new Coordinate(0, -170));
				Assert.Equal(40000.0 / 18, fold.Value, 6);
				Assert.Equal(40000000.0 / 18, fold.ConvertTo(DistanceUnit.M).Value, 6);
				Assert.Equal(40000.0 / 18 / 1.609344, fold.ConvertTo(DistanceUnit.Mile).Value, 6);
				// Converting to miles and back loses nothing at nine decimals.
				Assert.Equal(fold.Value, fold.ConvertTo(DistanceUnit.Mile).ConvertTo(DistanceUnit.KM).Value, 9);

				var gps = Phone.Service<IGpsDataService>();
				var fixes = Points("trkpt");
				// Leg i runs from point i to point i+1, so n points give n-1 legs.
				Func<XElement[], double[]> legsOf = points => points.Skip(1).Select((f, i) => Km(At(points[i]), At(f))).ToArray();
				var legs = legsOf(fixes);
				// A point 4 m north of step 2: its nearest fix and waypoint.
				var near = new Coordinate(At("CAS_STEP2").Latitude + 0.00004, At("CAS_STEP2").Longitude);
				// An offset of 0.00004 degrees of latitude is 40000 / 360 × 0.00004 ≈ 0.0044 km,
				// about 4.4 m. The nearest function returns the index of the first fix at minimum
				// distance, because OrderBy keeps tied elements in their original order.
				Func<Coordinate, int> nearest = c => Array.IndexOf(fixes, fixes.OrderBy(f => Km(At(f), c)).First());
				var fix = gps.GetNearest(near);
				Assert.Equal((At(fixes[nearest(near)]).Latitude, At(fixes[nearest(near)]).Longitude), (fix.Coordinate.Latitude, fix.Coordinate.Longitude));
				var waypoint = gps.GetNearestWaypoint(near);
				Assert.Equal(("CAS_STEP2", 4), (waypoint.WayPoint.name, waypoint.WpNo));
				// The waypoint distance is compared in metres, to two decimals, with the test's
				// own formula.
				Assert.Equal(Km(At("CAS_STEP2"), near) * 1000, waypoint.Distance.Value.ConvertTo(DistanceUnit.M).Value, 2);

				// Steps count from the start (0); an info point takes the preceding step's number.
				var names = new[] { "CAS_START", "CAS_STEP1", "CAS_INFO1", "CAS_STEP2", "CAS_INFO2", "CAS_STEP3", "CAS_END" };
				Assert.Equal(new[] { 0, 1, 1, 2, 2, 3, 4 }, names.Select(n => gps.GetWaypointByName(n).StepNumber));
				var step1 = gps.GetWaypointByName("CAS_STEP1");
				// Assert.Same requires step 1's Info to be the very object held in ExtraInfo[1].
				Assert.Same(gps.CurrentPathInfo.ExtraInfo[1], step1.Info);
				int from = nearest(At("CAS_STEP1")), to = nearest(At("CAS_STEP2"));
				// Step 1's distance to walk is the sum, in metres, of the legs from step 1's
				// nearest fix up to step 2's nearest fix. Take(to - from) relies on step 2's fix
				// coming later on the track.
				Assert.Equal(legs.Skip(from).Take(to - from).Sum() * 1000, step1.Info.DistanzaDaPercorrere, 2);

				// Along a track of two segments, a step's distance ends at the next step's fix.
				var two = new GpsData();
				two.Tracks.Add(new Track());
				// This builds two segments on the equator, with fixes at longitudes 0 and 1, then
				// 2 and 3.
				for (var lon = 0; lon < 4; lon += 2)
				{
					var segment = new TrackSegment();
					segment.Fixes.Add(new Fix(0, lon, DateTime.Now));
					segment.Fixes.Add(new Fix(0, lon + 1, DateTime.Now));
					two.Tracks[0].Segments.Add(segment);
				}
				// Reflection sets the service's Data property to the two-segment track.
				typeof(GpsDataService).GetProperty("Data").SetValue(gps, two);
				var first = two.Tracks[0].Segments[0].Fixes;
				// From the first fix to the second is one degree on the equator, 40000 / 360 ≈
				// 111.1 km.
				Assert.Equal(40000.0 / 360, gps.GetDistanceFromTo(first[0], first[1]).Value.ConvertTo(DistanceUnit.KM).Value, 6);

				// Length sums fix-to-fix distances, duration is truncated to minutes, climb is max - min.
				foreach (var name in new[] { "Caslano", "Lugano" })
				{
					gps.SelectPathByName(name);
					var points = Points("trkpt", name);
					var times = points.Select(f => (DateTime)f.Element(G + "time")).ToArray();
					var heights = points.Select(f => (double)f.Element(G + "ele")).ToArray();
					// LengthInKm is compared with the test's sum after rounding it to one decimal.
					Assert.Equal(Math.Round(legsOf(points).Sum(), 1), gps.CurrentPathInfo.LengthInKm);
					// The int cast drops the fraction, so 59.9 minutes count as 59.
					Assert.Equal((int)(times.Last() - times.First()).TotalMinutes, gps.CurrentPathInfo.DurationInMinutes);
					Assert.Equal(heights.Max() - heights.Min(), gps.CurrentPathInfo.DifferenceInMeters, 9);
				}
			}
		}

		[Fact]
		public void MonitorRaisesStepsInOrderInfoPointsAndLeavingTheRoute()
		{
			using (var phone = new Phone())
			{
				phone.Screen<ImReadyActivity>();
				var walk = Phone.Service<IActivePathService>();
				var monitor = Phone.Service<IActivePathMonitorService>();
				var raised = new ConcurrentQueue<string>();
				monitor.OnStepEnterForeground += (s, e) => raised.Enqueue("step foreground");
				monitor.OnStepEnterBackground += (s, e) => raised.Enqueue("step background");
				monitor.OnInfoEnterForeground += (s, e) => raised.Enqueue("info foreground");
				monitor.OnInfoEnterBackground += (s, e) => raised.Enqueue("info background");
				monitor.OnInfoExit += (s, e) => raised.Enqueue("info exit");
				monitor.OnPathExitForeground += (s, e) => raised.Enqueue("off route foreground");
				monitor.OnPathExitBackground += (s, e) => raised.Enqueue("off route background");
				walk.AnnotateStep(new StepAnnotation { StepNo = 0 });
				walk.Start();

				monitor.IsAppOnForeground = true;
				monitor.LastTrackedLocation = At("CAS_STEP2");
				// Jumping to step 2 before step 1 raises nothing.
				Assert.Empty(raised);
				monitor.LastTrackedLocation = At("CAS_STEP1");
				// Entering step 1 in the foreground raises one step event and moves the handler to
				// step 2.
				Assert.Equal(2, Phone.Service<IGeofenceHandlerService>().CurrentStepNo);
				monitor.IsAppOnForeground = false;
				// In the background, entering info point 1 raises the background info event.
				monitor.LastTrackedLocation = At("CAS_INFO1");
				// Step 2 is the nearest, out of its radius: info point 1 is left, then entered again.
				monitor.LastTrackedLocation = new Coordinate(45.9713, 8.8855);
				monitor.LastTrackedLocation = At("CAS_INFO1");
				// 50 m on toward step 2, info point 1 is still the nearest.
				monitor.LastTrackedLocation = new Coordinate(45.971822, 8.883772);
				walk.AnnotateStep(new StepAnnotation { StepNo = 1 });
				// With step 1 annotated, reaching step 2 raises info point 1's exit and then the
				// background step event, and the handler moves to step 3.
				monitor.LastTrackedLocation = At("CAS_STEP2");
				Assert.Equal(3, Phone.Service<IGeofenceHandlerService>().CurrentStepNo);

				monitor.IsAppOnForeground = true;
				// A point far from the route raises the foreground exit event and stops the walk.
				monitor.LastTrackedLocation = new Coordinate(45.4642, 9.19);
				Assert.False(walk.IsRunning);
				// Once the walk has stopped, info point 2 adds nothing, so the off-route event
				// stays last in the queue.
				monitor.LastTrackedLocation = At("CAS_INFO2");
				Assert.Equal(new[] { "step foreground", "info background", "info exit", "info background", "info exit", "step background", "off route foreground" }, raised);
			}
		}

		[Fact]
		public void ALogMessageWithNoArgumentsIsKeptAsItIs()
		{
			using (new Phone())
			{
				// The message holds a lone brace, which would make a composite format call throw a
				// FormatException, so it must be logged as it is.
				const string message = "Unexpected character encountered while parsing value: {. Path '', line 1, position 1.";
				Phone.Service<ILogger>().Error("test", message);
				// Errors are recorded as "E:", then the tag, " : " and the message.
				Assert.Contains("E:test : " + message, Insights.Events);
			}
		}

		public class Faulty
		{
			/// <summary>
			/// The constructor always throws, so the test can check that the resolver passes a
			/// constructor's exception on.
			/// </summary>
			public Faulty()
			{
				throw new InvalidOperationException("broken");
			}
		}

		[Fact]
		public void ContainerRegistersByNameAndTinyResolverReportsFailures()
		{
			using (new Phone())
			{
				var app = typeof(SplashScreen).Assembly;
				var resolve = typeof(Resolver).GetMethod("Resolve");
				var checkedTypes = 0;
				// Every concrete class with a public constructor is scanned, except Android
				// Service subclasses.
				foreach (var type in app.GetTypes().Where(t => t.IsClass && !t.IsAbstract && t.GetConstructors().Length > 0 && !typeof(Service).IsAssignableFrom(t)))
				{
					// The method group type.Name.EndsWith picks the first suffix the class name
					// ends with. A class that matches none gets null and is skipped below.
					var kind = new[] { "Service", "Config", "Utility" }.FirstOrDefault(type.Name.EndsWith);
					foreach (var contract in type.GetInterfaces().Where(i => kind != null && i.Assembly == app))
					{
						// Resolver.Resolve<T> is static and generic, so it is invoked through
						// reflection with T set to each app interface in turn.
						Func<object> get = () => resolve.MakeGenericMethod(contract).Invoke(null, null);
						var first = get();
						Assert.IsType(type, first);
						// Each walk's monitor resolves a monitor service of its own.
						Assert.Equal(kind == "Service" && contract != typeof(IActivePathMonitorService), ReferenceEquals(first, get()));
						checkedTypes++;
					}
				}
				// Six services, two configs, one utility.
				Assert.Equal(9, checkedTypes);
			}

			var container = new TinyIoCContainer();
			var resolver = new TinyResolver(container);
			// With nothing registered, TinyResolver returns null rather than throwing.
			Assert.Null(resolver.Resolve<IGpsDataService>());
			container.RegisterMultiInstance(typeof(Faulty), typeof(Faulty));
			// The exception from Faulty's constructor comes out of Resolve unwrapped, with its own
			// message.
			Assert.Equal("broken", Assert.Throws<InvalidOperationException>(() => resolver.Resolve<Faulty>()).Message);
		}
	}
}
