/*
 * Drives the walk through its screens on a simulated phone: the pulse screen for a waypoint, the
 * effort screen, phase info and the finish screen. It then checks the session that the app stores.
 * Age simulates time by moving the stored path state's LastDateTime back, so elapsed times grow
 * without waiting. Walk chains these helpers over four steps after StartWalk(70), and the effort
 * and summary tests read what it leaves behind. The timer and completion tests call
 * IActivePathService directly to check when Start, Pause and Stop throw and how Complete turns
 * annotations into a session.
 */
using System;
using System.Linq;
using System.Threading;
using AD.Exceptions;
using Android.App;
using Android.Content;
using Android.Widget;
using Cardio.Core;
using CardioDroid;
using Xamarin;
using Xunit;

namespace CardioDroid.Tests
{
	/// <summary>
	/// The walk: pulse, phase info, monitoring, effort, summary and records, and the walk's timer
	/// and session rules. Coordinates are Caslano.gpx's waypoints.
	/// </summary>
	public class WalkTests
	{
		/// <summary>
		/// This is the text of the first info point, expected both on screen and in the speech
		/// event.
		/// </summary>
		const string Info1 = "Stai passando accanto al vecchio porto dei pescatori di Caslano, da cui partivano le barche per la pesca sul Ceresio.";

		static string Extra(Phone phone)
		{
			// Returns the waypoint name that the current pulse screen was opened with.
			return phone.Screen<StepRilevaEAnnotaActivity>().Intent.GetStringExtra("WPTName");
		}

		static void Pulse(Phone phone, int bpm)
		{
			phone.Screen<StepRilevaEAnnotaActivity>();
			// Typing into editText1 and then clicking btnContinue records the heart rate for the
			// current step.
			phone.Type("editText1", bpm.ToString());
			phone.Click("btnContinue");
		}

		static void StartPhase(Phone phone)
		{
			// The buttonstartstep button on the phase info screen starts the next phase and leads
			// back to ImReadyActivity.
			phone.Screen<StepInfoActivity>();
			phone.Click("buttonstartstep");
			phone.Screen<ImReadyActivity>();
		}

		/// <summary>
		/// Minutes of walking pass.
		/// </summary>
		static void Age(IActivePathService walk, double minutes)
		{
			var state = walk.GetPathState();
			// Moving LastDateTime back by the given minutes makes the elapsed time computed from
			// it that much longer. In the timer test, 10 minutes read as between 10 and 10.1.
			state.LastDateTime = state.LastDateTime.AddMinutes(-minutes);
			walk.UpdatePathState(state);
		}

		/// <summary>
		/// The whole walk, ten minutes a phase; the monitor's intent for each step is sent at once.
		/// Pulses 70, 100, 120, 90, 80; efforts 3, 5, 6, 2.
		/// </summary>
		static void Walk(Phone phone)
		{
			phone.StartWalk(70);
			var names = new[] { "CAS_STEP1", "CAS_STEP2", "CAS_STEP3", "CAS_END" };
			var bpm = new[] { 100, 120, 90, 80 };
			var borg = new[] { 3, 5, 6, 2 };
			for (var i = 0; i < 4; i++)
			{
				// Each step is reached ten simulated minutes after the previous one.
				Age(Phone.Service<IActivePathService>(), 10);
				phone.Start<StepRilevaEAnnotaActivity>(("WPTName", names[i]));
				Pulse(phone, bpm[i]);
				phone.Screen<StepScalaActivity>();
				// The effort value set on the seek bar is shown as text before continuing.
				phone.Seek("borgSeekBar", borg[i]);
				Assert.Equal(borg[i].ToString(), phone.Text("affaticamentoTextView"));
				phone.Click("continueBtn");
				// After CAS_END no new phase starts, and the finish screen follows.
				if (i < 3)
					StartPhase(phone);
			}
			phone.Screen<FinishActivity>();
		}

