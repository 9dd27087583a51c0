/*
 * Boots the app on a fresh Phone, waits past the splash screen for the ready screen, and checks
 * the default path's texts and its map: one route line of 54 points, five markers and two circles.
 */
using System.Linq;
using Android.Gms.Maps;
using CardioDroid;
using Xunit;

namespace CardioDroid.Tests
{
	public class LaunchTests
	{
		[Fact]
		public void LaunchShowsTheDefaultPathWithItsStatisticsAndMap()
		{
			using (var phone = new Phone())
			{
				Assert.IsType<SplashScreen>(phone.Device.ResumedActivity);
				var ready = phone.Screen<ImReadyActivity>();

				Assert.Equal("Caslano", phone.Text("txt_path_title"));
				Assert.StartsWith("Dal lungolago di Caslano", phone.Text("txt_path_desc"));
				Assert.Equal("17'", phone.Text("txt_estimated_time"));
				Assert.Equal("1", phone.Text("txt_path_lenght"));
				Assert.Equal("33", phone.Text("txt_path_dz"));
				Assert.Equal("INIZIA IL PERCORSO", phone.Text("btnReady"));

				var map = ((SupportMapFragment)ready.SupportFragmentManager.FindFragmentById(Phone.Id("ready_mapFragment"))).Map;
				Assert.Equal(54, map.Polylines.Single().Points.Count);
				// Each marker's label is the last text drawn on its icon bitmap, so this also
				// checks the markers' order.
				Assert.Equal(new[] { "1", "2", "3", "4", "5" }, map.Markers.Select(m => m.Icon.Bitmap.DrawnTexts.Last()));
				Assert.Equal(2, map.Circles.Count);
			}
		}
	}
}
