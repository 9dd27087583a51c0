/*
 * Home screen with a button that opens ImReadyActivity and three buttons that jump to
 * StepRilevaEAnnotaActivity for a fixed route point. Route points are the waypoints of type start,
 * step or end, in the GPX file's order; other types are skipped.
 */
using AD;
using Cardio.Core;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Geo.Gps.Serialization.Xml.Gpx.Gpx11;
using System;

namespace CardioDroid
{
	[Activity(Label = "CardioDroid", Icon = "@drawable/icon")]
	public class MainActivity : ActivityBase<ViewModelBase>
	{
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			SetContentView (Resource.Layout.Main);

			var buttonStartPath    = FindViewById<Button> (Resource.Id.buttonStartPath);
			// Resolved once; the handlers read XmlFile at click time.
			var gpsDataService = Resolver.Resolve<IGpsDataService>();

			buttonStartPath.Click += (object sender, EventArgs e) => 
			{
				var intent = new Intent(this, typeof(ImReadyActivity));
				
				StartActivity(intent);
			};

			var buttonStep1 = FindViewById<Button> (Resource.Id.buttonStepRiferimento);
			buttonStep1.Click += (object sender, EventArgs e) =>
			{
				// c counts route points only, and this button opens the one at index 1. Example:
				// start, info, step A, step B gives start at 0 and step A at 1, so step A opens.
				// With fewer route points nothing opens.
				int c = 0;
				foreach (GpxWaypoint w in gpsDataService.XmlFile.wpt)
				{
					if (w.type == "start" || w.type == "step" || w.type == "end")
					{
						if (c == 1)
						{
							var intent = new Intent(this, typeof(StepRilevaEAnnotaActivity));
							intent.PutExtra(Constants.INTENT_EXTRA_WPTNAME, w.name);
							StartActivity(intent);
						}
						++c;
					}
				}
			};
			
			var buttonStep2 = FindViewById<Button> (Resource.Id.buttonStepRiferimento2);
			buttonStep2.Click += (object sender, EventArgs e) =>
			{
				// Same walk as above, opening the route point at index 2 (index 3 for the next
				// button).
				int c = 0;
				foreach (GpxWaypoint w in gpsDataService.XmlFile.wpt)
				{
					if (w.type == "start" || w.type == "step" || w.type == "end")
					{
						if (c == 2)
						{
							var intent = new Intent(this, typeof(StepRilevaEAnnotaActivity));
							intent.PutExtra(Constants.INTENT_EXTRA_WPTNAME, w.name);
							StartActivity(intent);
						}
						++c;
					}
				}
			};
			
			var buttonStep3 = FindViewById<Button> (Resource.Id.buttonStepRiferimento3);
			buttonStep3.Click += (object sender, EventArgs e) =>
			{
				int c = 0;
				foreach (GpxWaypoint w in gpsDataService.XmlFile.wpt)
				{
					if (w.type == "start" || w.type == "step" || w.type == "end")
					{
						if (c == 3)
						{
							var intent = new Intent(this, typeof(StepRilevaEAnnotaActivity));
							intent.PutExtra(Constants.INTENT_EXTRA_WPTNAME, w.name);
							StartActivity(intent);
						}
						++c;
					}
				}
			};
		}
	}
}
