/*
 * Shows one point of interest found from the coordinates passed in the intent. The screen holds a
 * map centred on it with a round marker, its title, description and opening-hours text, and
 * buttons for address, mail, phone and web site. Each contact button is filled and wired only when
 * the matching POI field is not null, and hidden otherwise; a click hands the value to another app
 * through an intent. The back bar finishes the activity, and the voice button opens
 * RecordActivity.
 */
using System;
using System.Globalization;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Cardio.Core;
using Geo;
using Android.Runtime;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Support.V4.App;
using System.Net.NetworkInformation;
using AD;
using Android.Graphics;

namespace CardioDroid
{
	[Activity (Label = "POIDetailsActivity", Theme="@style/NoActionBar", ScreenOrientation=ScreenOrientation.Portrait)]
    public class POIDetailsActivity : FragmentActivity
	{
        override protected void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

			// Missing extras fall back to -1, so a call without coordinates looks up the point at
			// (-1, -1).
			var lat = this.Intent.GetDoubleExtra (Constants.INTENT_EXTRA_LAT, -1);
            var lon = this.Intent.GetDoubleExtra (Constants.INTENT_EXTRA_LON, -1);

			var poiData = Resolver.Resolve<IPOIDataService>();

			var poi = poiData.TryGetPOIByCoords(new Coordinate(lat, lon));		

            SetContentView(Resource.Layout.POIDetailsLayout);

            var pathTitle = FindViewById<TextView>(Resource.Id.path_title_label_name);

            // The title bar shows the name of the active path, so an active path must be set
            // before this screen opens.
            pathTitle.Text = Resolver.Resolve<IActivePathService>().ActivePath.Name;


            SupportMapFragment mapFragment = (SupportMapFragment)SupportFragmentManager.FindFragmentById(Resource.Id.map);

            mapFragment.Map.MyLocationEnabled = true;

            LatLng coordinate = new LatLng(lat, lon);
            
            // Zoom 17 with tilt and bearing 0 gives a flat, north-up, street-level view centred on
            // the point.
            CameraUpdate camera = CameraUpdateFactory.NewCameraPosition(new CameraPosition(coordinate, 17, 0, 0));

            mapFragment.Map.MoveCamera(camera);
            

            MarkerOptions marker = new MarkerOptions();
            marker.SetPosition(new LatLng(lat, lon));
            marker.SetTitle(poi.Title);
            Marker m = mapFragment.Map.AddMarker(marker);

            m.SetIcon(CreatePOIIcon());

            Button addressButton = FindViewById<Button>(Resource.Id.button_address);
            if (poi.Address != null)
            {
				addressButton.Text = poi.Address;
                addressButton.Click += delegate {

					// Invariant culture keeps a dot as the decimal separator, so 45.07 is sent as
					// "45.07" and not "45,07" under a locale such as Italian, where the comma
					// would break the latitude,longitude pair in the maps URL.
					String lat_str = lat.ToString (CultureInfo.InvariantCulture);
					String lon_str = lon.ToString (CultureInfo.InvariantCulture);

					var uri = Android.Net.Uri.Parse("http://maps.google.com/maps?daddr=" + lat_str + "," + lon_str);
                    var intent = new Intent(Intent.ActionView, uri);
                    StartActivity(intent);

                };
            }
            else
            {
                // Gone, unlike Invisible, also removes the button's space from the layout.
                addressButton.Visibility = ViewStates.Gone;
            }

            Button mailButton = FindViewById<Button>(Resource.Id.button_e_mail);
            if (poi.Mail != null)
            {
				mailButton.Text = poi.Mail;

				mailButton.Click += delegate {
                    // The chooser lets the user pick a mail app. The address goes into ExtraEmail
                    // as a one-element array because that extra takes a list of recipients.
                    var email = new Intent(Android.Content.Intent.ActionSend);
                    email.SetData(Android.Net.Uri.Parse("mailto:"));
                    email.SetType("text/plain");
                    email.PutExtra(Android.Content.Intent.ExtraEmail, new string[] { poi.Mail });
                    StartActivity(Intent.CreateChooser(email, "Send mail..."));
                };
            }
            else
            {
                mailButton.Visibility = ViewStates.Gone;
            }

            Button phoneButton = FindViewById<Button>(Resource.Id.button_phone_number);
            if (poi.PhoneNumber != null)
            {
				phoneButton.Text = poi.PhoneNumber;

				phoneButton.Click += delegate {
                    // ActionCall places the call directly instead of opening the dialer with the
                    // number filled in.
                    var call = new Intent(Intent.ActionCall);
                    call.SetData(Android.Net.Uri.Parse("tel:" + poi.PhoneNumber));
                    StartActivity(call);
                };
            }
            else
            {
                phoneButton.Visibility = ViewStates.Gone;
            }

            Button webSiteButton = FindViewById<Button>(Resource.Id.button_web_site);
            if (poi.WebSite != null)
            {
                webSiteButton.Text = poi.WebSite;

                webSiteButton.Click += delegate
                {
                    var url = poi.WebSite;
                    if (!url.StartsWith("http://") && !url.StartsWith("https://"))
                    {
                        url = "http://" + url;
                    }
                    var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse(url));
                    StartActivity(intent);
                };
            }
            else
            {
                webSiteButton.Visibility = ViewStates.Gone;
            }

            FindViewById<TextView>(Resource.Id.poi_label_name).Text = poi.Title;
            FindViewById<TextView>(Resource.Id.title_bar_layout_title).Text = poi.Title.ToUpper();
            // A null description or timetable becomes an empty label instead of being passed to
            // the view.
            if (poi.Description != null)
            {
				FindViewById<FontTextView>(Resource.Id.poi_description).Text = poi.Description;
            }
            else
            {
				FindViewById<FontTextView>(Resource.Id.poi_description).Text = string.Empty;
            }
            if (poi.Orari != null)
            {
				FindViewById<FontTextView>(Resource.Id.poi_orario).Text = poi.Orari;
			}
			else
			{
				FindViewById<FontTextView>(Resource.Id.poi_orario).Text = string.Empty;
			}

            var backButton = FindViewById(Resource.Id.back_button_bar);
            backButton.Click += delegate {
                Finish();
            };

            var voiceButton = FindViewById<Button>(Resource.Id.voice_button);

            voiceButton.Click += (o, e) =>
            {
                StartActivity(typeof(RecordActivity));
            };
        }


        public BitmapDescriptor CreatePOIIcon()
        {

            // A 40 by 40 pixel ARGB bitmap holds a circle of radius 20 centred at (20, 20), so the
            // circle fills the square edge to edge and the corners stay transparent.
            int circleRadius = 20;
            Bitmap bitmap = Bitmap.CreateBitmap(2 * circleRadius, 2 * circleRadius, Bitmap.Config.Argb8888);

            Canvas canvas = new Canvas(bitmap);

            var paint = new Paint();
            paint.Color = Color.Rgb(0, 158, 226);
            canvas.DrawCircle(circleRadius, circleRadius, circleRadius, paint);
            return BitmapDescriptorFactory.FromBitmap(bitmap);

        }

    }
}
