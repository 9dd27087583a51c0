/*
 * Shows the active path with two tabs: an info tab whose content layout is picked by the path's
 * name, and a list of points of interest grouped by category. The POI data arrives through a
 * callback from IPOIDataService, which fills _poiGroup and binds the expandable list on the UI
 * thread. ViewConfiguration switches the tabs, and the header buttons close the screen, open
 * RecordActivity or start a mail chooser.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Views;
using Cardio.Core;
using System.Collections.Generic;
using AD;
using System;
using System.Linq;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Content;
using Splunk.Mint;
using AD.Plugins.Network.Rest;

namespace CardioDroid
{
	[Activity(Label = "PathDescriptionActivity",Theme="@style/NoActionBar", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
	public class PathDescriptionActivity: Activity
	{
		/// <summary>
		/// One group per category, in order of the category's first appearance in the data.
		/// </summary>
		private List<POIDividerList> _poiGroup;
		private IPOIDataService _poiService;
		
		private int _viewConfiguration;

		private const int INFO_VIEW = 0;
		private const int POI_LIST_VIEW = 1;
		public int ViewConfiguration
		{
			get
			{
				return _viewConfiguration;
			}
			set
			{
				// An unknown value re-enters the setter with INFO_VIEW, so the field ends as
				// INFO_VIEW; the views are looked up here, so this only works after
				// SetContentView.
				_viewConfiguration = value; 
				switch(value)
				{
					default:
						ViewConfiguration = INFO_VIEW;
						break;
					case INFO_VIEW:
						FindViewById<View>(Resource.Id.poiContainer).Visibility = ViewStates.Gone;
						FindViewById<View>(Resource.Id.tabInfo).SetBackgroundColor(Color.White);
						FindViewById<View>(Resource.Id.tabPoi).SetBackgroundColor(Color.Rgb(0, 158, 226));
						break;
					case POI_LIST_VIEW:
						FindViewById<View>(Resource.Id.poiContainer).Visibility = ViewStates.Visible;
						FindViewById<View>(Resource.Id.tabInfo).SetBackgroundColor(Color.Rgb(0, 158, 226));
						FindViewById<View>(Resource.Id.tabPoi).SetBackgroundColor(Color.White);
						break;

				}
			}
		}

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			SetContentView(Resource.Layout.PathDescription); 

			var data = Resolver.Resolve<IActivePathService>();
			// The layout is looked up by reflection as "Info" plus the path name without spaces,
			// e.g. "Monte Verde" gives InfoMonteVerde; with no such layout GetField returns null
			// and reading its value throws.
			string name = string.Format("Info{0}", data.ActivePath.Name.Replace(" ", string.Empty));
			var layoutId = (int) typeof(Resource.Layout).GetField(name).GetValue(null);
			var frame = FindViewById<FrameLayout>(Resource.Id.scrollInfoView);
			var view = this.LayoutInflater.Inflate(layoutId, null);
			frame.AddView(view);

			FindViewById<TextView>(Resource.Id.pathTitleInfoView).Text = data.ActivePath.Name;
			// Callers can open the POI tab directly through this extra; without it the info tab
			// shows.
			ViewConfiguration = Intent.GetIntExtra(Constants.INTENT_EXTRA_INFO_VIEW_CONFIG, INFO_VIEW);

			_poiGroup = new List<POIDividerList>();
			_poiService = Resolver.Resolve<IPOIDataService>();
			try
			{
				// Grouping and binding are posted to the UI thread, so the callback may come from
				// any thread; if ParseData throws UnavailableDataException it is logged to Mint
				// and the list stays empty.
				_poiService.ParseData((pois) => {
					RunOnUiThread(() => {
						 CreatePOIGroup(pois);
					 	 SetPOIAdapter();
					});
				});
			}
			catch (UnavailableDataException ex)
			{
				Mint.LogException(ex.ToJavaException());
			}

			var backButton = FindViewById(Resource.Id.back_button);
			backButton.Click += (object sender, EventArgs e) =>
			{
				Finish();
			};

			var recorderButton = FindViewById<Button>(Resource.Id.recorderButton);
			recorderButton.Click += (object sender, EventArgs e) =>
			{
				StartActivity(typeof(RecordActivity));
			};

			var infoTab = FindViewById(Resource.Id.tabInfo);
			infoTab.Click += (object sender, EventArgs e) =>
			{
				ViewConfiguration = INFO_VIEW;
			};

			var poiTab = FindViewById(Resource.Id.tabPoi);
			poiTab.Click += (object sender, EventArgs e) =>
			{
				ViewConfiguration = POI_LIST_VIEW;
			};

			FindViewById (Resource.Id.sendMail).Click += (object sender, EventArgs e) => 
			{
				Intent emailIntent = new Intent(Intent.ActionSend);
				// Data and type together, as setting one alone clears the other.
				emailIntent.SetDataAndType(Android.Net.Uri.Parse("mailto:"), "text/plain");
				emailIntent.PutExtra (Android.Content.Intent.ExtraEmail, new[] { Constants.CARDIO_MAIL });
				this.StartActivity(Intent.CreateChooser(emailIntent, "Send mail..."));
			};
		}

		/// <summary>
		/// Hides the group indicator and expands every group, so each category is shown open.
		/// </summary>
		private void SetPOIAdapter()
		{
			var expListView = FindViewById<ExpandableListView>(Resource.Id.poiList);
			expListView.DividerHeight = 0;

			expListView.SetAdapter(new POIExpandableListAdapter(this, _poiGroup));
			expListView.SetGroupIndicator(null);
			for (int i = 0; i < expListView.ExpandableListAdapter.GroupCount; i++)
			{
				expListView.ExpandGroup(i);
			}
		}

		public void CreatePOIGroup(List<POI> data)
		{
			// Maps a category to its index in _poiGroup. Example: bar1, shop1, bar2 gives bar at 0
			// and shop at 1, and bar2 joins group 0. Groups are added to whatever _poiGroup
			// already holds.
			var posMap = new Dictionary<string, int>();

			foreach (var poi in data)
			{
				if (posMap.ContainsKey(poi.Category))
				{
					_poiGroup.ElementAt(posMap[poi.Category]).Add(poi);
				}
				else
				{
					var gruppo = new POIDividerList(poi.Category);
					gruppo.Add(poi);
					_poiGroup.Add(gruppo);
					posMap.Add(poi.Category, _poiGroup.Count - 1);
				}
			}
		}

		public void CreateFakeCategory(List<POI> Data)
		{
			// Alternates categories in list order, with the first item getting PARI.
			var flag = true;
			foreach(var poi in Data)
			{
				if (flag)
					poi.Category = "PARI";
				else
					poi.Category = "DISPARI";

				flag = !flag;
			}
		}

		public void CreateFakeData()
		{
			// Five samples, three bar and two shop, which group into two groups.
			POI bar1 = new POI() { Title = "bar1", Address = "via 1", Category = "bar", Position = new Geo.Coordinate(154.9, 78.69) };
			POI shop1 = new POI() { Title = "shop1", Address = "via 2", Category = "shop", Position = new Geo.Coordinate(84.5, 58.68999) };
			POI bar2 = new POI() { Title = "bar2", Address = "via 3", Category = "bar", Position = new Geo.Coordinate(170.9, 38.69) };
			POI shop2 = new POI() { Title = "shop2", Address = "piazza 4", Category = "shop", Position = new Geo.Coordinate(154.9, 18.69) };
			POI bar3 = new POI() { Title = "bar3", Address = "corso 5", Category = "bar", Position = new Geo.Coordinate(354.9, 678.69) };
			var Data = new List<POI>();
			Data.Add(bar1);
			Data.Add(shop1);
			Data.Add(bar2);
			Data.Add(shop2);
			Data.Add(bar3);

			CreatePOIGroup(Data);
		}
	}
}
