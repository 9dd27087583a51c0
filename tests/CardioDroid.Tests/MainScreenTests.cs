/*
 * Drives the ready screen through a Phone as a user would: browsing the paths, choosing one,
 * getting directions, starting, pausing, resuming and stopping a walk, and restoring a saved walk
 * on a new launch. Choose waits for the ready screen and presses btnReady, which brings up
 * btn_start_path for the shown path. Resume sends the app to the background and back, as a user
 * leaving and returning would. Each test boots at least one Phone in a using block, whose Dispose
 * stops any walk still running.
 */
using System;
using System.IO;
using System.Linq;
using Android.Widget;
using Cardio.Core;
using CardioDroid;
using Creuna.MonoDroid.PageHelper;
using Xunit;

namespace CardioDroid.Tests
{
	public class MainScreenTests
	{
		/// <summary>
		/// Both directions intents must open this route to the point that Phone.StartWalk stands on
		/// to start a walk.
		/// </summary>
		const string Maps = "http://maps.google.com/maps?daddr=45.9724,8.8801";

		static void Choose(Phone phone)
		{
			phone.Screen<ImReadyActivity>();
			phone.Click("btnReady");
		}

		static void Resume(Phone phone)
		{
			phone.Device.MoveToBackground();
			phone.Device.BringToForeground();
		}

		[Fact]
		public void BrowsingWrapsBothWaysAndThePlaceholderPathIsComingSoon()
		{
			using (var phone = new Phone())
			{
				phone.Screen<ImReadyActivity>();
				// The page indicator's active dot follows the path index: Caslano 0, Lugano 1, XXX
				// 2.
				Func<int> dot = () => phone.View<PageIndicator>("path_indicator").ActiveDot;
				Assert.Equal(0, dot());
				phone.Click("next_path");
				Assert.Equal("Lugano", phone.Text("txt_path_title"));
				Assert.Equal(1, dot());
				phone.Click("next_path");
				Assert.Equal("XXX", phone.Text("txt_path_title"));
				Assert.Equal(2, dot());
				Assert.Equal("PROSSIMAMENTE", phone.Text("btnReady"));
				phone.Click("btnReady");
				Assert.Contains("Percorso non disponibile!", phone.DialogText());
				phone.DialogButton("OK");
				// Next from the last path wraps to the first, and previous from the first wraps to
				// the last.
				phone.Click("next_path");
				Assert.Equal("Caslano", phone.Text("txt_path_title"));
				Assert.Equal(0, dot());
				Assert.Equal("INIZIA IL PERCORSO", phone.Text("btnReady"));
				phone.Click("previous_path");
				Assert.Equal("XXX", phone.Text("txt_path_title"));
				Assert.Equal(2, dot());
			}
		}

		[Fact]
		public void ChoosingNeedsGpsAndBackReturnsToBrowsing()
		{
			using (var phone = new Phone())
			{
				// With GPS off, choosing a path is refused with a dialog whose button sends the
				// location settings intent.
				phone.Gps(false);
				Choose(phone);
				Assert.Contains("Il tuo gps non è attivo!", phone.DialogText());
				phone.DialogButton("Attiva gps");
				Assert.Equal(Android.Provider.Settings.ActionLocationSourceSettings, phone.Device.SentIntents.Last().Action);
				Assert.False(phone.Shows("btn_start_path"));

				// GPS is switched on while the app is in the background, as on returning from the
				// settings screen.
				phone.Device.MoveToBackground();
				phone.Gps(true);
				phone.Device.BringToForeground();
				phone.Click("btnReady");
				Assert.True(phone.Shows("btn_start_path"));
				Assert.False(phone.Shows("btnReady"));
				phone.Click("btnBack");
				Assert.True(phone.Shows("btnReady"));

				// The device's back key leaves the chosen path as btnBack does, and a later resume
				// does not bring it back.
				phone.Click("btnReady");
				phone.Back();
				Assert.True(phone.Shows("btnReady"));
				Resume(phone);
				Assert.True(phone.Shows("btnReady"));
				Assert.False(phone.Shows("btn_start_path"));
			}
		}

