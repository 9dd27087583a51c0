using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using AD;
using Cardio.Core;

namespace CardioDroid
{
	/// <summary>
	/// Screen for rating a step's effort on the Borg scale. Continue annotates the step with the
	/// pulse taken on the previous screen, then completes the walk at the end waypoint or shows the
	/// next phase's information.
	/// </summary>
	[Activity (Label = "Scala di Borg", ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/NoActionBar")]
	public class StepScalaActivity : ActivityBase<ViewModelBase>
	{
		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);

			var activePath = Resolver.Resolve<IActivePathService> ();

			var wpname = Intent.GetStringExtra (Constants.INTENT_EXTRA_WPTNAME);
			var wpinfo = Resolver.Resolve<IGpsDataService> ().GetWaypointByName (wpname);
			var cardio = int.Parse (Intent.GetStringExtra (Constants.INTENT_EXTRA_CARDIO));

			SetContentView (Resource.Layout.StepScala);

			var borgSeekBar = FindViewById<SeekBar> (Resource.Id.borgSeekBar);
			var affaticamento = FindViewById<TextView> (Resource.Id.affaticamentoTextView);
			borgSeekBar.Max = 10;
			affaticamento.Text = borgSeekBar.Progress.ToString ();
			borgSeekBar.ProgressChanged += (object sender, SeekBar.ProgressChangedEventArgs e) => {
				affaticamento.Text = e.Progress.ToString ();
			};

			FindViewById<Button> (Resource.Id.continueBtn).Click += (object sender, EventArgs e) => {
				activePath.AnnotateStep (new StepAnnotation () {
					StepNo = wpinfo.StepNumber,
					Cardio = cardio,
					Affaticamento = borgSeekBar.Progress,
					ElapsedTime = activePath.ElapsedTime
				});

				if (wpinfo.Waypoint.type == "end") {
					activePath.Complete ();
					// The main screen is not listening while this one is in front, so the saved
					// walk is removed here.
					var fileStore = Resolver.Resolve<IFileStore> ();
					if (fileStore.Exists (Constants.LAST_STATE_FILE_NAME)) {
						fileStore.DeleteFile (Constants.LAST_STATE_FILE_NAME);
					}
					StartActivity (typeof(FinishActivity));
				} else {
					Intent nextPhaseIntent = new Intent (this, typeof(StepInfoActivity));
					nextPhaseIntent.PutExtra (Constants.INTENT_EXTRA_WPTNAME, wpname);
					StartActivity (nextPhaseIntent);
				}
				// Finished so that Back does not return to this step.
				Finish ();
			};
		}
	}
}
