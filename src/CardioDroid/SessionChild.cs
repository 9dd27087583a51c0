/*
 * Holds a StepAnnotation inside a Java.Lang.Object, for places that need a Java object.
 */
using Android.Runtime;
using Cardio.Core;
using Geo;
using Java.Lang;

namespace CardioDroid
{
	public  class SessionChild : Object
	{
		public SessionChild (StepAnnotation step)
		{
			Step = step;
		}
		public StepAnnotation Step { get; set; }
	}
}
