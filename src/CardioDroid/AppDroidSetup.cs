using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Util;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;

using AD;
using AD.Droid;
using Xamarin;
using Cardio.Core;

namespace CardioDroid
{
	/// <summary>
	/// App-specific startup: adds crash and usage reporting, a fixed test route and a custom logger
	/// on top of the shared setup.
	/// </summary>
	public class AppDroidSetup : ApplicationSetupBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CardioDroid.AppDroidSetup"/> class.
		/// </summary>
		public AppDroidSetup ()
		{
		}

		/// <summary>
		/// Setup the specified ioc.
		/// </summary>
		/// <param name="ioc">Ioc.</param>
		public override void Setup (IDependencyContainer ioc)
		{
			// setup insights
			Insights.Initialize("YOUR_INSIGHTS_API_KEY", Android.App.Application.Context);
			// Leaving this false keeps Insights catching unhandled exceptions as crash reports.
			Insights.DisableExceptionCatching = false;

			// init splunk mint
			Splunk.Mint.Mint.InitAndStartSession(Android.App.Application.Context, "YOUR_MINT_API_KEY");

			// base
			base.Setup (ioc);

			// each ActivePathMonitor resolves its own monitor service, fresh for its walk
			ioc.Register<IActivePathMonitorService, ActivePathMonitorService>();

			// use caslano gps path for testing
			Resolver.Resolve<IGpsDataService>().SelectPathByName(Constants.DEFAULT_PATH_NAME);
		}

		/// <summary>
		/// Sets up the logger.
		/// </summary>
		/// <param name="ioc">Ioc.</param>
		public override void SetupLogger (IDependencyContainer ioc)
		{
			// we change the logger and register the appropriate for test
			Logger = new CustomLogger();
			// Registering the same instance keeps the Logger property and anything resolving
			// ILogger writing to one logger.
			ioc.Register<ILogger>(Logger);
		}
	}
}
