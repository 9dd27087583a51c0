/*
 * Shows the start screen of one walk phase, looked up from the waypoint name passed in the intent.
 * The screen shows the phase number, two titles, a description, a target effort value and a marked
 * range on the effort scale. Its start button saves the current path state to a file and closes
 * the screen. On the first phase it also starts the ActivePathMonitor service and the active path.
 */
using Android.App;
using Android.OS;
using Android.Content.PM;
using Android.Widget;
using Cardio.Core;
using Android.Util;
using Android.Content;
using AD;
using System;
using Android.Content.Res;
using Android.Gms.Maps;
using Android.Views;
using Android.Graphics;
using Android.Views.InputMethods;

namespace CardioDroid
{
	[Activity (Label = "StepInfoActivity", Theme="@style/NoActionBar", ScreenOrientation=ScreenOrientation.Portrait)]			
	public class StepInfoActivity : Activity
	{
		const string TAG = "StepInfoActivity";

		
		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
						
			var data = Resolver.Resolve<IGpsDataService> ();
            var activePath = Resolver.Resolve<IActivePathService> ();

            var log = Resolver.Resolve<ILogger> ();

			String wptName = Intent.GetStringExtra (Constants.INTENT_EXTRA_WPTNAME);

			// The name must match a waypoint held by the data service, since every field read
			// below comes from the returned step.
			var step = data.GetWaypointByName(wptName);

			log.Debug (TAG, "Step No: {0}", step.StepNumber);
			log.Debug (TAG, "WP type: {0}", step.Waypoint.type);
			log.Debug (TAG, "Dist. da percorrere (M): {0}", step.Info.DistanzaDaPercorrere);
			log.Debug (TAG, "Grado affaticamento: {0}", step.Info.GradoDiAffaticamento);
			log.Debug (TAG, "Grado affaticamento MIN: {0}", step.Info.GradoDiAffaticamentoMin);
			log.Debug (TAG, "Grado affaticamento MAX: {0}", step.Info.GradoDiAffaticamentoMax);
			log.Debug (TAG, "Titolo1: {0}", step.Info.Titolo1);
			log.Debug (TAG, "Titolo2: {0}", step.Info.Titolo2);
			log.Debug (TAG, "Descrizione: {0}", step.Info.Descrizione);

			// StepNumber is zero-based, so the first phase is shown as 1.
			int faseNo = step.StepNumber + 1;

			SetContentView (Resource.Layout.StepInfo);

			var faseLabel = FindViewById<TextView> (Resource.Id.faselbl);
			faseLabel.Text  = string.Format("INIZIO DELLA FASE {0}", faseNo);

			var titolo1 = FindViewById<TextView> (Resource.Id.title1lbl);
			titolo1.Text  = step.Info.Titolo1;

			var titolo2 = FindViewById<TextView> (Resource.Id.title2lbl);
			titolo2.Text  = step.Info.Titolo2;

			var descrizione = FindViewById<TextView> (Resource.Id.descriptiontxt);
			descrizione.Text  = step.Info.Descrizione;

			var borgValue = FindViewById<TextView> (Resource.Id.borg_value);
			borgValue.Text  = step.Info.GradoDiAffaticamento;

			var floor = step.Info.GradoDiAffaticamentoMin;
			var ceil = step.Info.GradoDiAffaticamentoMax;

			// Shows each cursor view from the minimum to the maximum effort value inclusive, found
			// by name through GetIdentifier; a minimum of 3 and a maximum of 5 show borgCursor3,
			// borgCursor4 and borgCursor5. If either bound is 0, no cursor is shown.
			for (var i = floor; floor != 0 && ceil != 0 && i <= ceil; i++) {
				
				var borgCursor = FindViewById (Resources.GetIdentifier (String.Format ("borgCursor{0}", i), "id", PackageName));
				borgCursor.Visibility = ViewStates.Visible;

			}
			var startStepButton = FindViewById<Button>(Resource.Id.buttonstartstep);

			startStepButton.Click += (sender, e) => {
                var fileStore = Resolver.Resolve<IFileStore>();
                
                // The saved state is written at every phase, so a walk can be restored on the next launch.
                SessionState pathSaveState = activePath.GetPathState();
                // The state is saved with the step number the geofence handler holds now, before
                // the first-phase branch below sets that number to 0.
                pathSaveState.CurrentStep = Resolver.Resolve<IGeofenceHandlerService>().CurrentStepNo;
                fileStore.WriteFile(Constants.LAST_STATE_FILE_NAME, Resolver.Resolve<IJsonConverter>().SerializeObject(pathSaveState));

                if (faseNo==1) {
					var startMonitoringBackgroundServiceIntent = new Intent(this,typeof(ActivePathMonitor));
					this.StartService(startMonitoringBackgroundServiceIntent);



                    // The phase counter is reset before the active path starts, so the walk begins
                    // from the first step.
                    Resolver.Resolve<IGeofenceHandlerService>().CurrentStepNo = 0;
                    activePath.Start();
				}



				Finish ();

				return;
			};
		}
	}
}
