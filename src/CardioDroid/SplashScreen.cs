/*
 * Shows the splash layout for three seconds and then opens ImReadyActivity. OnCreate is async
 * void, so the delay does not block the UI thread. NoHistory drops the splash from the back stack
 * once the user moves on.
 */
using System;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;

using AD;

namespace CardioDroid
{
	[Activity(Label = "CardioWalk", MainLauncher=true,Icon = "@drawable/icon",Theme="@style/Theme.Splash", NoHistory = true, ScreenOrientation=ScreenOrientation.Portrait)]
	public class SplashScreen :ActivityBase<ViewModelBase>
	{
		const int SPLASH_TIME_OUT = 3000;
		
		protected override async void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			SetContentView(Resource.Layout.SplashScreen);
			
			await Task.Delay(TimeSpan.FromMilliseconds(SPLASH_TIME_OUT));

            var intent = new Intent(this, typeof(ImReadyActivity));
			this.StartActivity (intent);
		}
	}
}
