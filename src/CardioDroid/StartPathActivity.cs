/*
 * Sets its title to the name of the current path from the GPS data service, with no content view.
 */
using Android.App;
using Android.OS;
using Cardio.Core;
using AD;

namespace CardioDroid
{
	[Activity(Label = "StartPathActivity")]
	public class StartPathActivity: ActivityBase<ViewModelBase>
	{
		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			var gpsService = Resolver.Resolve<IGpsDataService>();
			Title = gpsService.CurrentPathInfo.Name;
		}
	}
}
