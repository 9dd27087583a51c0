/*
 * Shared settings for the path code: step and info radii that fixes are tested against, intent
 * extra keys, map and connection values, a service route and the name of the saved session state
 * file. Const members are fixed, while the static fields can change at run time.
 */
namespace Cardio.Core
{
	public static class Constants
	{
		/// <summary>
		/// A fix at most 25 m from a step or end waypoint enters it; info points use the wider 30 m
		/// below.
		/// </summary>
		public const float WP_RADIUS_METERS = 25f;
		public const float INFO_RADIUS_METERS = 30f;
		public const string DEFAULT_PATH_NAME = "Caslano";
		public const string CARDIO_MAIL = "contact@route-team.example";

		// Segnalino Info 
		public const string INTENT_EXTRA_WPTNAME = "WPTName";
		public const string INTENT_EXTRA_CARDIO = "CardioBeat";
		public const string INTENT_EXTRA_LAT = "POILat";
		public const string INTENT_EXTRA_LON = "POILng";
		public const string INTENT_EXTRA_COME_FARE_LAYOUT = "layoutId";
		public const string INTENT_EXTRA_INFO_VIEW_CONFIG = "viewConfig";

		// Map
		public static float ZOOM = 21f;
		public static double MIN_START_DISTANCE = 0.03;
		public const int CONNECTION_FAILURE_RESOLUTION_REQUEST = 9000;
		public const long CONNECTION_TIME_OUT_MS = 100;

		// Services
		public static string API_LOCATIONS = "/cardiowalkcms/locations";

		// Path service
		public const string LAST_STATE_FILE_NAME = "session_state.dat";
	}
}
