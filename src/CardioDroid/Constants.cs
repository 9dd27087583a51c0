/*
 * Shared values: waypoint and info radii in meters, keys for intent extras passed between
 * activities and the monitor service, a file name for saved session state, and other settings.
 */
namespace CardioDroid
{
	public static class Constants
	{
		public const float WP_RADIUS_METERS = 15;
		public const float INFO_RADIUS_METERS = 20;
		public const string DEFAULT_PATH_NAME = "Caslano";
		public const string CARDIO_MAIL = "contact@heartclinic.example";
		public const string INTENT_EXTRA_WPTNAME = "WPTName";
		public const string INTENT_EXTRA_CARDIO = "CardioBeat";
		public const string INTENT_EXTRA_LAT = "POILat";
		public const string INTENT_EXTRA_LON = "POILng";
		public const string INTENT_EXTRA_COME_FARE_LAYOUT = "layoutId";
		public const string INTENT_EXTRA_INFO_VIEW_CONFIG = "viewConfig";
		public const int CONNECTION_FAILURE_RESOLUTION_REQUEST = 9000;
		public const long CONNECTION_TIME_OUT_MS = 100;
		public const string LAST_STATE_FILE_NAME = "session_state.dat";
		/// <summary>
		/// Static fields rather than constants, so they can be changed at runtime; the const
		/// members above are inlined into callers.
		/// </summary>
		public static float ZOOM = 21;
		public static double MIN_START_DISTANCE = 0.03;
		public static string API_LOCATIONS = @"/cardiowalkcms/locations";
	}
}
