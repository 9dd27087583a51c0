/*
 * Keeps the timing and step readings of a walk on the selected path and turns them into a stored
 * session. Start, Pause and Stop switch IsRunning and fold each running span into _savedTime.
 * AnnotateStep records one reading per step and turns cumulative time into per-step time. Complete
 * stops the clock and builds a Session with the duration and average cardio of the intense-effort
 * steps. It pads missing steps with zeroed defaults and hands the session to the recordings store.
 * GetPathState and UpdatePathState snapshot and restore this state for persistence.
 */
using System;
using Geo.Measure;
using Geo.Gps.Serialization.Xml.Gpx.Gpx11;
using System.Collections.Generic;
using System.Linq;
using AD.Exceptions;
using AD;
using Geo.Gps;
using Geo;
using Geo.Geodesy;
using Geo.Abstractions.Interfaces;

namespace Cardio.Core
{
	public class ActivePathService : IActivePathService
	{
		IGpsDataService _data;
		IGeofenceRegistrarService _geofences;

		/// <summary>
		/// _lastDateTime marks the start of the current running span; _savedTime sums the spans
		/// already closed.
		/// </summary>
		DateTime _lastDateTime;
		TimeSpan _savedTime;

		// attributi per ActiveCircuit
		static bool _pathSelected = false;

		List<StepAnnotation> _stepAnnotations;

		public ActivePathService (IGpsDataService data, IGeofenceRegistrarService geofences)
		{
			_data = data;
			_geofences = geofences;
			_stepAnnotations = new List<StepAnnotation>();
		}

		/// <summary>
		/// Backed by a static field, so every instance reads and writes the same value.
		/// </summary>
		public bool PathSelected {
			get { return _pathSelected;}
			set { _pathSelected = value;}
		}

		public PathInfo ActivePath {
			get{ return _data.CurrentPathInfo; }
		}

		public event EventHandler OnStart;
		public event EventHandler OnStop;
		public event EventHandler OnComplete;

		public bool IsRunning { get; private set; }
		public Distance MaxAnnotatedDistance {get;private set;}

		public void Start()
		{
			if (IsRunning)
				throw new ADException("allready running");

			_lastDateTime = DateTime.Now;
			IsRunning = true;

			if(OnStart != null)
				OnStart(this, new EventArgs());
		}

		public void Pause()
		{
			if (!IsRunning)
				throw new ADException("not running");

			IsRunning = false;
			// Started, then paused 15 minutes later: _savedTime grows by 15 minutes, and a later
			// Start keeps it while opening a new span.
			_savedTime += (DateTime.Now - _lastDateTime);
		}

		public void Stop()
		{
			// Accumulated time is discarded, so ElapsedTime reads zero after a stop.
			this._savedTime = TimeSpan.Zero;
			if (!IsRunning)
				throw new ADException("not running");

			IsRunning = false;
			if (OnStop != null)
				OnStop(this, new EventArgs());
		}

		public void Complete()
		{
			if(IsRunning)
				Stop();

			var recordingUtility = Resolver.Resolve<IRecordingsUtility>();

			// Annotation step numbers run one ahead of the IntenseEffortSteps entries: entries 1
			// and 3 select annotations with StepNo 2 and 4.
			var cardioSteps = _stepAnnotations.FindAll ((step) => _data.CurrentPathInfo.IntenseEffortSteps.Contains (step.StepNo - 1));

			var session = new Session () {
				When = DateTime.Now,
				Percorso = this.ActivePath.Name,
				DurataInMinutes = 0,
				Cardio = 0,
				Steps = new List<StepAnnotation> ()
			};

			if (cardioSteps.Count > 0) {
				// Convert.ToInt32 rounds to the nearest whole number, so 12.4 + 7.3 = 19.7 minutes
				// gives 20.
				session.DurataInMinutes = Convert.ToInt32 (cardioSteps.Select (step => step.ElapsedTime.TotalMinutes).Sum ());
				session.Cardio = cardioSteps.Average (annotation => annotation.Cardio);
			}

			fillSession (session);

			if(OnComplete != null)
				OnComplete(this, new EventArgs());

			// The session is added and stored only after the OnComplete handlers have run.
			recordingUtility.Sessions.Add(session);
			recordingUtility.Store ();
		}

		/// <summary>
		/// With one annotation per path step, they are taken as they are. Otherwise steps 0 to n-1
		/// are walked, and the next annotation is used only when its StepNo equals the step. For
		/// example, four steps with annotations 0, 1 and 3 give 0, 1, a default 2, then 3. This
		/// relies on ascending StepNo order.
		/// </summary>
		void fillSession(Session session) {
			var stepsCursor = 0;
			var annotationCursor = 0;
			if (this._stepAnnotations.Count == this.ActivePath.ExtraInfo.Count()) {
				// A copy: a new walk's step 0 clears the live list.
				session.Steps.AddRange(this._stepAnnotations);
			}
			else {
				for (; stepsCursor < this.ActivePath.ExtraInfo.Count(); stepsCursor++) {
					if (annotationCursor < this._stepAnnotations.Count) {
						if (this._stepAnnotations[annotationCursor].StepNo == stepsCursor) {
							session.Steps.Add(this._stepAnnotations[annotationCursor]);
							annotationCursor++;
						}
						else {
							session.Steps.Add(this.DefaultStep(stepsCursor));
						}
					} else {
						session.Steps.Add(this.DefaultStep(stepsCursor));
					}
				}
			}
		}

