/*
 * Holds one reading per step: Cardio, Affaticamento and elapsed time. Title reads the active path:
 * step 0 uses the first entry's Titolo1, step n uses entry n-1's Titolo2, and a negative number
 * gives fixed text.
 */
using System;
using AD;

namespace Cardio.Core
{
	public class StepAnnotation
	{
		#region Properties
		public int StepNo { get;set;}

		public int Cardio {
			get;
			set;
		}

		public double Affaticamento {
			get;
			set;
		}

		public TimeSpan ElapsedTime {
			get;
			set;
		}

		public string Title {
			get {
				var path = Resolver.Resolve<IActivePathService> ();
				if (StepNo < 0) {
					return "INVALID STEP NUMBER";
				} else {
					if (StepNo == 0)
						return path.ActivePath.ExtraInfo [StepNo].Titolo1;
					else
						return path.ActivePath.ExtraInfo [StepNo - 1].Titolo2;
				}
			}
		}

		#endregion
	}
}