		[Fact]
		public void PulseScreenRunsTheTimerTakesTheHeartRateAndGoesOn()
		{
			using (var phone = new Phone())
			{
				phone.Screen<ImReadyActivity>();
				phone.Start<StepRilevaEAnnotaActivity>(("WPTName", "CAS_START"));
				phone.Screen<StepRilevaEAnnotaActivity>();
				// Opened at the start waypoint, the screen's title marks the beginning of phase 1.
				Assert.Equal("INIZIO DELLA FASE 1", phone.Text("titleStep"));

				phone.Click("button1");
				// Clicking button1 brings up the keyboard and a 250 ms vibration, and the button's
				// label then reads AVVIA TIMER.
				Phone.WaitFor(() => phone.Device.Events.Contains("keyboard: shown"));
				Assert.Contains("vibrate: 250 ms", phone.Device.Events);
				Assert.Equal("AVVIA TIMER", phone.Text("button1"));

				// btnContinue stays disabled while the field is empty or holds only blanks, and is
				// enabled once a number is typed.
				Assert.False(phone.View<Button>("btnContinue").Enabled);
				phone.Type("editText1", "  ");
				Assert.False(phone.View<Button>("btnContinue").Enabled);
				phone.Type("editText1", "72");
				Assert.True(phone.View<Button>("btnContinue").Enabled);

				// button3 opens a dialog that okButton closes.
				phone.Click("button3");
				Assert.NotNull(phone.Device.ShowingDialog);
				phone.Click("okButton");
				Assert.Null(phone.Device.ShowingDialog);

				phone.Click("btnContinue");
				phone.Screen<StepInfoActivity>();
				// The typed 72 is stored in the path state as the Cardio value of step 0.
				Assert.Equal(72, Phone.Service<IActivePathService>().GetPathState().Steps.Single(s => s.StepNo == 0).Cardio);

				phone.Start<StepRilevaEAnnotaActivity>(("WPTName", "CAS_STEP1"));
				Assert.Equal("CAS_STEP1", Extra(phone));
				// At step 1 the same screen's title marks the end of phase 1, and it passes the
				// typed pulse to the effort screen as the CardioBeat string.
				Assert.Equal("FINE DELLA FASE 1", phone.Text("titleStep"));
				phone.Type("editText1", "95");
				phone.Click("btnContinue");
				Assert.Equal("95", phone.Screen<StepScalaActivity>().Intent.GetStringExtra("CardioBeat"));
			}
		}

		[Fact]
		public void PhaseInfoShowsThePhaseAndItsButtonStartsTheWalk()
		{
			using (var phone = new Phone())
			{
				phone.Screen<ImReadyActivity>();
				phone.Start<StepInfoActivity>(("WPTName", "CAS_START"));
				phone.Screen<StepInfoActivity>();
				Assert.Equal("INIZIO DELLA FASE 1", phone.Text("faselbl"));
				Assert.Equal("Partenza", phone.Text("title1lbl"));
				Assert.Equal("Fase 1: riscaldamento", phone.Text("title2lbl"));
				Assert.Equal("Cammina a passo tranquillo fino alla prossima tappa per scaldare i muscoli.", phone.Text("descriptiontxt"));
				Assert.Equal("Leggero", phone.Text("borg_value"));
				// Of the ten effort cursors, only the second and third are visible for this phase.
				Assert.Equal(new[] { 2, 3 }, Enumerable.Range(1, 10).Where(i => phone.Shows("borgCursor" + i)));

				// The count is taken first, so the wait below needs a new "Language setted" event
				// rather than one logged earlier in the run.
				var ready = Insights.Events.Count(e => e == "D:ttsListener : Language setted");
				phone.Click("buttonstartstep");
				phone.Screen<ImReadyActivity>();
				// Starting the phase launches the ActivePathMonitor service.
				Assert.Contains(phone.Device.RunningServices, s => s is ActivePathMonitor);
				// The monitor's speech engine is set to Italian once it is ready.
				Phone.WaitFor(() => Insights.Events.Count(e => e == "D:ttsListener : Language setted") == ready + 1);
				Assert.True(Phone.Service<IActivePathService>().IsRunning);
				// The running walk's state is saved to session_state.dat.
				Assert.True(phone.Stored("session_state.dat"));
			}
		}

		[Fact]
		public void MonitorEntersStepsAndInfoPointsNotifiesInBackgroundAndLeavesTheRoute()
		{
			using (var phone = new Phone())
			{
				phone.StartWalk(70);
				// A location at step 1 opens that step's pulse screen with a 500 ms vibration.
				phone.Location(45.972082, 8.882647);
				Assert.Equal("CAS_STEP1", Extra(phone));
				Assert.Contains("vibrate: 500 ms", phone.Device.Events);
				Pulse(phone, 100);
				phone.Screen<StepScalaActivity>();
				phone.Click("continueBtn");
				StartPhase(phone);

				phone.Location(45.971991, 8.883146);
				// Near info point 1 its text is both shown and spoken. The next location, farther
				// on, stops the speech.
				Phone.WaitFor(() => phone.Shows("waypoint_info") && phone.Device.Events.Contains("spoken: " + Info1));
				Assert.Equal(Info1, phone.Text("waypoint_info"));
				phone.Location(45.971991, 8.883750);
				Phone.WaitFor(() => phone.Device.Events.Contains("speech: stop"));

				phone.Device.MoveToBackground();
				// With the app in the background, reaching step 2 posts a notification instead of
				// opening a screen.
				phone.Location(45.971147, 8.886275);
				var notifications = (NotificationManager)Application.Context.GetSystemService(Context.NotificationService);
				Phone.WaitFor(() => notifications.GetActiveNotifications().Any());
				Assert.Contains("notification: Tappa 2: affronta la salita", phone.Device.Events);
				notifications.GetActiveNotifications().Single().Notification.ContentIntent.Send();
				Assert.Equal("CAS_STEP2", Extra(phone));

				// A location far off the route opens ExitPathActivity, and the walk stops.
				phone.Location(45.5, 8.88);
				phone.Screen<ExitPathActivity>();
				Phone.WaitFor(() => !Phone.Service<IActivePathService>().IsRunning);

				// A second walk in the same run is monitored afresh: one pulse screen at step 1.
				phone.Click("continue_path_button");
				// closes the first walk's step 2 pulse screen
				phone.Back();
				phone.Location(45.9724, 8.8801);
				phone.Click("btn_start_path");
				Pulse(phone, 80);
				StartPhase(phone);
				// Vibrations are counted before step 1 is reached again.
				var vibrations = phone.Device.Events.Count(e => e == "vibrate: 500 ms");
				phone.Location(45.972082, 8.882647);
				Assert.Equal("CAS_STEP1", Extra(phone));
				// The pause gives any extra entry of step 1 time to arrive before the checks. A
				// single pulse screen on the back stack and exactly one more vibration show that
				// step 1 was handled once.
				Thread.Sleep(500);
				Assert.Single(phone.Device.BackStack.OfType<StepRilevaEAnnotaActivity>());
				Assert.Equal(vibrations + 1, phone.Device.Events.Count(e => e == "vibrate: 500 ms"));
			}
		}