		[Fact]
		public void DirectionsLeadToTheFirstWaypoint()
		{
			using (var phone = new Phone())
			{
				phone.Screen<ImReadyActivity>();
				// btnMa2gps sends the first directions intent straight from the ready screen.
				phone.Click("btnMa2gps");
				Choose(phone);
				// 45.9734 is 0.001° north of the start, about 111 m, so the start button gives a
				// dialog whose button sends the second intent.
				phone.Location(45.9734, 8.8801);
				phone.Click("btn_start_path");
				phone.DialogButton("Portami all'inizio");
				var sent = phone.Device.SentIntents;
				Assert.Equal(2, sent.Count);
				Assert.All(sent, i => Assert.Equal(Android.Content.Intent.ActionView, i.Action));
				Assert.All(sent, i => Assert.Equal(Maps, i.Data.ToString()));
			}
		}

		[Fact]
		public void TheFirstFixEnablesStartWhichNeedsTheWalkerWithin30Metres()
		{
			using (var phone = new Phone())
			{
				Choose(phone);
				Func<bool> enabled = () => phone.View<Button>("btn_start_path").Enabled;
				Assert.False(enabled());
				// 0.0009° of longitude at latitude 45.97 is about 0.0009 × 111320 m × cos 45.97° ≈
				// 70 m, too far to start.
				phone.Location(45.9724, 8.8810);
				Assert.True(enabled());
				phone.Click("btn_start_path");
				Assert.Contains("Sei troppo lontano!", phone.DialogText());
				phone.DialogButton("Annulla");

				// The start point itself, at a distance of 0.
				phone.Location(45.9724, 8.8801);
				// Once within range, walking away does not block the start again.
				phone.Location(45.9724, 8.8810);
				phone.Click("btn_start_path");
				phone.Screen<StepRilevaEAnnotaActivity>();
				Assert.Equal("INIZIO DELLA FASE 1", phone.Text("titleStep"));
				// The step screen gets the start waypoint's name as its WPTName extra.
				Assert.Equal("CAS_START", phone.Device.ResumedActivity.Intent.GetStringExtra("WPTName"));
			}
		}

		[Fact]
		public void AWalkRunsPausesResumesAndStopsOnlyWhenConfirmed()
		{
			using (var phone = new Phone())
			{
				// A main screen opened and closed again no longer runs its timer.
				var main = phone.Screen<ImReadyActivity>();
				// A second ready screen is started over the first; once it is resumed it is kept
				// as closed and then closed with Back.
				phone.Start<ImReadyActivity>();
				Phone.WaitFor(() => phone.Device.ResumedActivity != main);
				var closed = phone.Screen<ImReadyActivity>();
				phone.Back();
				// Reads the closed screen's own timer text, on the UI thread like the other view
				// reads.
				Func<string> closedTime = () => Android.App.ActivityThread.Run(() => closed.FindViewById<TextView>(Phone.Id("txt_actual_time")).Text);
				var stopped = closedTime();

				phone.StartWalk(80);
				var walk = Phone.Service<IActivePathService>();
				Assert.Equal("PAUSA", phone.Text("btn_start"));
				// Waits for the first tick; the pattern then allows one to nine seconds, in case
				// more ticks passed.
				Phone.WaitFor(() => phone.Text("txt_actual_time") != "00 : 00 : 00");
				Assert.Matches("^00 : 00 : 0[1-9]$", phone.Text("txt_actual_time"));
				// a timer's turn while the walk runs
				System.Threading.Thread.Sleep(1100);
				Assert.Equal(stopped, closedTime());

				phone.Click("btn_start");
				Assert.Equal("START", phone.Text("btn_start"));
				Assert.False(walk.IsRunning);
				var paused = walk.ElapsedTime;
				Assert.True(paused >= TimeSpan.FromSeconds(1));
				// A paused walk stays paused across background and foreground, and its elapsed
				// time does not grow.
				Resume(phone);
				Assert.Equal("START", phone.Text("btn_start"));
				Assert.Equal(paused, walk.ElapsedTime);
				phone.Click("btn_start");
				Assert.Equal("PAUSA", phone.Text("btn_start"));
				Assert.True(walk.IsRunning);

				// Back and btn_stop both ask for confirmation; only Conferma stops the walk and
				// its ActivePathMonitor service.
				phone.Back();
				Assert.Contains("Vuoi abbandonare la sessione corrente?", phone.DialogText());
				phone.DialogButton("Annulla");
				Assert.True(walk.IsRunning);
				phone.Click("btn_stop");
				Assert.Contains("Vuoi abbandonare la sessione corrente?", phone.DialogText());
				phone.DialogButton("Conferma");
				Assert.False(walk.IsRunning);
				Assert.DoesNotContain(phone.Device.RunningServices, s => s is ActivePathMonitor);
				Assert.True(phone.Shows("btnReady"));
				// After a stop the start distance is measured again before another start.
				phone.Click("btnReady");
				phone.Click("btn_start_path");
				Assert.Contains("Sei troppo lontano!", phone.DialogText());
			}
		}

