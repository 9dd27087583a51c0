/*
 * Shows a walking path on a map, lets the user browse the available paths, checks that they are
 * near the path's start and runs a timed session screen. Three layouts are switched through
 * ViewConfiguration: INITIAL for browsing, READY_TO_START after a path is chosen, and MOVING
 * during a session. OnCreate and OnResume pick the layout from the active-path service's elapsed
 * time, running flag and PathSelected flag. Location fixes from the map's my-location layer go
 * through OnLocationChanged, which enables the start button and updates _startDistance; the
 * start-path button checks that value before it opens the first step. Handlers on the active-path
 * and geofence services are attached in OnStart and detached in OnStop, and they refresh step and
 * info text on the UI thread. A saved session state file is restored on a fresh creation and
 * deleted when a session stops or completes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Locations;
using Android.OS;
using Android.Views;
using Android.Widget;
using Geo;
using AD.Plugins.Location;
using Geo.Gps.Serialization.Xml.Gpx.Gpx11;
using Geo.Measure;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Support.V4.App;
using Android.Net;
using AD;
using Cardio.Core;

using System.Timers;
using Splunk.Mint;

using Geo.Gps;
using System.Threading.Tasks;
using Creuna.MonoDroid.PageHelper;

namespace CardioDroid
{
    /// <summary>
    /// Derives from FragmentActivity because OnCreate finds the map through SupportFragmentManager,
    /// which a plain Activity does not provide.
    /// </summary>
    [Activity(Label = "ImReadyActivity", ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/NoActionBar")]
    public class ImReadyActivity : FragmentActivity
    {
        /// <summary>
        /// Static, so it is shared by every instance of this activity and is replaced on each
        /// OnCreate; every map call in the class goes through it.
        /// </summary>
        private static SupportMapFragment mapFragment;

        /// <summary>
        /// Last position passed to OnLocationChanged; it is the point that distance to the path
        /// start is measured from.
        /// </summary>
        static GeoLocation _currentLocation;
        static ILocationWatcher _locationWatcher;
        /// <summary>
        /// Name of the first enabled fine-accuracy provider, or an empty string when there is none;
        /// the ready button only moves on when this contains "gps".
        /// </summary>
        static string _locationProvider;
        /// <summary>
        /// Stays null until the first InitializeLocationManager call; OnCreate initialises it only
        /// when it is null, while OnResume always refreshes it.
        /// </summary>
        static LocationManager _locationManager;
        static IGpsDataService _gpsService;
        static IPOIDataService _poiService;
        static IFileStore _fileStore;
        static IActivePathService _activePathService;
        static IGeofenceHandlerService _geofenceHandler;
        /// <summary>
        /// Weak handle to the current instance, so the static PutMarkers can reach the activity and
        /// its UI thread without holding it alive.
        /// </summary>
        static WeakReference self;

        const string TAG = "ReadyActivity";

        static Intent _monitorServiceIntent;
        
        /// <summary>
        /// Dialog ids passed to ShowDialog and matched in OnCreateDialog; a new dialog needs both a
        /// constant and a case there.
        /// </summary>
        const int NO_GPS_DIALOG = 0;
        const int TOO_FAR_DIALOG = 1;
        const int LEAVE_SESSION_DIALOG = 2;
        const int COMING_SOON_DIALOG = 3;

        /// <summary>
        /// Values stored by ViewConfiguration; any other value falls back to INITIAL.
        /// </summary>
        const int INITIAL = 0;
        const int READY_TO_START = 1;
        const int MOVING = 2;

        /// <summary>
        /// Index into the service's AvailablePaths of the path being browsed; only the setter below
        /// writes it.
        /// </summary>
        private int _currentPathIndex;

        public ImReadyActivity(){}

        public int CurrentPathIndex
        {
            get
            {
                return _currentPathIndex;
            }
            set
            {
                // Wraps around at both ends: with 3 paths, index 2 plus one gives 3, which fails
                // the first test and is not negative, so it becomes 0; index 0 minus one gives -1,
                // so it becomes 3 - 1 = 2. A value of 0 also reaches 0 through the else branch.
                if (value < _gpsService.AvailablePaths.Count && value > 0)
                {
                    _currentPathIndex = value;
                }
                else
                {
                    if (value >= 0)
                    {
                        _currentPathIndex = 0;
                    }
                    else
                    {
                        _currentPathIndex = _gpsService.AvailablePaths.Count -1;
                    }
                }

                // The lines below read CurrentPathInfo, Data and XmlFile from the service, so the
                // selection has to be made before them.
                _gpsService.SelectPathByName(_gpsService.AvailablePaths[_currentPathIndex].Name);

                // Browsing always resets the screen to the browsing layout, even if a path had
                // been marked ready.
                ViewConfiguration = INITIAL;


                var time = FindViewById<TextView>(Resource.Id.txt_estimated_time);
                time.Text = _gpsService.CurrentPathInfo.DurationInMinutes.ToString() + @"'";

                var length = FindViewById<TextView>(Resource.Id.txt_path_lenght);
                length.Text = _gpsService.CurrentPathInfo.LengthInKm.ToString();

                var dz = FindViewById<TextView>(Resource.Id.txt_path_dz);
                dz.Text = _gpsService.CurrentPathInfo.DifferenceInMeters.ToString();

                var title = FindViewById<TextView>(Resource.Id.txt_path_title);
                title.Text = _gpsService.CurrentPathInfo.Name;

                // Track data and the raw GPX waypoints are handed together to DrawPath, which
                // pairs them by index.
                var data = _gpsService.Data;
                var wpts = _gpsService.XmlFile.wpt;

                var btn_ready = FindViewById<Button>(Resource.Id.btnReady);
                var ma2gps = FindViewById<Button>(Resource.Id.btnMa2gps);
                // A path named "XXX" is shown as not yet available. The ready button's click
                // handler compares the button text with "INIZIA IL PERCORSO", so the text set here
                // also decides whether tapping leads to the start screen or to the coming-soon
                // dialog.
                if (_gpsService.AvailablePaths[_currentPathIndex].Name == "XXX")
                {
                    btn_ready.Background = this.Resources.GetDrawable(Resource.Drawable.prossimamente);
                    btn_ready.Text = "PROSSIMAMENTE";
                    // Directions to the start point are disabled for an unavailable path and the
                    // button is greyed to match.
                    ma2gps.Enabled = false;
                    ma2gps.SetTextColor(this.Resources.GetColor(Resource.Color.GreyCardio));
                }
                else
                {
                    btn_ready.Background = this.Resources.GetDrawable(Resource.Drawable.website_button);
                    btn_ready.Text = "INIZIA IL PERCORSO";
                    ma2gps.Enabled = true;
                    ma2gps.SetTextColor(this.Resources.GetColor(Resource.Color.CardioBlue));
                }

                // DrawPath adds markers and the polyline without clearing the map, so the earlier
                // path's overlays are cleared first.
                mapFragment.Map.Clear();
                // The map was cleared just before, so the new path's markers and line are the only
                // overlays left; CenterMap then fits the camera to the new track.
                DrawPath(data, wpts);
                CenterMap();
            }
        }
        private int _viewConfiguration;
        public int ViewConfiguration
        {
            get
            {
                return _viewConfiguration;
            }
            set
            {
                // The INITIAL branch takes its header title and description from the active path
                // rather than from the path info used by the setter above.
                IActivePathService activePathService = Resolver.Resolve<IActivePathService>();

                _viewConfiguration = value;
                // Each branch sets the visibility of the same group of views, so a view added to
                // one layout needs an explicit state in all three branches or it keeps whatever
                // the previous layout left.
                switch (value)
                {
                    case INITIAL:
                        var txt_header_title = FindViewById<TextView>(Resource.Id.txt_header_title);
                        txt_header_title.Visibility = ViewStates.Visible;
                        txt_header_title.Text = activePathService.ActivePath.Name;

                        var txt_path_desc = FindViewById<TextView>(Resource.Id.txt_path_desc);
                        txt_path_desc.Text = activePathService.ActivePath.Description;
                        txt_path_desc.SetTextColor(Android.Graphics.Color.Rgb(0, 158, 226));
                        var footer_layout = FindViewById(Resource.Id.footer_layout);
                        // Alpha 192 of 255 makes the footer about 75 percent opaque white, so the
                        // map stays faintly visible beneath it.
                        footer_layout.SetBackgroundColor(Android.Graphics.Color.Argb(192, 255, 255, 255));
                        FindViewById(Resource.Id.btnReady).Visibility = ViewStates.Visible;
                        FindViewById(Resource.Id.constant_time).Visibility = ViewStates.Visible;
                        FindViewById(Resource.Id.path_data_layout).Visibility = ViewStates.Visible;
                        FindViewById(Resource.Id.estimated_time_layout).Visibility = ViewStates.Gone;
                        FindViewById(Resource.Id.ready_info_layout).Visibility = ViewStates.Gone;
                        FindViewById(Resource.Id.path_summary_layout).Visibility = ViewStates.Visible;
                        FindViewById(Resource.Id.session_controls_layout).Visibility = ViewStates.Gone;
                        FindViewById(Resource.Id.actual_time_layout).Visibility = ViewStates.Gone;
                        FindViewById(Resource.Id.start_path_layout).Visibility = ViewStates.Gone;
                        FindViewById(Resource.Id.btnBack).Visibility = ViewStates.Gone;
                        FindViewById(Resource.Id.path_info).Visibility = ViewStates.Visible;
                        FindViewById(Resource.Id.icon_arrow).Visibility = ViewStates.Invisible;
                        FindViewById(Resource.Id.btn_more_info).Visibility = ViewStates.Invisible;
                        FindViewById(Resource.Id.icon_info).Visibility = ViewStates.Gone;
                        FindViewById(Resource.Id.waypoint_info).Visibility = ViewStates.Gone;
                        var footer_items_layout = FindViewById<LinearLayout>(Resource.Id.layout_footer_items);
                        footer_items_layout.SetBackgroundColor(Color.White);
                        FindViewById<Button>(Resource.Id.btnBack2gps).SetBackgroundResource(Resource.Drawable.mappa_button);
                        PageIndicator indicator = FindViewById<PageIndicator>(Resource.Id.path_indicator);
                        indicator.Visibility = ViewStates.Visible;

                        indicator.DotDrawable = Resources.GetDrawable(Resource.Drawable.path_selector);
                        // The indicator gets one dot per available path and highlights the index
                        // the GPS service reports as current.
                        indicator.DotCount = _gpsService.AvailablePaths.Count;
                        indicator.ActiveDot = _gpsService.CurrentPathIndex;
                        indicator.DotSpacing = 10;

                        FindViewById(Resource.Id.previous_path).Visibility = ViewStates.Visible;
                        FindViewById(Resource.Id.next_path).Visibility = ViewStates.Visible;

                        break;

                    case READY_TO_START:

                        FindViewById(Resource.Id.txt_header_title).Visibility = ViewStates.Gone;
                        var txt_path_description = FindViewById<TextView>(Resource.Id.txt_path_desc);

                        var footer_layout_path_selected = FindViewById(Resource.Id.footer_layout);
                        // Same blue as the description text in INITIAL, at the same 75 percent
                        // opacity, marking a chosen path.
                        footer_layout_path_selected.SetBackgroundColor(Android.Graphics.Color.Argb(192, 0, 158, 226));
                        txt_path_description.SetTextColor(Android.Graphics.Color.White);

                        FindViewById(Resource.Id.btnReady).Visibility = ViewStates.Gone;
                        FindViewById(Resource.Id.constant_time).Visibility = ViewStates.Gone;
                        FindViewById(Resource.Id.path_data_layout).Visibility = ViewStates.Visible;
                        FindViewById(Resource.Id.estimated_time_layout).Visibility = ViewStates.Visible;
                        FindViewById(Resource.Id.ready_info_layout).Visibility = ViewStates.Visible;
                        FindViewById(Resource.Id.path_summary_layout).Visibility = ViewStates.Gone;
                        FindViewById(Resource.Id.session_controls_layout).Visibility = ViewStates.Gone;
                        FindViewById(Resource.Id.start_path_layout).Visibility = ViewStates.Visible;
                        FindViewById(Resource.Id.actual_time_layout).Visibility = ViewStates.Gone;
                        FindViewById(Resource.Id.btnBack).Visibility = ViewStates.Visible;
                        FindViewById(Resource.Id.path_info).Visibility = ViewStates.Gone;
                        FindViewById(Resource.Id.icon_arrow).Visibility = ViewStates.Invisible;
                        FindViewById(Resource.Id.btn_more_info).Visibility = ViewStates.Visible;
                        FindViewById(Resource.Id.icon_info).Visibility = ViewStates.Gone;
                        var footer_items_layout_path_selected = FindViewById<LinearLayout>(Resource.Id.layout_footer_items);
                        footer_items_layout_path_selected.SetBackgroundColor(Color.Rgb(0, 158, 226));
                        FindViewById<Button>(Resource.Id.btnBack2gps).SetBackgroundResource(Resource.Drawable.document_button);
                        FindViewById(Resource.Id.path_indicator).Visibility = ViewStates.Gone;
                        FindViewById(Resource.Id.next_path).Visibility = ViewStates.Gone;
                        FindViewById(Resource.Id.previous_path).Visibility = ViewStates.Gone;

                        break;

                    case MOVING:

                        FindViewById(Resource.Id.txt_header_title).Visibility = ViewStates.Gone;
                        var txt_path_description_moving = FindViewById<TextView>(Resource.Id.txt_path_desc);

                        var footer_layout_moving = FindViewById(Resource.Id.footer_layout);
                        footer_layout_moving.SetBackgroundColor(Android.Graphics.Color.Argb(192, 0, 158, 226));
                        txt_path_description_moving.SetTextColor(Android.Graphics.Color.White);

                        FindViewById(Resource.Id.btnReady).Visibility = ViewStates.Gone;
                        FindViewById(Resource.Id.constant_time).Visibility = ViewStates.Gone;
                        FindViewById(Resource.Id.path_data_layout).Visibility = ViewStates.Gone;
                        FindViewById(Resource.Id.session_controls_layout).Visibility = ViewStates.Visible;
                        FindViewById(Resource.Id.actual_time_layout).Visibility = ViewStates.Visible;
                        FindViewById(Resource.Id.btnBack).Visibility = ViewStates.Visible;
                        FindViewById(Resource.Id.start_path_layout).Visibility = ViewStates.Gone;
                        FindViewById(Resource.Id.path_info).Visibility = ViewStates.Gone;
                        FindViewById(Resource.Id.icon_arrow).Visibility = ViewStates.Visible;
                        FindViewById(Resource.Id.btn_more_info).Visibility = ViewStates.Visible;

                        // The waypoint info line is hidden only when it has no text; otherwise its
                        // visibility is left as the info-point handlers set it.
                        if (FindViewById<TextView>(Resource.Id.waypoint_info).Text == string.Empty)
                        {
                            FindViewById(Resource.Id.waypoint_info).Visibility = ViewStates.Gone;
                        }

                        
                        var footer_items_layout_moving = FindViewById<LinearLayout>(Resource.Id.layout_footer_items);
                        footer_items_layout_moving.SetBackgroundColor(Color.Rgb(0, 158, 226));
                        FindViewById<Button>(Resource.Id.btnBack2gps).SetBackgroundResource(Resource.Drawable.document_button);
                        FindViewById(Resource.Id.path_indicator).Visibility = ViewStates.Gone;
                        FindViewById(Resource.Id.next_path).Visibility = ViewStates.Gone;
                        FindViewById(Resource.Id.previous_path).Visibility = ViewStates.Gone;

                        break;

                    default:
                        // Assigns through the property again, so the stored value ends up as
                        // INITIAL and the browsing layout is applied.
                        ViewConfiguration = INITIAL;
                        break;
                }
            }
        }

        /// <summary>
        /// Draws one overlay per waypoint and one polyline for the track. The GPX waypoint array is
        /// read with the same index as trackData.Waypoints, so it needs at least as many entries
        /// and in the same order. The map is not cleared here, so callers that redraw clear it
        /// first.
        /// </summary>
        private void DrawPath(GpsData trackData, GpxWaypoint[] wpts)
        {
            var polylineOptions = new PolylineOptions();

            for( int i = 0; i < trackData.Waypoints.Count; i ++ )
            {
                var wpt = trackData.Waypoints[i];
                var xmlWpt = wpts[i];

                // GPX waypoints of type "info" become small circles; every other waypoint gets a
                // numbered step marker built from its name.
                if(xmlWpt.type != "info")
                {
                    var markerOptions = new MarkerOptions();
                    markerOptions.SetPosition(new LatLng(wpt.Coordinate.Latitude, wpt.Coordinate.Longitude));
                    var marker = mapFragment.Map.AddMarker(markerOptions);
                    marker.SetIcon(CreateStepIcon(xmlWpt.name));
                }
                else
                {
                    var circleOptions = new CircleOptions();

                    circleOptions.InvokeCenter(new LatLng(wpt.Coordinate.Latitude, wpt.Coordinate.Longitude));
                    // Map circle radii are in meters, so each info point is drawn as a 5 m disc.
                    circleOptions.InvokeRadius(5d);
                    circleOptions.InvokeFillColor(Color.Magenta);
                    circleOptions.InvokeStrokeColor(Color.Magenta);

                    mapFragment.Map.AddCircle(circleOptions);
                }
            }

            // All fixes of all segments of all tracks are joined into one polyline in file order,
            // so separate segments are linked by straight lines.
            foreach(var track in trackData.Tracks)
            {
                foreach(var segment in track.Segments)
                {
                    foreach (var fix in segment.Fixes)
                    {
                        polylineOptions.Add(new LatLng(fix.Coordinate.Latitude, fix.Coordinate.Longitude));
                    }
                }
            }
            
            // Width and color match the step icons from CreateStepIcon.
            polylineOptions.InvokeWidth(10);
            polylineOptions.InvokeColor(Color.Rgb(4, 72, 98));
            mapFragment.Map.AddPolyline(polylineOptions);
        }

        /// <summary>
        /// Adds a marker for each point of interest; nothing happens when the list is null. The
        /// work is posted to the activity's UI thread through the weak reference, because map calls
        /// have to run there.
        /// </summary>
        private static void PutMarkers(List<POI> poiData)
        {
            if(poiData != null)
            {
                (self.Target as Activity).RunOnUiThread(() => {
                    try
                    {
                        // One bitmap descriptor is built once and shared by every POI marker.
                        BitmapDescriptor poiIcon = (self.Target as ImReadyActivity).CreatePOIIcon();
                        foreach (POI poi in poiData)
                        {
                            var markerOptions = new MarkerOptions();
                            markerOptions.SetPosition(new LatLng(poi.Position.Latitude, poi.Position.Longitude));
                            // A failure on one marker is logged and the loop continues, so the
                            // other markers are still added; any other failure is caught by the
                            // outer handler.
                            try
                            {
                                var marker = mapFragment.Map.AddMarker(markerOptions);
                                marker.SetIcon(poiIcon);
                            }
                            catch(System.Exception e)
                            {
                                Resolver.Resolve<ILogger>().Exception(TAG, e, e.Message, e.StackTrace);
                            }
                            
                        }
                    }
                    catch (Exception e)
                    {
                        Resolver.Resolve<ILogger>().Exception(TAG, e, e.Message);
                    }
                });
            }
        }

        /// <summary>
        /// Fits the camera to the current track's fixes; waypoints are not included in the bounds.
        /// Nothing is done when the map is unavailable.
        /// </summary>
        private void CenterMap()
        {
            if(mapFragment.Map != null)
            {
                var latLongBuilder = new LatLngBounds.Builder();

                var segments = _gpsService.Data.Tracks.SelectMany(t => t.Segments).SelectMany(s => s.Fixes);
                foreach(var fix in segments)
                {
                    latLongBuilder.Include(new LatLng(fix.Coordinate.Latitude, fix.Coordinate.Longitude));
                }

                // The bounds builder needs at least one included point, so this relies on the
                // current track having fixes.
                var latLongBounds = latLongBuilder.Build();

                // The padding from NewLatLngBounds applies on every side, so the header's height
                // keeps the track out from under the header and keeps the same margin elsewhere.
                int paddingTop = FindViewById(Resource.Id.header_layout).Height;

                var cameraUpdate = CameraUpdateFactory.NewLatLngBounds(latLongBounds, paddingTop);
                mapFragment.Map.MoveCamera(cameraUpdate);
            }
        }

        /// <summary>
        /// Steps run in this order: layout, map lookup, service resolution, map hooks and drawing,
        /// restoring saved session state, starting the timer loop, choosing the layout, filling
        /// path data and wiring buttons. The layout has to be set before the fragment and views can
        /// be found.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView (Resource.Layout.ImReady);

            // Updated on every creation so PutMarkers always reaches the newest instance.
            self = new WeakReference(this);

            mapFragment = SupportFragmentManager.FindFragmentById(Resource.Id.ready_mapFragment) as SupportMapFragment;

            // Implicit intent for the monitor service, started by OnStartHandler once a session
            // begins.
            _monitorServiceIntent = new Intent("com.albemex.CardioWalk.ActivePathMonitor");

            // Stored in static fields, so each later method and handler uses the services resolved
            // by the latest OnCreate.
            _gpsService = Resolver.Resolve<IGpsDataService>();
            _poiService = Resolver.Resolve<IPOIDataService>();
            _activePathService = Resolver.Resolve<IActivePathService>();
            _locationWatcher = Resolver.Resolve<ILocationWatcher>();
            _geofenceHandler = Resolver.Resolve<IGeofenceHandlerService>();
            _fileStore = Resolver.Resolve<IFileStore>();

            // Without a map there are no location callbacks and nothing is drawn; the start-path
            // button is then left enabled with a zero distance further down.
            if (mapFragment.Map != null)
            {

                mapFragment.Map.MyLocationEnabled = true;
                // Every fix from the map's my-location layer is turned into a GeoLocation and fed
                // to OnLocationChanged, which is the only source of position in this class.
                mapFragment.Map.MyLocationChange += (sender, e) => {
                    var location = new GeoLocation();
                    location.Coordinates = new Coordinates();
                    location.Coordinates.Latitude = e.Location.Latitude;
                    location.Coordinates.Longitude = e.Location.Longitude;

                    OnLocationChanged(location);
                };
                mapFragment.Map.UiSettings.MyLocationButtonEnabled = false;

                // Captured by the second handler, so the camera is fitted to the track only on the
                // first fix after creation and the user's panning is not undone on later fixes.
                bool zoomOk = false;

                mapFragment.Map.MyLocationChange += (sender, e) => {
                    if (!zoomOk){
                        CenterMap();
                        zoomOk = true;
                    }
                };
                
                // The location manager is static and kept across instances; OnResume refreshes it
                // later anyway.
                if (_locationManager == null)
                {
                    InitializeLocationManager();
                }
                
                GpsData gpsData = _gpsService.Data;
                GpxWaypoint[] wpts = _gpsService.XmlFile.wpt;
                DrawPath(gpsData, wpts);
            }

            // A null bundle means the activity is starting fresh, not being recreated from saved
            // instance state, so only then is the last session reloaded from the file.
            if (_fileStore.Exists(Constants.LAST_STATE_FILE_NAME) && bundle == null)
            {
                string sessionState = string.Empty;
                var success = _fileStore.TryReadTextFile(Constants.LAST_STATE_FILE_NAME, out sessionState);

                if (success)
                {
                    // The file holds the session as JSON; it is applied to the active-path service
                    // first and its current step is copied to the geofence handler.
                    var state = Resolver.Resolve<IJsonConverter>().DeserializeObject<SessionState>(sessionState);

                    _activePathService.UpdatePathState(state);

                    _geofenceHandler.CurrentStepNo = state.CurrentStep;

                    // Step numbers are 1-based with 0 meaning no step reached yet, so step 3 shows
                    // the title from ExtraInfo[2].
                    if (_geofenceHandler.CurrentStepNo > 0)
                    {
                        var txtStepDescription = FindViewById<TextView>(Resource.Id.txt_path_desc);
                        txtStepDescription.Text = _activePathService.ActivePath.ExtraInfo[_geofenceHandler.CurrentStepNo - 1].Titolo1;
                        FindViewById<TextView>(Resource.Id.txt_step_description_number).Text = _geofenceHandler.CurrentStepNo.ToString();
                    }
                    // A restored running session keeps the screen awake, as OnStartHandler does
                    // for a new one.
                    if (_activePathService.IsRunning)
                    {
                        RunOnUiThread(delegate { 
                            this.Window.AddFlags(WindowManagerFlags.KeepScreenOn);
                        });  
                    }
                }
            }

            // This loop runs for the life of this activity, updating the timer every second while
            // a session is running.
            updateElapsedTime();
            // A session that has recorded time but is not running counts as paused: it keeps the
            // MOVING layout and the toggle button shows START so it can be resumed.
            if (_activePathService.ElapsedTime.TotalSeconds > 0 || _activePathService.IsRunning)
            {
                ViewConfiguration = MOVING;
                if (!_activePathService.IsRunning)
                {
                    FindViewById<Button>(Resource.Id.btn_start).Text = "START";
                }
            }
            else
            {
                if (_activePathService.PathSelected)
                {
                    ViewConfiguration = READY_TO_START;
                }
                else
                {
                    ViewConfiguration = INITIAL;
                }
            }

            // The path summary is filled from the GPS service's current path each time the
            // activity is created, not only when paths are browsed.
            FindViewById<TextView>(Resource.Id.txt_estimated_time).Text = _gpsService.CurrentPathInfo.DurationInMinutes.ToString() + @"'";

            FindViewById<TextView>(Resource.Id.txt_path_lenght).Text = _gpsService.CurrentPathInfo.LengthInKm.ToString();

            FindViewById<TextView>(Resource.Id.txt_path_dz).Text = _gpsService.CurrentPathInfo.DifferenceInMeters.ToString();

            FindViewById<TextView>(Resource.Id.txt_path_title).Text = _gpsService.CurrentPathInfo.Name;

            // The info line is shown only when the geofence handler holds a non-empty description.
            if (_geofenceHandler.InfoDescription == string.Empty)
            {
                FindViewById(Resource.Id.waypoint_info).Visibility = ViewStates.Gone;
            }
            else
            {
                FindViewById(Resource.Id.waypoint_info).Visibility = ViewStates.Visible;
            }
            
            var stopBtn = FindViewById<Button>(Resource.Id.btn_stop);
            var startPauseButton = FindViewById<Button>(Resource.Id.btn_start);
            var startPathButton = FindViewById<Button>(Resource.Id.btn_start_path);
            var readyButton = FindViewById<ResponsiveButton>(Resource.Id.btnReady);
            var backButton = FindViewById<Button>(Resource.Id.btnBack);
            var ma2gpsBtn = FindViewById<Button>(Resource.Id.btnMa2gps);

            if (mapFragment.Map != null)
            {
                // With a map the start button stays disabled until OnLocationChanged receives a
                // first fix; without one, a zero distance lets the start check pass.
                startPathButton.Enabled = false;
            }
            else
            {
                _startDistance = 0;
            }

            // Starting needs _startDistance (in km) to be at most the minimum start distance;
            // otherwise the too-far dialog offers directions to the start.
            startPathButton.Click += delegate
            {
                if (_startDistance <= Constants.MIN_START_DISTANCE)
                {
                    // Opens an analytics session named after the path description; the
                    // leave-session dialog closes and flushes it.
                    Mint.StartSession(this);
                    Mint.LogEvent(string.Format("Inizio percorso {0}", _activePathService.ActivePath.Description));
                    CenterMap();
                    var stepIntent = new Intent (this, typeof(StepRilevaEAnnotaActivity));
                    // The first step screen receives the name of the path's starting waypoint as
                    // an extra.
                    stepIntent.PutExtra(Constants.INTENT_EXTRA_WPTNAME, _gpsService.GetStartingWaypointName());
                    StartActivity(stepIntent);
                    // Before any step is reached the footer shows the first step's second title
                    // with the number 1, the same text OnResume shows for step 0.
                    FindViewById<TextView>(Resource.Id.txt_path_desc).Text = _activePathService.ActivePath.ExtraInfo[0].Titolo2;
                    FindViewById<TextView>(Resource.Id.txt_step_description_number).Text = "1";
                }
                else
                {
                    ShowDialog(TOO_FAR_DIALOG);
                }
            };

            // The button's own text is the pause state: "PAUSA" means running, so a tap pauses;
            // any other text resumes or starts.
            startPauseButton.Click += delegate
            {
                if (startPauseButton.Text == @"PAUSA")
                {
                    startPauseButton.Text = @"START";
                    _activePathService.Pause();
                }
                else
                {
                    startPauseButton.Text = @"PAUSA";
                    // Start is only called when the service reports it is not running; otherwise
                    // only the label changes.
                    if (!_activePathService.IsRunning)
                    {
                        _activePathService.Start();
                    }
                }
            };

            // Stopping asks for confirmation and is only offered while a session is running; when
            // it is not running the tap does nothing.
            stopBtn.Click += delegate
            {
                if (_activePathService.IsRunning)
                {
                    ShowDialog(LEAVE_SESSION_DIALOG);     
                }
                
            };

            readyButton.Click += delegate
            {
                // The text is set by the CurrentPathIndex setter, so a path marked as unavailable
                // leads to the coming-soon dialog instead.
                if (readyButton.Text.Equals("INIZIA IL PERCORSO"))
                {
                    // An empty provider from InitializeLocationManager also fails this test and
                    // shows the no-GPS dialog.
                    if (!_locationProvider.Contains("gps"))
                    {
                        ShowDialog(NO_GPS_DIALOG);
                    }
                    else
                    {
                        ViewConfiguration = READY_TO_START;
                        // PathSelected persists the choice in the service, so OnResume and
                        // OnCreate restore READY_TO_START.
                        _activePathService.PathSelected = true;
                        CenterMap();
                    }
                }
                else
                {
                    ShowDialog(COMING_SOON_DIALOG);
                }
            };

            backButton.Click += delegate
            {
                // Same rules as OnBackPressed: no effect while browsing, confirm while running,
                // otherwise drop the selection.
                if (ViewConfiguration != INITIAL)
                {
                    if (_activePathService.IsRunning)
                    {
                        ShowDialog(LEAVE_SESSION_DIALOG);
                    }
                    else
                    {
                        _activePathService.PathSelected = false;
                        ViewConfiguration = INITIAL;
                    }
                }
            };

            ma2gpsBtn.Click += delegate
            {
                // Directions always go to the track data's first waypoint.
                var wpt = _gpsService.Data.Waypoints[0];

                // Invariant culture keeps the decimal point in the query, so 45.5 stays "45.5"
                // instead of "45,5" under an Italian locale.
                string latitude = wpt.Coordinate.Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture);
                
                string longitude = wpt.Coordinate.Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture);

                var destination = new Intent(Android.Content.Intent.ActionView,
                    Android.Net.Uri.Parse("http://maps.google.com/maps?daddr=" + latitude + "," + longitude));
                StartActivity(destination);
            };

            var nextPathBtn = FindViewById<Button>(Resource.Id.next_path);

            nextPathBtn.Click += delegate
            {
                // The setter wraps the index at both ends and redraws the map, so stepping past
                // the last path returns to the first.
                CurrentPathIndex++;
            };

            var prevPathBtn = FindViewById<Button>(Resource.Id.previous_path);

            prevPathBtn.Click += delegate
            {
                CurrentPathIndex--;
            };

            // The more-info button and the path info button both open the same description screen.
            var moreInfo = FindViewById<Button>(Resource.Id.btn_more_info);
            moreInfo.Click += delegate
            {
                StartActivity(typeof(PathDescriptionActivity));
            };

            var pathInfo = FindViewById<Button>(Resource.Id.info_desc);
            pathInfo.Click += delegate
            {
                StartActivity(typeof(PathDescriptionActivity));
            };

            var openPathList = FindViewById<Button>(Resource.Id.btnBack2gps);

            // This button opens RecordActivity; ViewConfiguration only changes its background
            // image between layouts.
            openPathList.Click += delegate
            {
                this.StartActivity(typeof(RecordActivity));
            };
        }

        /// <summary>
        /// Runs the session start on the UI thread: the screen stays on, the layout becomes MOVING,
        /// the toggle shows PAUSA and the monitor service is started.
        /// </summary>
        void OnStartHandler (object sender, EventArgs e)
        {
            RunOnUiThread(delegate {
                
                Resolver.Resolve<ILogger>().Debug(TAG,"Start handler");
                this.Window.AddFlags(WindowManagerFlags.KeepScreenOn);
                ViewConfiguration = MOVING;
                FindViewById<Button>(Resource.Id.btn_start).Text = "PAUSA";
                // Recreates the intent if the static field is null, so the service can still be
                // started.
                if (_monitorServiceIntent == null)
                {
                    _monitorServiceIntent = new Intent("com.albemex.CardioWalk.ActivePathMonitor");
                }
                this.StartService(_monitorServiceIntent);
                

                // A new session starts before any step, matching the step-0 text shown by
                // OnResume.
                _geofenceHandler.CurrentStepNo = 0;
            });            
        }

        /// <summary>
        /// Returns to browsing and removes the saved state so a completed session is not restored
        /// on the next launch.
        /// </summary>
        void OnCompleteHandler (object sender, EventArgs e)
        {
            ViewConfiguration = INITIAL;
            if (_fileStore.Exists(Constants.LAST_STATE_FILE_NAME))
            {
                _fileStore.DeleteFile(Constants.LAST_STATE_FILE_NAME);
            }
        }

        /// <summary>
        /// Clears keep-screen-on, returns to browsing, resets the step and deletes the saved
        /// session file, all on the UI thread.
        /// </summary>
        void OnStopHandler (object sender, EventArgs e)
        {            
            RunOnUiThread(delegate {
                
                this.Window.ClearFlags(WindowManagerFlags.KeepScreenOn);
                ViewConfiguration = INITIAL;
                _geofenceHandler.CurrentStepNo = 0;
                // Puts the distance back above the threshold so the next start again needs a fix
                // close to the path start before it is allowed.
                _startDistance = Constants.MIN_START_DISTANCE + 1; 
                var fileStore = Resolver.Resolve<IFileStore>();
                if (fileStore.Exists(Constants.LAST_STATE_FILE_NAME))
                {
                    fileStore.DeleteFile(Constants.LAST_STATE_FILE_NAME);
                }
            });
        }

        /// <summary>
        /// The geofence handler has already advanced CurrentStepNo when this fires; the step's
        /// first title is read at index CurrentStepNo - 1.
        /// </summary>
        void OnWayPointEnterHandler (object sender, EventArgs e)
        {
            RunOnUiThread(delegate {
                var textView = FindViewById<TextView>(Resource.Id.txt_path_desc);
                textView.Text = _activePathService.ActivePath.ExtraInfo[_geofenceHandler.CurrentStepNo - 1].Titolo1;
                FindViewById<TextView>(Resource.Id.txt_step_description_number).Text = _geofenceHandler.CurrentStepNo.ToString();
            });
        }

        /// <summary>
        /// Shows the info icon and the geofence handler's description; OnInfoPointExitHandler hides
        /// both again.
        /// </summary>
        void OnInfoPointEnterHandler (object sender, EventArgs e)
        {
            RunOnUiThread(delegate {                
                FindViewById(Resource.Id.icon_info).Visibility = ViewStates.Visible;
                FindViewById<TextView>(Resource.Id.waypoint_info).Visibility = ViewStates.Visible;
                FindViewById<TextView>(Resource.Id.waypoint_info).Text =_geofenceHandler.InfoDescription;
            });
        }
        void OnInfoPointExitHandler (object sender, EventArgs e)
        {
            RunOnUiThread(delegate {
                FindViewById(Resource.Id.icon_info).Visibility = ViewStates.Gone;
                FindViewById<TextView>(Resource.Id.waypoint_info).Visibility = ViewStates.Gone;
            });
        }

        void OnPathExitHandler(object sender, EventArgs e)
        {
            RunOnUiThread(delegate {
            });
        }

        /// <summary>
        /// Converts density-independent pixels to pixels; at a density of 2.0, 15 dp gives 30 px.
        /// </summary>
        private int DpToPixels(int dp)
        {
            // For the current display density.
            return (int)Android.Util.TypedValue.ApplyDimension(Android.Util.ComplexUnitType.Dip, dp, Resources.DisplayMetrics);
        }

        /// <summary>
        /// Subscriptions added here are removed in OnStop, so handlers only touch the views while
        /// the activity is visible and each one is attached only once.
        /// </summary>
        protected override void OnStart ()
        {
            base.OnStart ();
            
            Resolver.Resolve<ILogger>().Debug(TAG,"Register handler");
            
            _activePathService.OnComplete += OnCompleteHandler;
            _activePathService.OnStop += OnStopHandler;

            _geofenceHandler.OnWayPointEnter += OnWayPointEnterHandler;
            _geofenceHandler.OnPathExit += OnPathExitHandler;
            _geofenceHandler.OnInfoPointEnter += OnInfoPointEnterHandler;
            _geofenceHandler.OnInfoPointExit += OnInfoPointExitHandler;
        }

        /// <summary>
        /// Must detach exactly the handlers attached in OnStart; a missed one would keep calling
        /// into this activity after it stops.
        /// </summary>
        protected override void OnStop ()
        {
            base.OnStop ();

            Resolver.Resolve<ILogger>().Debug(TAG,"Unregister handler");

            _activePathService.OnComplete -= OnCompleteHandler;
            _activePathService.OnStop -= OnStopHandler;

            _geofenceHandler.OnWayPointEnter -= OnWayPointEnterHandler;
            _geofenceHandler.OnPathExit -= OnPathExitHandler;
            _geofenceHandler.OnInfoPointEnter -= OnInfoPointEnterHandler;
            _geofenceHandler.OnInfoPointExit -= OnInfoPointExitHandler;
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Refreshed every time so a provider the user enabled in settings, for example through
            // the no-GPS dialog, is picked up when the screen returns.
            InitializeLocationManager();

            // Same layout choice as OnCreate, repeated because the session may have started,
            // paused or stopped while this screen was hidden.
            if (_activePathService.ElapsedTime.TotalSeconds > 0 || _activePathService.IsRunning)
            {
                ViewConfiguration = MOVING;
                if (!_activePathService.IsRunning)
                {
                    FindViewById<Button>(Resource.Id.btn_start).Text = "START";
                }
            }
            else
            {
                if (_activePathService.PathSelected)
                {
                    ViewConfiguration = READY_TO_START;
                }
                else
                {
                    ViewConfiguration = INITIAL;
                }
            }
            // In MOVING the step title and number are rebuilt from the geofence handler, since
            // step events may have fired while the handlers were detached.
            if (ViewConfiguration == MOVING)
            {
                this.Window.AddFlags(WindowManagerFlags.KeepScreenOn);
                if (_geofenceHandler.CurrentStepNo > 0)
                {
                    var txtStepDescription = FindViewById<TextView>(Resource.Id.txt_path_desc);
                    txtStepDescription.Text = _activePathService.ActivePath.ExtraInfo[_geofenceHandler.CurrentStepNo - 1].Titolo1;
                    FindViewById<TextView>(Resource.Id.txt_step_description_number).Text = _geofenceHandler.CurrentStepNo.ToString();
                }
                else
                {
                    FindViewById<TextView>(Resource.Id.txt_path_desc).Text = _activePathService.ActivePath.ExtraInfo[0].Titolo2;
                    FindViewById<TextView>(Resource.Id.txt_step_description_number).Text = "1";
                }

                // Both null and empty descriptions hide the info line and icon here.
                if (_geofenceHandler.InfoDescription == string.Empty || _geofenceHandler.InfoDescription == null)
                {
                    FindViewById(Resource.Id.waypoint_info).Visibility = ViewStates.Gone;
                    FindViewById(Resource.Id.icon_info).Visibility = ViewStates.Gone;
                }
                else
                {
                    FindViewById(Resource.Id.waypoint_info).Visibility = ViewStates.Visible;
                    FindViewById(Resource.Id.icon_info).Visibility = ViewStates.Visible;
                }
            }
            else
            {
                    // Outside a session the description area shows the active path's description,
                    // replacing any step title.
                    FindViewById<TextView>(Resource.Id.txt_path_desc).Text  = _activePathService.ActivePath.Description;
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        /// <summary>
        /// Picks the first enabled provider that meets fine accuracy; _locationProvider becomes
        /// empty when none qualifies.
        /// </summary>
        private void InitializeLocationManager()
        {
            _locationManager = (LocationManager)GetSystemService(LocationService);
            Criteria criteriaForLocationService = new Criteria
            {
                Accuracy = Accuracy.Fine
            };
            // Passing true restricts the list to enabled providers, so a disabled GPS gives an
            // empty list.
            IList<string> acceptableLocationProviders = _locationManager.GetProviders(criteriaForLocationService, true);

            if (acceptableLocationProviders.Any())
            {
                _locationProvider = acceptableLocationProviders.First();
            }
            else
            {
                _locationProvider = string.Empty;
            }
        }

        /// <summary>
        /// Each fix enables the start button, is passed to the active-path service for annotation
        /// and, while the user is still too far, updates the distance to the first waypoint.
        /// </summary>
        public void OnLocationChanged(GeoLocation location)
        {
            var startPathBtn = FindViewById<Button>(Resource.Id.btn_start_path);
            startPathBtn.Enabled = true;
            _currentLocation = location;
            // Every fix is handed over; the service decides whether the distance moved is long
            // enough to record.
            _activePathService.AnnotateIfLongerDistance (new Geo.Coordinate (_currentLocation.Coordinates.Latitude, _currentLocation.Coordinates.Longitude));
            // Once a fix falls within the minimum start distance the value stops being updated, so
            // it stays below the threshold until OnStopHandler resets it.
            if(_startDistance > Constants.MIN_START_DISTANCE)
            {
                // Distance from the current fix to the first waypoint, converted to kilometres to
                // compare with the minimum start distance.
                _startDistance = new Geo.Geometries.Point(_currentLocation.Coordinates.Latitude, _currentLocation.Coordinates.Longitude).Coordinate.CalculateDistance(_gpsService.Data.Waypoints[0]).ConvertTo (DistanceUnit.Kilometer).Value;
        	}
        }

        /// <summary>
        /// Location errors are only logged; the screen state does not change.
        /// </summary>
        public void OnLocationError(LocationError error)
        {
            Resolver.Resolve<ILogger>().Error(TAG, "OnLocationError: {0}", error.ToString());
        }

        /// <summary>
        /// The loop polls every second and only pushes a value while running, so a paused timer
        /// keeps its last text. It ends once the activity is destroyed.
        /// </summary>
        private async void updateElapsedTime()
        {
                while(!IsDestroyed)
                {
                    await Task.Delay(1000);
                    // The text is only pushed while running, so a paused session keeps its last
                    // displayed time.
                    if (_activePathService.IsRunning)
                    {
                        ElapsedTime = _activePathService.ElapsedTime;
                    }
                }
        }

        /// <summary>
        /// The getter reads the service directly; the setter stores nothing and only updates the
        /// on-screen time.
        /// </summary>
        public TimeSpan ElapsedTime
        {
            get { return _activePathService.ElapsedTime; } 

            set { UpdateTimerThread(value);}
        }

        /// <summary>
        /// Formats the time as hours, minutes and seconds, each padded to two digits: 1 h 5 min 7 s
        /// becomes "01 : 05 : 07". The text view is written on the UI thread.
        /// </summary>
        private void UpdateTimerThread(TimeSpan elapsedTime)
        {
            // The text is updated only when the value passed in differs from what the service
            // reports at this moment.
            if (elapsedTime != _activePathService.ElapsedTime)
            {
                string timeString = string.Empty;
                if(elapsedTime.Hours < 10)
                {
                    timeString = "0";
                }
                timeString = timeString  +  elapsedTime.Hours + " : ";

                if (elapsedTime.Minutes < 10)
                {
                    timeString += "0";
                }
                timeString = timeString + elapsedTime.Minutes + " : ";
                if (elapsedTime.Seconds < 10)
                {
                    timeString += "0";
                }
                timeString += elapsedTime.Seconds;

                RunOnUiThread(delegate
                {
                    FindViewById<TextView>(Resource.Id.txt_actual_time).Text = timeString;
                });
                
            }    
        }

        public override void OnBackPressed()
        {
            // While browsing, back leaves the activity; in other layouts it either asks to abandon
            // a running session or clears the selection and returns to browsing.
            if (ViewConfiguration != INITIAL)
            {
                if (_activePathService.IsRunning)
                {
                    ShowDialog(LEAVE_SESSION_DIALOG);
                }
                else
                {
                    _activePathService.PathSelected = false;
                    ViewConfiguration = INITIAL;
                }
            }
            else
            {
                base.OnBackPressed();
            }
        }
        
        /// <summary>
        /// Any GPS event routed here shows the no-GPS dialog.
        /// </summary>
        public void StartGps(GpsEvent e)
        {
            ShowDialog(NO_GPS_DIALOG);
        }

        /// <summary>
        /// Builds the dialog for an id passed to ShowDialog; Android keeps the dialog it returns
        /// and reuses it for later calls with the same id. Unknown ids return null.
        /// </summary>
        protected override Dialog OnCreateDialog(int id)
        {
            switch (id)
            {
                case NO_GPS_DIALOG:
                    var alertDialogNoGps = new AlertDialog.Builder(this).Create();
                    alertDialogNoGps.SetTitle(@"Il tuo gps non è attivo!");
                    alertDialogNoGps.SetMessage("Questa applicazione ha bisogno del Gps per funzionare correttamente!");
                    alertDialogNoGps.SetButton("Attiva gps", (sender, e) => 
                        { 
                            // Opens the system location settings; OnResume re-reads the providers
                            // when the user comes back.
                            StartActivityForResult(new Intent (Android.Provider.Settings.ActionLocationSourceSettings),0);
                            alertDialogNoGps.Dismiss();
                        
                        });
                    alertDialogNoGps.SetButton2("Esci", (sender, e) =>
                        {
                            alertDialogNoGps.Dismiss();
                        });
            
                    return alertDialogNoGps;
                case TOO_FAR_DIALOG:
                    var alertDialogTooFar = new AlertDialog.Builder(this).Create();
                    alertDialogTooFar.SetTitle(@"Sei troppo lontano!");
                    alertDialogTooFar.SetMessage("Sei troppo lontano dall'inizio del percorso");
                    // Opens directions to the first waypoint with invariant-culture coordinates,
                    // as the directions button does.
                    alertDialogTooFar.SetButton("Portami all'inizio", (sender, e) =>
                    {
                        string latitude = _gpsService.Data.Waypoints[0].Coordinate.Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        
                        string longitude = _gpsService.Data.Waypoints[0].Coordinate.Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        
                        var destination = new Intent(Android.Content.Intent.ActionView,
                            Android.Net.Uri.Parse("http://maps.google.com/maps?daddr=" + latitude + "," + longitude));
                        StartActivity(destination);
                        
                        alertDialogTooFar.Dismiss();
                    });
                    alertDialogTooFar.SetButton2("Annulla", (sender, e) =>
                        {
                            alertDialogTooFar.Dismiss();
                        });
                    
                    return alertDialogTooFar;
                    
                case LEAVE_SESSION_DIALOG:
                    var alertDialogLeaveSession = new AlertDialog.Builder(this).Create();
                    alertDialogLeaveSession.SetTitle(@"Vuoi abbandonare la sessione corrente?");
                    alertDialogLeaveSession.SetMessage("In questo modo la sessione verrà ritenuta non valida e tutti i dati legati ad essa verranno persi");
                    alertDialogLeaveSession.SetButton("Conferma", (sender, e) =>
                    {
                        // Confirming stops the session, stops the monitor service and closes and
                        // flushes the analytics session, but only if a session is running when the
                        // button is pressed.
                        if (_activePathService.IsRunning)
                        {
                            _activePathService.Stop();

                            var monitorIntent = new Intent(this, typeof(ActivePathMonitor));
                            StopService(monitorIntent);
                            Mint.CloseSession(this);
                            Mint.Flush();
                        }
                        alertDialogLeaveSession.Dismiss();
                    });
                    alertDialogLeaveSession.SetButton2("Annulla", (sender, e) =>
                    {
                        alertDialogLeaveSession.Dismiss();
                    });
                    
                    return alertDialogLeaveSession;
                case COMING_SOON_DIALOG:
                    var alertDialogComingSoon = new AlertDialog.Builder(this).Create();
                    // The message is shown in a web view so the notice can include a link.
                    Android.Webkit.WebView view = new Android.Webkit.WebView(this);
                    view.LoadData(@"<p>il percorso selezionato sara' presto disponibile.</p> <p> Per rimanere aggiornati <a href=""http://www.trailinfo.example""> www.trailinfo.example</a></p>", @"text/html", @"utf-8");
                    alertDialogComingSoon.SetTitle(@"Percorso non disponibile!");
                    alertDialogComingSoon.SetView(view);
                    alertDialogComingSoon.SetButton("OK", (sender, e) =>
                    {
                        alertDialogComingSoon.Dismiss();
                    });
                    
                    return alertDialogComingSoon;
            }
            
            return null;
            
        }

        /// <summary>
        /// Draws a 60 by 60 px dark-blue disc with the step number in white. Radius and text size
        /// are both 30, and the text baseline is at 45, so the digits sit roughly centered.
        /// </summary>
        public BitmapDescriptor CreateStepIcon(string stepName)
        {
            int px = 30;

            Bitmap circle = Bitmap.CreateBitmap(2 * px , 2 * px , Bitmap.Config.Argb8888);
           
            Canvas canvas = new Canvas(circle);
            Paint paint = new Paint();
            paint.Color = Color.Rgb(4, 72, 98);
            canvas.DrawCircle(px,px,px,paint);
            
            Paint text = new Paint();
            text.TextSize = px;
            text.Color = Color.White;
            text.TextAlign = Paint.Align.Center;
           
            // Step numbers from the service start at 0, so the first waypoint is labelled "1"; the
            // name must match a waypoint in the service.
            var number = _gpsService.GetWaypointByName(stepName).StepNumber + 1;
            
            canvas.DrawText(number.ToString(),px, (px*3)/2,text);

            return BitmapDescriptorFactory.FromBitmap (circle);
        }

        /// <summary>
        /// Draws a plain 40 by 40 px disc of radius 20 in the same blue as the footer, used for
        /// every POI marker.
        /// </summary>
        public BitmapDescriptor CreatePOIIcon()
        {
            int px = 20;
            Bitmap circle = Bitmap.CreateBitmap(2 * px , 2 * px , Bitmap.Config.Argb8888);
            
            Canvas canvas = new Canvas(circle);
            Paint paint = new Paint();
            paint.Color = Color.Rgb(0, 158, 226);
            canvas.DrawCircle(px,px,px,paint);
            return BitmapDescriptorFactory.FromBitmap(circle);
        }

        /// <summary>
        /// Static, so it is shared across instances and persists between activity creations. It
        /// starts just above the minimum start distance so starting is blocked until a close enough
        /// fix arrives.
        /// </summary>
        static double _startDistance = Constants.MIN_START_DISTANCE + 1;  
    }
}
