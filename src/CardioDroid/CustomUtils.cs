/*
 * Puts a custom layout in an activity's action bar and wires its buttons.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Content;
using Java.Lang;
using Android.Views;
using Java.Util;

namespace CardioDroid
{
	public class CustomUtils
	{
		public CustomUtils ()
		{
		}

		public static void SetCustomActionBar (Activity ctx, int layoutId)
		{
			ctx.ActionBar.SetDisplayShowHomeEnabled (false);
			ctx.ActionBar.SetDisplayShowTitleEnabled(false);
			ctx.ActionBar.SetCustomView (layoutId);			
			ctx.ActionBar.SetDisplayShowCustomEnabled (true);

			// Both buttons are looked up after the custom view is set: back finishes the calling
			// activity, and the recorder button opens RecordActivity over it.
			var back = ctx.FindViewById (CardioDroid.Resource.Id.back_button);
			back.Click += (sender, e) => 
			{
				ctx.Finish ();
			};
			var recorderButton = ctx.FindViewById<Button> (Resource.Id.recorderButton);
			recorderButton.Click += (sender, e) =>
			{
				ctx.StartActivity(typeof(RecordActivity));	
			};
		}
	}
}
