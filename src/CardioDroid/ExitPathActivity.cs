/*
 * Shows one screen with a single continue button. Pressing it finishes the activity, which returns
 * the user to the activity that started it without passing back any result or data.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Content.PM;
using Android.Content;
using Android.Util;
using Cardio.Core;
using Android.Gms.Maps.Model;
using Android.Gms.Maps;
using Android.Locations;
using AD;
using Android.Support.V4.App;

namespace CardioDroid
{
    [Activity(Label = "ExitPathActivity", Theme = "@style/NoActionBar", ScreenOrientation = ScreenOrientation.Portrait)]	
	public class ExitPathActivity : Activity
	{
		public ExitPathActivity()
		{
		}

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);

			SetContentView (Resource.Layout.ExitPathLayout);

			var continuePathButton = FindViewById<Button>(Resource.Id.continue_path_button);
			
			continuePathButton.Click += (sender, e) => {
				
				Finish();
			};
		}
	}
}