		[Fact]
		public void EffortScreenAnnotatesEachStepAndTheEndStoresTheWalk()
		{
			using (var phone = new Phone())
			{
				Walk(phone);
				// Finishing the walk removes session_state.dat.
				Assert.False(phone.Stored("session_state.dat"));
				var session = Phone.Service<IRecordingsUtility>().Sessions.Single();
				Assert.Equal("Caslano", session.Percorso);
				// The pulses follow the walk's order, from the start's 70 to the end's 80.
				Assert.Equal(new[] { 70, 100, 120, 90, 80 }, session.Steps.Select(s => s.Cardio));
				// The start has no effort reading and stores 0; the other steps hold the seek bar
				// values.
				Assert.Equal(new[] { 0.0, 3, 5, 6, 2 }, session.Steps.Select(s => s.Affaticamento));
				// The start has no elapsed time, and each later step records the ten simulated
				// minutes of its phase.
				Assert.Equal(new[] { 0, 10, 10, 10, 10 }, session.Steps.Select(s => (int)Math.Round(s.ElapsedTime.TotalMinutes)));
				phone.Click("goto_menu_button");
				phone.Screen<SummaryActivity>();
			}
		}

		[Fact]
		public void SummaryShowsTheIntenseStepsAndEveryPhaseAndLeadsOn()
		{
			using (var phone = new Phone())
			{
				Walk(phone);
				phone.Click("goto_menu_button");
				phone.Screen<SummaryActivity>();
				// The summary averages the pulses of steps 2 and 3, (120 + 90) / 2 = 105, and adds
				// their durations, 10 + 10 = 20 minutes. The completion test below applies the
				// same rule to other numbers.
				Assert.Equal("105", phone.Text("cardio_value"));
				Assert.Equal("20'", phone.Text("duration_value"));
				Assert.Equal(new[] { "Partenza", "Fase 1: riscaldamento", "Fase 2: camminata veloce", "Fase 3: salita", "Fase 4: defaticamento" }, phone.Texts("fasenamelbl"));
				// Every phase is listed with its pulse, in walk order.
				Assert.Equal(new[] { "70", "100", "120", "90", "80" }, phone.Texts("walkurlbl"));

				phone.Click("voice_button");
				phone.Screen<RecordActivity>();
				phone.Back();
				phone.Screen<SummaryActivity>();
				// buttonmusiclist leads to the path description screen.
				phone.Click("buttonmusiclist");
				phone.Screen<PathDescriptionActivity>();
			}
		}

		[Fact]
		public void RecordsListSessionsNewestFirstExpandableIntoSteps()
		{
			using (var phone = new Phone())
			{
				phone.Screen<ImReadyActivity>();
				phone.Click("btnBack2gps");
				phone.Screen<RecordActivity>();
				// With no stored sessions, the empty message is shown.
				Assert.True(phone.Shows("emptyRecords"));
				phone.Click("imgvButtonClose");
				phone.Screen<ImReadyActivity>();

				var records = Phone.Service<IRecordingsUtility>();
				// Sessions are added out of date order and stored before the records screen is
				// opened again.
				records.Sessions.Add(new Session { When = DateTime.Today.AddDays(-1), Percorso = "Lugano" });
				records.Sessions.Add(new Session { When = DateTime.Now, Percorso = "Caslano", Steps = { new StepAnnotation { StepNo = 0, Cardio = 70 }, new StepAnnotation { StepNo = 1, Cardio = 100 } } });
				records.Sessions.Add(new Session { When = new DateTime(2024, 3, 4), Percorso = "Lugano" });
				records.Store();

				phone.Click("btnBack2gps");
				phone.Screen<RecordActivity>();
				Assert.False(phone.Shows("emptyRecords"));
				// The list runs newest first. It labels today and yesterday in words and older
				// days by Italian weekday and date.
				Assert.Equal(new[] { "oggi", "ieri", "lun 4 marzo" }, phone.Texts("txtvRecordDate"));
				phone.Click("linearLayoutRecordGroupContainer");
				// Clicking the group expands it into one row per step, each named by its phase.
				Assert.Equal(new[] { "Partenza", "Fase 1: riscaldamento" }, phone.Texts("txtvRecordIntensity"));
			}
		}

