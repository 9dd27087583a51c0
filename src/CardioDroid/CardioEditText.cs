/*
 * A text field that draws its text in a font loaded from the app's assets and hides the soft
 * keyboard when Enter or Forward is released. It must be created from an Activity context.
 */
using System;
using Android.App;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AD;
using Cardio.Core;
using Android.Content;

namespace CardioDroid
{
	class CardioEditText : EditText
	{
		#region Properties
		const string TAG = "CardioEditText";
		AD.ILogger logger;
		Activity _ctx;
		#endregion

		#region Constructor

		public CardioEditText (Context ctx, IAttributeSet attributeSet)
			: base (ctx, attributeSet)
		{
			// This cast throws if the view is inflated with a context that is not an Activity.
			_ctx = (Activity)ctx;

			logger = Resolver.Resolve<ILogger> ();

			// If the font asset is missing or unreadable, the failure is only logged and the
			// default typeface stays.
			try {
				Typeface = Android.Graphics.Typeface.CreateFromAsset (ctx.Assets, "fonts/Officina_sansit_book.ttf");
			} catch (Exception e) {
				logger.Error (TAG, "Could not get typeface: " + e.Message);
			}
		}
			
		#endregion

		#region Base_Override

		public override bool OnKeyUp (Keycode keyCode, KeyEvent e)
		{
			if (keyCode == Keycode.Enter || keyCode == Keycode.Forward) {
				HideKeyboard ();
			} 
			return base.OnKeyUp (keyCode, e);
		}
		#endregion


		void HideKeyboard ()
		{
			// The keyboard is hidden through the hosting activity's focused view. If nothing has
			// focus, nothing is done.
			var view = _ctx.CurrentFocus;
			if (view != null) {
				var imm = (Android.Views.InputMethods.InputMethodManager)_ctx.GetSystemService (Context.InputMethodService);
				imm.HideSoftInputFromWindow (view.WindowToken, Android.Views.InputMethods.HideSoftInputFlags.NotAlways);
			} 
		}
	}
}
