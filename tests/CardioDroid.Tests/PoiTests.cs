/*
 * Tests the POI tab of the path description screen against a local HTTP server. The first test to
 * read server.Value starts that server by invoking the POIServer assembly's entry point on a
 * background thread. Boot routes the app's HTTP traffic through a given port by setting the
 * process-wide HttpClient.DefaultProxy, registers new singleton API client and POI data services,
 * and waits for the first screen. Tests then drive screens through view ids. The proxy, and in one
 * test the culture, are global, so every test puts them back in a finally block. The cache test
 * reuses one files folder across boots to reach POI.dat.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Text.Json;
using System.Threading;
using AD;
using AD.Plugins.Network;
using Android.App;
using Android.Content;
using Android.Gms.Maps;
using Android.Views;
using Android.Widget;
using Cardio.Core;
using CardioDroid;
using Xamarin;
using Xunit;

namespace CardioDroid.Tests
{
	public class PoiTests
	{
		/// <summary>
		/// Lazy, in its default thread-safe mode, runs StartServer at most once per process, so all
		/// tests share one server and its port.
		/// </summary>
		static readonly Lazy<int> server = new Lazy<int>(StartServer);

		static int FreePort()
		{
			// Port 0 makes the system pick an unused loopback port. Once Stop returns nothing
			// listens on it, which is why the cache test uses such a port as a proxy that refuses
			// connections.
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		/// <summary>
		/// The CMS stand-in, in this process, on a free loopback port until the run ends.
		/// </summary>
		static int StartServer()
		{
			var port = FreePort();
			// args[1] is the base URL, which the readiness probe below reuses.
			var args = new[] { "--urls", "http://127.0.0.1:" + port };
			// The thread is a background one, so the server it runs does not keep the test process
			// alive after the run ends.
			new Thread(() => Assembly.Load("POIServer").EntryPoint.Invoke(null, new object[] { args })) { IsBackground = true }.Start();
			// UseProxy is off so the probe reaches the server directly, whatever DefaultProxy a
			// test has set.
			using (var client = new HttpClient(new HttpClientHandler { UseProxy = false }))
			{
				var end = DateTime.Now.AddSeconds(20);
				while (true)
				{
					try
					{
						// Wait wraps any request failure in an AggregateException, the type caught
						// below; the first answered request returns the port.
						client.GetStringAsync(args[1] + "/cardiowalkcms/locations?slug=caslano").Wait();
						return port;
					}
					catch (AggregateException)
					{
						// Until the 20-second deadline the probe retries every 100 ms, about 200
						// attempts; after that the assertion throws and ends the loop.
						Assert.True(DateTime.Now < end, "POI server did not start");
						Thread.Sleep(100);
					}
				}
			}
		}

		/// <summary>
		/// Boots the app with the proxy setting at the port, and the API client and POI service of
		/// a fresh process: an HttpClient reads the proxy at its first request.
		/// </summary>
		static Phone Boot(int port, string filesDir = null)
		{
			HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + port);
			var phone = new Phone(filesDir);
			// The registrations come after the Phone is built and before the first screen is
			// awaited, so the screens that follow resolve these two implementations.
			var ioc = Phone.Service<IDependencyContainer>();
			ioc.RegisterAsSingleton(typeof(IApiClient), typeof(ApiClient));
			ioc.RegisterAsSingleton(typeof(IPOIDataService), typeof(POIDataService));
			phone.Screen<ImReadyActivity>();
			return phone;
		}

		static void OpenPoiTab(Phone phone)
		{
			phone.Click("info_desc");
			phone.Screen<PathDescriptionActivity>();
			phone.Click("tabPoi");
		}

		static Intent Sent(Phone phone, string id)
		{
			// The count taken before the click makes the method fail when a click sends no intent
			// or more than one.
			var count = phone.Device.SentIntents.Count;
			phone.Click(id);
			Assert.Equal(count + 1, phone.Device.SentIntents.Count);
			return phone.Device.SentIntents.Last();
		}

		static string[] MailTo(Intent chooser)
		{
			// A mail button must send a chooser that wraps an ACTION_SEND intent; the method
			// returns that intent's recipients array.
			Assert.Equal(Intent.ActionChooser, chooser.Action);
			var mail = (Intent)chooser.Extras.Get(Intent.ExtraIntent);
			Assert.Equal(Intent.ActionSend, mail.Action);
			return (string[])mail.Extras.Get(Intent.ExtraEmail);
		}

		/// <summary>
		/// The proxy setting for a server whose pages after the first can't be reached.
		/// </summary>
		class FirstPageOnly : IWebProxy
		{
			readonly Uri live, dead;

			public FirstPageOnly(int live, int dead)
			{
				this.live = new Uri("http://127.0.0.1:" + live);
				this.dead = new Uri("http://127.0.0.1:" + dead);
			}

			public ICredentials Credentials { get; set; }

			public Uri GetProxy(Uri destination)
			{
				// A request whose query holds a page parameter goes through the dead port and
				// fails. The first request has no such parameter and reaches the live server.
				return destination.Query.Contains("page=") ? dead : live;
			}

			public bool IsBypassed(Uri host)
			{
				// No host bypasses the proxy, so every request goes through GetProxy.
				return false;
			}
		}

		/// <summary>
		/// Runs the test, then puts the proxy setting back as it was.
		/// </summary>
		static void KeepingProxy(Action test)
		{
			var proxy = HttpClient.DefaultProxy;
			try
			{
				test();
			}
			finally
			{
				HttpClient.DefaultProxy = proxy;
			}
		}

		[Fact]
		public void PathDescriptionShowsInfoAndPoisByCategoryFromEveryPage()
		{
			KeepingProxy(() =>
			{
				using (var phone = Boot(server.Value))
				{
					phone.Click("info_desc");
					phone.Screen<PathDescriptionActivity>();
					Assert.Equal("Caslano", phone.Text("pathTitleInfoView"));
					var info = (ViewGroup)phone.View<View>("scrollInfoView");
					// The description text is the first TextView in the first child of
					// scrollInfoView, read on the UI thread through ActivityThread.Run.
					Assert.Contains("Il percorso parte dal lungolago di Caslano", ActivityThread.Run(() => ((TextView)((ViewGroup)info.GetChildAt(0)).GetChildAt(0)).Text));
					Assert.False(phone.Shows("poiContainer"));

					phone.Click("tabPoi");
					// All seven names appear only once every page has been fetched.
					Phone.WaitFor(() => phone.Views("poi_name").Count() == 7);
					Assert.Equal(new[] { "Monumenti", "Ristoranti", "Natura" }, phone.Texts("category_label"));
					Assert.Equal(new[] { "Chiesa di San Cristoforo", "Museo della pesca", "Torre di Torrazza", "Ristorante Al Pescatore", "Grotto del Monte", "Pizzeria La Piazzetta", "Spiaggia del Lido" }, phone.Texts("poi_name"));
					// The loaded list has been written to POI.dat.
					Assert.True(phone.Stored("POI.dat"));

					Assert.Equal(new[] { Constants.CARDIO_MAIL }, MailTo(Sent(phone, "sendMail")));

					phone.Click("recorderButton");
					phone.Screen<RecordActivity>();
					phone.Back();
					phone.Screen<PathDescriptionActivity>();
					phone.Click("back_button");
					phone.Screen<ImReadyActivity>();
				}
			});
		}

		[Fact]
		public void PoiDetailsShowTheMarkerAndOnlyTheButtonsOfTheDataThePoiHas()
		{
			KeepingProxy(() =>
			{
				using (var phone = Boot(server.Value))
				{
					OpenPoiTab(phone);
					Phone.WaitFor(() => phone.Views("main_layout").Count() == 7);
					// Index 2 is the third row, which is Museo della pesca in the order the first
					// test shows.
					phone.Click("main_layout", 2);
					var details = phone.Screen<POIDetailsActivity>();
					// The details map holds exactly one marker, placed at the POI.
					var marker = ((SupportMapFragment)details.SupportFragmentManager.FindFragmentById(Phone.Id("map"))).Map.Markers.Single();
					Assert.Equal("Museo della pesca", marker.Title);
					Assert.Equal((45.9719, 8.8788), (marker.Position.Latitude, marker.Position.Longitude));
					Assert.Equal("Via Chiesa 1, 6987 Caslano", phone.Text("button_address"));
					var directions = Sent(phone, "button_address");
					// The directions intent is a maps URL that takes the marker's coordinates as
					// its destination.
					Assert.Equal((Intent.ActionView, "http://maps.google.com/maps?daddr=45.9719,8.8788"), (directions.Action, directions.Data.ToString()));
					Assert.Equal(new[] { "info@museopesca.example" }, MailTo(Sent(phone, "button_e_mail")));
					var call = Sent(phone, "button_phone_number");
					Assert.Equal((Intent.ActionCall, "tel:+41 91 600 00 01"), (call.Action, call.Data.ToString()));
					var site = Sent(phone, "button_web_site");
					Assert.Equal((Intent.ActionView, "http://www.museopesca.example"), (site.Action, site.Data.ToString()));

					phone.Click("back_button_bar");
					phone.Screen<PathDescriptionActivity>();
					// Index 3 opens Torre di Torrazza, and the title bar shows its name in
					// capitals.
					phone.Click("main_layout", 3);
					phone.Screen<POIDetailsActivity>();
					Assert.Equal("TORRE DI TORRAZZA", phone.Text("title_bar_layout_title"));
					// This POI has no e-mail or phone number, so those two buttons are hidden
					// while address and web site stay.
					Assert.False(phone.Shows("button_e_mail"));
					Assert.False(phone.Shows("button_phone_number"));
					Assert.True(phone.Shows("button_address"));
					Assert.Equal("http://www.caslanoturismo.example", Sent(phone, "button_web_site").Data.ToString());
				}
			});
		}

		[Fact]
		public void PoisParseInvariantlyFollowEveryPageAndFallBackToTheCache()
		{
			var proxy = HttpClient.DefaultProxy;
			var culture = CultureInfo.CurrentCulture;
			// This is a clone of the invariant culture with a comma as decimal separator and a dot
			// as group separator. Parsing "45.9719" culture-sensitively under it treats the dot as
			// a group separator and gives 459719, so the comparison below fails if the app parses
			// coordinates with the current culture.
			var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
			comma.NumberFormat.NumberDecimalSeparator = ",";
			comma.NumberFormat.NumberGroupSeparator = ".";
			try
			{
				// DefaultThreadCurrentCulture is set as well, so threads the app starts later also
				// use the comma culture.
				CultureInfo.CurrentCulture = CultureInfo.DefaultThreadCurrentCulture = comma;
				string folder;
				using (var phone = Boot(server.Value))
				{
					// The files folder is kept so that the next boot finds the POI.dat written
					// here.
					folder = phone.FilesDir;
					OpenPoiTab(phone);
					Phone.WaitFor(() => phone.Views("poi_name").Count() == 7);
					var shipped = JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "pois.json"))).RootElement.EnumerateArray()
						.Where(p => p.GetProperty("slug").GetString() == "caslano").Select(p => p.GetProperty("coordinate").GetString());
					// The service's positions, formatted invariantly as "lat,lon", must equal the
					// shipped coordinate strings of the caslano slug, in the same order.
					Assert.Equal(shipped, Phone.Service<IPOIDataService>().Data.Select(p => FormattableString.Invariant($"{p.Position.Latitude},{p.Position.Longitude}")));
				}

				// Server stopped: the list comes from POI.dat, which holds the last page fetched.
				var dead = FreePort();
				// The folder is the same as before, but the proxy port has no listener, so every
				// request fails.
				using (var phone = Boot(dead, folder))
				{
					OpenPoiTab(phone);
					Phone.WaitFor(() => phone.Shows("poi_name"));
					Assert.Equal(new[] { "Natura" }, phone.Texts("category_label"));
					Assert.Equal(new[] { "Spiaggia del Lido" }, phone.Texts("poi_name"));
				}

				// Neither: the failure is reported and the tab stays empty.
				var reports = Insights.Reports.Count;
				// No folder is passed, so there is no POI.dat from the earlier boots to fall back
				// on.
				using (var phone = Boot(dead))
				{
					OpenPoiTab(phone);
					// Skip ignores reports made before this boot, so the wait ends only at a new
					// HttpRequestException.
					Phone.WaitFor(() => Insights.Reports.Skip(reports).OfType<HttpRequestException>().Any());
					Assert.False(phone.Shows("category_label"));
					Assert.False(phone.Stored("POI.dat"));
				}

				// The second page fails: the list holds the first page once.
				using (var phone = Boot(server.Value))
				{
					// Replacing the proxy after Boot still takes effect, because the app makes its
					// first request only when the tab opens.
					HttpClient.DefaultProxy = new FirstPageOnly(server.Value, dead);
					OpenPoiTab(phone);
					Phone.WaitFor(() => phone.Shows("poi_name"));
					// These three names are the Monumenti entries listed in the first test.
					Assert.Equal(new[] { "Chiesa di San Cristoforo", "Museo della pesca", "Torre di Torrazza" }, phone.Texts("poi_name"));
				}
			}
			finally
			{
				HttpClient.DefaultProxy = proxy;
				CultureInfo.CurrentCulture = culture;
				// The default thread culture is set back to null rather than to any earlier value.
				CultureInfo.DefaultThreadCurrentCulture = null;
			}
		}
	}
}