		StepAnnotation DefaultStep(int stepNumber) {
			return new StepAnnotation() {
				StepNo = stepNumber,
				Cardio = 0,
				ElapsedTime = TimeSpan.Zero,
				Affaticamento = 0
			};
		}

		/// <summary>
		/// Step 0 starts a new walk and clears earlier readings; a later step already present is
		/// ignored. The incoming time is cumulative and earlier steps are subtracted: with steps 0
		/// and 1 at 5 and 7 minutes, step 2 arriving at 20 is stored as 8.
		/// </summary>
		public void AnnotateStep(StepAnnotation annotation)
		{
			int stepNo = annotation.StepNo;
			double time = 0;
			if (stepNo > 0)
			{
				foreach (var step in _stepAnnotations)
				{
					if (step.StepNo == stepNo)
						return;
					time += step.ElapsedTime.TotalMinutes;
				}
			}
			else
			{
				_stepAnnotations.Clear();
			}
			annotation.ElapsedTime = TimeSpan.FromMinutes(annotation.ElapsedTime.TotalMinutes - time);
			_stepAnnotations.Add(annotation);
		}

		/// <summary>
		/// Gives the StepNo of the most recently added annotation, not the largest one; it is -1
		/// when there are none, which the monitor turns into waypoint index 0.
		/// </summary>
		public int LastAnnotatedStep
		{
			get
			{
				if (this._stepAnnotations.Count > 0)
				{
					return this._stepAnnotations.Last().StepNo;
				}

				return -1;
			}
		}

		public TimeSpan ElapsedTime
		{
			get
			{
				if (!IsRunning)
				{
					return _savedTime;
				}
				else
				{
					// While running, the open span is added to the closed ones.
					return DateTime.Now - _lastDateTime + _savedTime;
				}
			}
		}

		private Distance _GetDistance (IPosition from, IPosition to)
		{
			return GeodeticCalculations.CalculateShortestLine(from, to).Distance;
		}

		private Distance? _TotalDistanceInPath (IPosition from, IPosition to)
		{
			var dist = new Distance(0);
			bool found = false;
			var last = new Fix(0, 0, System.DateTime.Now);
			foreach (var t in _data.Data.Tracks)
			{
				foreach (var s in t.Segments)
				{
					foreach (var f in s.Fixes)
					{
						if (!found && f.Equals(from))
						{
							found = true;
						}
						else if (found)
						{
							dist += this._GetDistance(last, f);
						}
						if (f.Equals(to))
							return dist;
						last = f;
					}
				}
			}
			return dist;
		}

		/// <summary>
		/// Sums leg lengths from the first fix up to the fix nearest coords, and keeps the result
		/// only when it exceeds the stored maximum. Positions nearer the start therefore leave it
		/// unchanged.
		/// </summary>
		public void AnnotateIfLongerDistance(Coordinate coords)
		{
			if (!IsRunning)
				return;

			var nearest = _data.GetNearest(coords);
			var dist = new Distance(0);
			// Needs at least one track, segment and fix; the first leg runs from that fix to
			// itself and adds nothing.
			var last = _data.Data.Tracks[0].Segments[0].Fixes[0];
			foreach (var t in _data.Data.Tracks)
			{
				foreach (var s in t.Segments)
				{
					foreach (var f in s.Fixes)
					{
						dist += last.CalculateDistance(f);
						last = f;
						if (f.Equals(nearest) && dist > this.MaxAnnotatedDistance)
						{
							this.MaxAnnotatedDistance = dist;
							break;
						}
					}
				}
			}
		}

		public void UpdatePathState(SessionState state)
		{
			// The path is selected by name first so ActivePath matches the restored state; the
			// state's Steps list becomes the live list itself.
			_data.SelectPathByName(state.PathName);
			_lastDateTime = state.LastDateTime;
			_savedTime = state.SavedTime;
			IsRunning = state.IsRunning;
			MaxAnnotatedDistance = new Distance(state.MaxAnnotatedDistanceValue);
			_stepAnnotations = state.Steps;
		}

		public SessionState GetPathState()
		{
			// Steps is the live list and not a copy, so later annotations and clears show in this
			// snapshot; ActivePath.Name needs a selected path.
			return new SessionState() {
				PathName = ActivePath.Name,
				LastDateTime = _lastDateTime,
				SavedTime = _savedTime,
				IsRunning = IsRunning,
				MaxAnnotatedDistanceValue = MaxAnnotatedDistance.Value,
				Steps = _stepAnnotations
			};
		}
	}
}
