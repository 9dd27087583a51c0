/*
 * Shows a summary of the last session in the recordings list: its cardio value, its duration in
 * minutes, and its steps through StepsAdapter. The screen's buttons open RecordActivity and the
 * POI list of PathDescriptionActivity.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Widget;
using Cardio.Core;
using Android.OS;
using AD;
using System.Linq;
using Android.Graphics;

namespace CardioDroid
{
	[Activity (Label = "SummaryActivity", Theme="@style/NoActionBar", ScreenOrientation=ScreenOrientation.Portrait)]		
	public class SummaryActivity : Activity
	{
		public SummaryActivity ()
		{
		}

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			SetContentView (Resource.Layout.SummaryLayout);

			var recordButton = FindViewById<Button>(Resource.Id.voice_button);

			recordButton.PaintFlags = PaintFlags.UnderlineText;

			recordButton.Click += (o, e) =>
			{
				StartActivity(typeof(RecordActivity));
			};

			var poiListButton = FindViewById<Button>(Resource.Id.buttonmusiclist);

			poiListButton.Click += (sender, e) => {
				var descriptionIntent = new Intent(this,typeof(PathDescriptionActivity));
				// viewConfig 1 asks PathDescriptionActivity for its POI list view.
				descriptionIntent.PutExtra(Constants.INTENT_EXTRA_INFO_VIEW_CONFIG, 1);
				this.StartActivity(descriptionIntent);
				return;
			};

			// At least one recorded session must exist, since Last throws on an empty sequence.
			var session =  Resolver.Resolve<IRecordingsUtility>().Sessions.Last();

			var cardioValue = FindViewById<TextView> (Resource.Id.cardio_value);
			if (session.Cardio > 0) {
				cardioValue.Text = session.Cardio.ToString ();
			} else {
				cardioValue.Text = "-";
			}

			var durationValue = FindViewById<TextView> (Resource.Id.duration_value);

			if (session.DurataInMinutes > 0) {
				// A duration of 12 minutes is shown as "12'"; zero or less shows "-".
				durationValue.Text = session.DurataInMinutes.ToString () + "'";
			} else {
				durationValue.Text = "-";
			}

			var list = FindViewById<ListView> (Resource.Id.steps_listview); 

			list.Adapter =
				new StepsAdapter(this, session.Steps);

			// A divider height of 0 removes the gaps between rows, so the rows' own backgrounds
			// meet.
			list.DividerHeight = 0;
		}


	}
}