		[Fact]
		public void AWalkInProgressIsRestoredOnTheNextLaunch()
		{
			using (var first = new Phone())
			{
				first.StartWalk(80);
				// A running walk has written its state file into first's files folder.
				Assert.True(first.Stored("session_state.dat"));
				// The monitor saves the state on its next turn after the walker reaches step 1,
				// here paused at two whole minutes.
				first.Location(45.972082, 8.882647);
				var state = Path.Combine(first.FilesDir, "session_state.dat");
				Phone.WaitFor(() => File.ReadAllText(state).Contains("\"CurrentStep\":2"));
				var walk = Phone.Service<IActivePathService>();
				walk.Pause();
				var paused = walk.GetPathState();
				// A round two minutes lets the saved file be matched exactly.
				paused.SavedTime = TimeSpan.FromMinutes(2);
				walk.UpdatePathState(paused);
				Phone.WaitFor(() => File.ReadAllText(state).Contains("\"SavedTime\":\"00:02:00\""));
				// The app is launched again with the walk paused, as after its process was killed.
				using (var second = new Phone(first.FilesDir))
				{
					// second reuses first's files folder, and its constructor registered the
					// services anew, so Service returns a new walk service, not first's.
					second.Screen<ImReadyActivity>();
					Assert.False(Phone.Service<IActivePathService>().IsRunning);
					Assert.Equal("Tappa 1: inizia la camminata veloce", second.Text("txt_path_desc"));
					// Step 2 is the CurrentStep the monitor saved.
					Assert.Equal("2", second.Text("txt_step_description_number"));
					Assert.Equal("START", second.Text("btn_start"));
					Assert.True(second.Shows("btn_stop"));
				}
			}
		}

		[Fact]
		public void DebugScreensOpenTheReadyScreenTheStepsAndThePathTitle()
		{
			using (var phone = new Phone())
			{
				phone.Screen<ImReadyActivity>();
				// MainActivity is started directly; its three step buttons open the step screen at
				// the end of phases 1 to 3.
				phone.Start<MainActivity>();
				phone.Screen<MainActivity>();
				var steps = new[] { "buttonStepRiferimento", "buttonStepRiferimento2", "buttonStepRiferimento3" };
				for (var n = 1; n <= 3; n++)
				{
					phone.Click(steps[n - 1]);
					phone.Screen<StepRilevaEAnnotaActivity>();
					Assert.Equal("FINE DELLA FASE " + n, phone.Text("titleStep"));
					phone.Back();
					phone.Screen<MainActivity>();
				}
				phone.Click("buttonStartPath");
				phone.Screen<ImReadyActivity>();
				// Lugano is chosen here, and StartPathActivity started afterwards shows that path
				// as its title.
				phone.Click("next_path");

				phone.Start<StartPathActivity>();
				Assert.Equal("Lugano", phone.Screen<StartPathActivity>().Title);
			}
		}
	}
}
