/*
 * Shows the closing screen of a walk. Its one button opens the summary and then finishes this
 * activity, so pressing back from the summary does not return here.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Content.PM;
namespace CardioDroid
{
	[Activity (Label = "FinishActivity", Theme="@style/NoActionBar",  ScreenOrientation=ScreenOrientation.Portrait)]			
	public class FinishActivity : Activity
	{
		public FinishActivity()
		{
		}

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);

		
			SetContentView (Resource.Layout.FinishLayout);

			var goToMenuButton = FindViewById<Button>(Resource.Id.goto_menu_button);

			goToMenuButton.Click += (sender, e) => {
				StartActivity(typeof(SummaryActivity));
				Finish();
				return;
			};
		}
	}
}
