/*
 * Runs the heart-rate reading screen for the waypoint step named in the launching intent. A
 * looping helper video plays at once, while a second video acts as a timer. The timer button
 * switches between start and restart handlers. When the timer video completes, the device
 * vibrates, the button resets and the keyboard opens on the heart-rate field. The continue button
 * stays disabled until that field holds non-blank text; step 0 then records the reading itself,
 * later steps pass it to the scale screen, and either way this screen finishes.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.Media;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Widget;
using AD;
using Android.Views.InputMethods;
using Android.Content;
using Android.Views;
using Android.Graphics.Drawables;
using Android.Graphics;
using Cardio.Core;

namespace CardioDroid
{
	[Activity (Label = "Rileva e Annota", ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/NoActionBar")]	
	public class StepRilevaEAnnotaActivity : ActivityBase<ViewModelBase>,
		MediaPlayer.IOnCompletionListener, MediaPlayer.IOnInfoListener, MediaPlayer.IOnPreparedListener
	{
		const string TAG = "PathInfoActivity";

		WaypointInfo wpinfo;
		IActivePathService activePath;

		const int TO_DO_DIALOG = 0;
		/// <summary>
		/// Lets only the first completion after a start run the reset. BtnStartTimerClickHandler
		/// sets it back to true.
		/// </summary>
		bool _firstTimeCall = true;

		public void OnCompletion (MediaPlayer mp)
		{
			if (_firstTimeCall) {
				var v = (Vibrator)GetSystemService (Context.VibratorService);
				v.Vibrate (250);
				var btnRestartTimer = FindViewById<Button> (Resource.Id.button1);
				btnRestartTimer.Text = "AVVIA TIMER";
				// After completion, the next click starts the timer again.
				btnRestartTimer.Click -= BtnRestartTimerClickHandler;
				btnRestartTimer.Click += BtnStartTimerClickHandler;

				var video = FindViewById<VideoView> (Resource.Id.video_view1);
				video.SeekTo (0);

				var editText = FindViewById<EditText> (Resource.Id.editText1);
				// Focus moves to the heart-rate field first because ShowKeyboard works on
				// whichever view has focus.
				if (CurrentFocus != editText) {
					editText.RequestFocus ();
				}
				ShowKeyboard ();

				_firstTimeCall = false;
			}
		}
			
		public void OnPrepared (MediaPlayer mp)
		{
			// Only the helper video registers this listener, so only it loops. The timer video
			// plays once and can complete.
			mp.Looping = true;
		}

		public bool OnInfo (MediaPlayer mp, MediaInfo what, int extra)
		{
			// The timer video's background is cleared once its first frame renders, so it shows
			// only until playback begins. Returning true marks the event as handled.
			if (what == MediaInfo.VideoRenderingStart) {
				var videoView = FindViewById<VideoView> (Resource.Id.video_view1);
				videoView.Background = null;
			}

			return true;
		}

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);

			var data = Resolver.Resolve<IGpsDataService> ();
			activePath = Resolver.Resolve<IActivePathService> ();

			var logger = Resolver.Resolve<ILogger> ();

			var wpname = Intent.GetStringExtra (Constants.INTENT_EXTRA_WPTNAME);

			wpinfo = data.GetWaypointByName (wpname);
			logger.Debug (TAG, "Step No: {0}", wpinfo.StepNumber);
			logger.Debug (TAG, "WP type: {0}", wpinfo.Waypoint.type);
			logger.Debug (TAG, "Dist. da percorrere (M): {0}", wpinfo.Info.DistanzaDaPercorrere);
			logger.Debug (TAG, "Grado affaticamento: {0}", wpinfo.Info.GradoDiAffaticamento);
			logger.Debug (TAG, "Grado affaticamento MIN: {0}", wpinfo.Info.GradoDiAffaticamentoMin);
			logger.Debug (TAG, "Grado affaticamento MAX: {0}", wpinfo.Info.GradoDiAffaticamentoMax);
			logger.Debug (TAG, "Titolo1: {0}", wpinfo.Info.Titolo1);
			logger.Debug (TAG, "Titolo2: {0}", wpinfo.Info.Titolo2);
			logger.Debug (TAG, "Descrizione: {0}", wpinfo.Info.Descrizione);

			// Set our view from the layout resource
			SetContentView (Resource.Layout.RilevaEAnnota);

			// title
			FindViewById<TextView> (Resource.Id.titleStep).Text = wpinfo.StepNumber == 0 ? "INIZIO DELLA FASE 1" : string.Format ("FINE DELLA FASE {0}", wpinfo.StepNumber);


			// Configure video view
			var playerVideo = FindViewById<VideoView> (Resource.Id.video_view1);

			playerVideo.SetMediaController (new MediaController (this));
			Android.Net.Uri playerVideoUri = Android.Net.Uri.Parse ("android.resource://" + PackageName + "/" + Resource.Raw.cardoide1);

			playerVideo.SetVideoURI (playerVideoUri);
			// Completion and render-start events come only from the timer video, which the timer
			// button starts rather than this method.
			playerVideo.SetOnCompletionListener (this);
			playerVideo.SetOnInfoListener (this);

			var helperVideo = FindViewById<VideoView> (Resource.Id.video_view2);
			helperVideo.SetMediaController (new MediaController (this));
			Android.Net.Uri helperVideoUri = Android.Net.Uri.Parse ("android.resource://" + PackageName + "/" + Resource.Raw.cardoid_spell);

			helperVideo.SetVideoURI (helperVideoUri);
			helperVideo.SetOnPreparedListener (this);
			helperVideo.Start ();

			// timer button handler
			var timerBtn = FindViewById<Button> (Resource.Id.button1);
			timerBtn.Click += BtnStartTimerClickHandler;

			var continueBtn = FindViewById<Button> (Resource.Id.btnContinue);
			var cardioTextInput = FindViewById<EditText> (Resource.Id.editText1);

			// Disable button.
			continueBtn.Enabled = false;

			// Runs on every edit. Blank or whitespace-only text keeps continue disabled.
			cardioTextInput.TextChanged += delegate(object sender, TextChangedEventArgs e) {
				if (cardioTextInput.Text.Trim () != string.Empty) {
					// Enable button.
					continueBtn.Enabled = true;
				} else {
					// Disable button.
					continueBtn.Enabled = false;
				}
			};

			// continue button handler
			continueBtn.Click += (object sender, EventArgs e) => {

				// Later steps forward the raw text to StepScalaActivity under INTENT_EXTRA_CARDIO.
				// Step 0 parses it with int.Parse, which throws on text that is not a whole
				// number, such as "7a", since only non-blank text is checked.
				if (wpinfo.StepNumber > 0) {
					Intent goToNextStepScreenIntent = new Intent (this, typeof(StepScalaActivity));
					goToNextStepScreenIntent.PutExtra (Constants.INTENT_EXTRA_WPTNAME, wpname);
					goToNextStepScreenIntent.PutExtra (Constants.INTENT_EXTRA_CARDIO, cardioTextInput.Text);
					StartActivity (goToNextStepScreenIntent);
				} else {
					activePath.AnnotateStep (new StepAnnotation() { StepNo = 0, Cardio = int.Parse(cardioTextInput.Text)});
					Intent goToNextStepScreenIntent = new Intent (this, typeof(StepInfoActivity));
					goToNextStepScreenIntent.PutExtra (Constants.INTENT_EXTRA_WPTNAME, wpname);
					StartActivity (goToNextStepScreenIntent);
				} 
				// Finishing removes this screen, so Back does not return to it.
				Finish ();
			};

			// instructions button handler
			var btnInstructions = FindViewById<Button> (Resource.Id.button3);
			btnInstructions.Click += (object sender, EventArgs e) => {
				// ShowDialog calls OnCreateDialog once per id and reuses that dialog afterwards.
				ShowDialog (TO_DO_DIALOG);
			};
		}



		/// <summary>
		/// Starts the timer video, re-arms the completion reset and swaps in the restart handler
		/// for the next click.
		/// </summary>
		private void BtnStartTimerClickHandler (object sender, EventArgs e)
		{
			Button btnStartTimer = (Button)sender;
			btnStartTimer.Text = "RIAVVIA";

			var video = FindViewById<VideoView> (Resource.Id.video_view1);
			video.Start ();

			_firstTimeCall = true;
			btnStartTimer.Click -= BtnStartTimerClickHandler;
			btnStartTimer.Click += BtnRestartTimerClickHandler;
		}

		/// <summary>
		/// Pausing and rewinding stops the timer without a completion event, so no vibration or
		/// keyboard follows. The start handler is then restored.
		/// </summary>
		private void BtnRestartTimerClickHandler (object sender, EventArgs e)
		{
			Button btnRestartTimer = (Button)sender;
			var video = FindViewById<VideoView> (Resource.Id.video_view1);
			video.Pause ();
			video.SeekTo (0);
			btnRestartTimer.Click -= BtnRestartTimerClickHandler;
			btnRestartTimer.Click += BtnStartTimerClickHandler;
		}

		#region Private Helper Methods

		protected override Dialog OnCreateDialog(int id)
		{
			switch (id) {
			case TO_DO_DIALOG:
				Dialog toDoDialog = new Dialog (this, Resource.Style.AlarmAlert);
				toDoDialog.SetContentView (Resource.Layout.okDialog);
				toDoDialog.FindViewById (Resource.Id.okButton).Click += (object sender, EventArgs e) => {
					toDoDialog.Dismiss ();
				};
				return toDoDialog;
			}
			// Any id other than TO_DO_DIALOG yields no dialog.
			return null;
		}

		private void ShowKeyboard ()
		{
			var view = CurrentFocus;
			if (view != null) {
				var imm = (InputMethodManager)GetSystemService (Context.InputMethodService);
				// ToggleSoftInputFromWindow toggles, so if the keyboard is already showing, this
				// call hides it.
				imm.ToggleSoftInputFromWindow (view.WindowToken, 0, HideSoftInputFlags.None);
			}
		}

		private void HideKeyboard ()
		{
			var view = CurrentFocus;
			if (view != null) {
				var imm = (InputMethodManager)GetSystemService (Context.InputMethodService);
				imm.HideSoftInputFromWindow (view.WindowToken, HideSoftInputFlags.NotAlways);
			}
		}

		#endregion



	}
}
