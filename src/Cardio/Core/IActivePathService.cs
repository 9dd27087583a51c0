/*
 * Controls a timed session on the active path: start, pause, stop and complete, with start,
 * complete and stop events, elapsed time, step annotations and a saved session state.
 * AnnotateIfLongerDistance and MaxAnnotatedDistance track the longest distance annotated so far.
 */
using System;
using AD;
using Geo;
using Geo.Measure;
using Geo.Gps;
using System.Timers;
using Geo.Abstractions.Interfaces;
using Geo.Gps.Serialization.Xml.Gpx.Gpx11;

namespace Cardio.Core
{
    public interface IActivePathService
    {
		void AnnotateIfLongerDistance(Coordinate coords );

		Distance MaxAnnotatedDistance { get; }

		event EventHandler OnStart;
		event EventHandler OnComplete;
		event EventHandler OnStop;

        void Start();
        void Pause();
        void Stop();
        void Complete();
        TimeSpan ElapsedTime { get; }
        bool IsRunning { get; }
		void AnnotateStep ( StepAnnotation annotation );
		int LastAnnotatedStep { get; }
		PathInfo ActivePath{ get; }
		bool PathSelected { get; set; }
        void UpdatePathState(SessionState state);
        SessionState GetPathState();
    }
}
