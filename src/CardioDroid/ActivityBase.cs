/*
 * Binds the shared activity base to AppDroidSetup, so each activity names only its view model.
 */
using Android.App;
using Android.Content;
using AD;
using AD.Droid;

namespace CardioDroid
{
	/// <summary>
	/// The view model must derive from ViewModelBase and have a public parameterless constructor.
	/// </summary>
	public class ActivityBase<TViewModel> : AD.Droid.ActivityBase<AppDroidSetup, TViewModel>
		where TViewModel : ViewModelBase, new()
	{
		public ActivityBase () : base()
		{
		}
	}
}
