using Android.App;
using Android.OS;

namespace AD.Droid
{
	/// <summary>
	/// Makes sure the application is set up with TSetup and creates the screen's view model before
	/// the screen's own OnCreate code runs.
	/// </summary>
	public class ActivityBase<TSetup, TViewModel> : Activity
		where TSetup : ApplicationSetupBase, new()
		where TViewModel : ViewModelBase, new()
	{
		public TViewModel ViewModel { get; protected set; }

		protected override void OnCreate(Bundle bundle)
		{
			ApplicationBase<TSetup>.CheckInitialized();
			ViewModel = new TViewModel();
			base.OnCreate(bundle);
		}
	}
}