		[Fact]
		public void WalkTimerKeepsItsTimeWhilePausedAndStopClearsIt()
		{
			using (var phone = new Phone())
			{
				phone.Screen<ImReadyActivity>();
				var walk = Phone.Service<IActivePathService>();
				// Calling Pause before Start throws ADException, and so does a second Start.
				Assert.Throws<ADException>(() => walk.Pause());
				walk.Start();
				Assert.Throws<ADException>(() => walk.Start());
				Age(walk, 10);
				walk.Pause();
				var paused = walk.ElapsedTime;
				// The range allows for the real time that passes between Age and Pause.
				Assert.InRange(paused.TotalMinutes, 10, 10.1);
				Thread.Sleep(50);
				// While the walk is paused, the elapsed time does not grow.
				Assert.Equal(paused, walk.ElapsedTime);
				walk.Start();
				Age(walk, 5);
				walk.Pause();
				// The second stretch of 5 minutes adds to the 10 already kept, giving 15.
				Assert.InRange(walk.ElapsedTime.TotalMinutes, 15, 15.1);
				walk.Start();
				// Stop runs on the UI thread through ActivityThread.Run and resets the time to
				// zero; a second Stop throws.
				ActivityThread.Run(walk.Stop);
				Assert.Equal(TimeSpan.Zero, walk.ElapsedTime);
				Assert.Throws<ADException>(() => walk.Stop());
			}
		}

		[Fact]
		public void CompletedWalkTimesEachStepPadsMissingStepsAndAveragesTheIntenseOnes()
		{
			using (var phone = new Phone())
			{
				phone.Screen<ImReadyActivity>();
				var walk = Phone.Service<IActivePathService>();
				walk.Start();
				// The annotations arrive out of order: step 1 comes before step 0, and step 2 is
				// annotated twice.
				walk.AnnotateStep(new StepAnnotation { StepNo = 1, Cardio = 99 });
				walk.AnnotateStep(new StepAnnotation { StepNo = 0, Cardio = 70 });
				walk.AnnotateStep(new StepAnnotation { StepNo = 2, Cardio = 120, ElapsedTime = TimeSpan.FromMinutes(25) });
				walk.AnnotateStep(new StepAnnotation { StepNo = 2, Cardio = 1, ElapsedTime = TimeSpan.FromMinutes(26) });
				walk.AnnotateStep(new StepAnnotation { StepNo = 3, Cardio = 91, ElapsedTime = TimeSpan.FromMinutes(35) });
				walk.AnnotateStep(new StepAnnotation { StepNo = 4, Cardio = 80, ElapsedTime = TimeSpan.FromMinutes(40) });
				// After step 4's annotation, LastAnnotatedStep is 4.
				Assert.Equal(4, walk.LastAnnotatedStep);
				ActivityThread.Run(walk.Complete);

				Assert.False(walk.IsRunning);
				var session = Phone.Service<IRecordingsUtility>().Sessions.Single();
				// The session lists steps 0 to 4 in order.
				Assert.Equal(new[] { 0, 1, 2, 3, 4 }, session.Steps.Select(s => s.StepNo));
				// Step 1 holds 0 although 99 was annotated for it before step 0. Step 2 keeps its
				// first annotation, 120, not the later 1.
				Assert.Equal(new[] { 70, 0, 120, 91, 80 }, session.Steps.Select(s => s.Cardio));
				// Each step's ElapsedTime is the difference from the previous step: 25 - 0 = 25,
				// 35 - 25 = 10, 40 - 35 = 5.
				Assert.Equal(new[] { 0.0, 0, 25, 10, 5 }, session.Steps.Select(s => s.ElapsedTime.TotalMinutes));
				// Steps 2 and 3 are averaged, (120 + 91) / 2 = 105.5, and their durations add up
				// to 25 + 10 = 35 minutes.
				Assert.Equal(105.5, session.Cardio);
				Assert.Equal(35, session.DurataInMinutes);
			}
		}
	}
}
