/*
 * A snapshot of a walk that can be serialized: timing, running flag, step readings, path name,
 * current step, and the largest annotated distance as a plain number.
 */
using System;
using System.Collections.Generic;

namespace Cardio.Core
{
	public class SessionState
	{
		public SessionState ()
		{
		}

		public double MaxAnnotatedDistanceValue { get; set;}
		public bool IsRunning { get; set; }
		public List<StepAnnotation> Steps { get; set;}
		public DateTime LastDateTime { get; set;}
		public TimeSpan SavedTime { get; set;}
		public string PathName { get; set;}
		public int CurrentStep { get; set;}
	}
}
