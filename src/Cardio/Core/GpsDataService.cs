/*
 * Loads the list of paths from the Paths.json asset and, when one is selected, loads its GPX asset
 * twice: as raw XML waypoints in XmlFile and as parsed tracks of fixes in Data. Selecting a path
 * by name sets CurrentPathInfo, whose setter performs the GPX load, and then fills missing length,
 * duration and elevation figures from Data into the shared PathInfo. The queries snap coordinates
 * to the track (GetNearest), measure along it (GetDistanceFromTo) and find waypoints by name or
 * proximity; they all read XmlFile or Data, so a path must have been selected and loaded first.
 */
using System;
using Geo;
using Geo.Gps.IO;
using Geo.Gps;
using Geo.Gps.Serialization;
using Geo.Gps.Serialization.Xml.Gpx.Gpx11;
using Geo.Measure;
using System.Xml.Serialization;
using AD.Exceptions;
using AD;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Xml;


namespace Cardio.Core
{
	public class GpsDataService: IGpsDataService
	{
	    const string TAG = "GpsDataService";
	    const string DATA_ASSET_NAME = "Paths.json";

		/// <summary>
		/// Reads and deserializes the whole asset at construction; the StreamReader disposes the
		/// asset stream when done. No path is selected yet, so Data and XmlFile stay null until
		/// SelectPathByName.
		/// </summary>
		public GpsDataService ( ILogger logger, IJsonConverter serializer, IFileStore fileStore )
		{
            _logger = logger;
			
            var streamData = fileStore.OpenReadFromAssets ( DATA_ASSET_NAME );

			using ( var reader = new StreamReader ( streamData ) )
				this.AvailablePaths = serializer.DeserializeObject<List<PathInfo>> ( reader.ReadToEnd () );
		}

		/// <summary>
		/// Written by GetNearest each time a closer fix is found and compared with the numbers of
		/// later fixes in the same walk.
		/// </summary>
		int maxFixNo;
	    GpsData _gpsData;
        GpxFile _xmlFile;
        List<PathInfo> _availablePaths;
        AD.ILogger _logger;
        int _lastWpNo;

        /// <summary>
        /// 1-based waypoint number below which GetNearestWaypoint never settles; set from outside
        /// and read only there.
        /// </summary>
        public int LastWpNo {

            get{ 

                return _lastWpNo;
            }

            set{

                _lastWpNo = value;
            }
        }

		int _currentPathIndex;
		PathInfo _currentPathInfo;

		public Geo.Gps.GpsData Data 
		{
		    get { return _gpsData; }
            private set { _gpsData = value; }
		}
		
		public Geo.Gps.Serialization.Xml.Gpx.Gpx11.GpxFile XmlFile
		{
            get { return _xmlFile; }
            private set{ _xmlFile = value; }
		}

        public List<PathInfo> AvailablePaths
		{
            get { return _availablePaths; }
            private set{ _availablePaths = value; }
		}

		public int CurrentPathIndex
		{ 
			get { 
				return _currentPathIndex;
			} 

			private set { 
				_currentPathIndex = value;
			}
		}

		public PathInfo CurrentPathInfo
		{ 
			get { 
				return _currentPathInfo;
			}

			// Assigning this loads the named GPX asset, replacing XmlFile and Data; the bool
			// result is dropped, so if the load throws, Data keeps its previous value (null before
			// the first load) and the failure is only logged.
			private set { 
				_currentPathInfo = value;
				LoadGpxFromAsset ( _currentPathInfo.GpxFile );
			}
		}

        /// <summary>
        /// Matches names exactly and stops at the first hit; with no hit CurrentPathInfo, Data and
        /// XmlFile keep the previous path.
        /// </summary>
        public void SelectPathByName ( string name )
		{ 
			var index = 0;
			// -1 remains only when no path matches.
			CurrentPathIndex = -1;

			foreach ( var path in AvailablePaths ) {
				if ( path.Name == name ) { 
					CurrentPathIndex = index;
					// Must come before the three figures below: this assignment loads the GPX
					// whose Data they read.
					CurrentPathInfo = path;

					// -1 means not yet known; the value is computed once and written into the
					// PathInfo held in AvailablePaths, so later selections of the same path skip
					// the work.
					if ( path.LengthInKm == -1 )
						path.LengthInKm = _GetLengthInKm ();
					
					if ( path.DurationInMinutes == -1 )
						path.DurationInMinutes = _GetDurationInMinutes ();

					if ( path.DifferenceInMeters == -1 )
						path.DifferenceInMeters = _GetDifferenceInMeters ();

					break;
				}

				index++;
			}
		}

		/// <summary>
		/// Returns the name of the first waypoint typed "start", or null when there is none.
		/// </summary>
		public string GetStartingWaypointName ()
		{ 
			foreach ( GpxWaypoint wpt in XmlFile.wpt ) { 
				if ( wpt.type == "start" ) { 
					return wpt.name;
				}
			}

			return null;
		}

        /// <summary>
        /// stepno counts the "step" and "end" waypoints up to and including the current one, so for
        /// waypoints start, info, step, step named X, X gets stepno 2 and ExtraInfo[2]; anything
        /// before the first step gets 0. The first name match wins; null if no waypoint has that
        /// name.
        /// </summary>
        public WaypointInfo GetWaypointByName( string name )
		{ 
			int stepno = 0;
			int index = 0;
            while (index < XmlFile.wpt.Length) 
			{ 
                GpxWaypoint wpt = XmlFile.wpt[index];
				if ( wpt.type == "step" || wpt.type == "end" ) { 
					stepno++;
				}

				if ( wpt.name == name ) { 
					//found waypoint

					//get info
					var info = CurrentPathInfo.ExtraInfo [ stepno ];

					//calculate km between here and next step
					if ( wpt.type != "end" ) { 
						// Only a following step or end counts as the next stop; info waypoints in
						// between are skipped, and with none left the distance is not written.
						GpxWaypoint nextWpt = null;

	                    for (int i = index + 1; i < XmlFile.wpt.Length; i++) 
						{ 
							if ( XmlFile.wpt[i].type == "step" ||
								XmlFile.wpt[i].type == "end" ) { 
								nextWpt = XmlFile.wpt [i];
								break;
							}
						}

						if ( nextWpt != null ) { 
							// Both waypoints are snapped to track fixes, so the distance is
							// measured along the track rather than in a straight line.
							var fixThis = GetNearest ( new Coordinate ( (double) wpt.lat, (double) wpt.lon ) );
							var fixNext = GetNearest ( new Coordinate ( (double) nextWpt.lat, (double) nextWpt.lon ) );

							var d = GetDistanceFromTo ( fixThis, fixNext );
                            // Stored in metres; a null distance becomes 0.
                            info.DistanzaDaPercorrere = (d != null) ? d.Value.ConvertTo (DistanceUnit.M).Value : new Distance(0).ConvertTo(DistanceUnit.M).Value; 
						}
					}

					//return final structure with stepnumber from 0
                    return new WaypointInfo { StepNumber = stepno, Waypoint = wpt, Info = info };
				    
				} 

			    index++;
			}

		    return null;
		}

		/// <summary>
		/// Sums the gaps between consecutive fixes across every segment and track, including the
		/// jump from one segment's last fix to the next one's first; starting previous at the first
		/// fix makes the first term zero. Rounded to one decimal: 1234 m gives 1.2. Needs at least
		/// one fix in the first segment of the first track.
		/// </summary>
		double _GetLengthInKm ()
		{
			var aggregate = new Distance ( 0 );
			var previous = Data.Tracks [ 0 ].Segments [ 0 ].Fixes [ 0 ];
			foreach ( var track in Data.Tracks ) {
				foreach ( var segment in track.Segments ) {
					foreach ( var fix in segment.Fixes ) {
						aggregate += fix.CalculateDistance ( previous );
						previous = fix;
					}
				}
			}

			return System.Math.Round ( aggregate.ConvertTo ( DistanceUnit.KM ).Value, 1 );
		}

		/// <summary>
		/// Whole minutes from the first to the last fix by their UTC times; the cast truncates, so
		/// 95.9 minutes gives 95.
		/// </summary>
		int _GetDurationInMinutes ()
		{
			var firstFix = Data.Tracks [ 0 ].Segments [ 0 ].Fixes [ 0 ];
			var lastTrack = Data.Tracks [ Data.Tracks.Count - 1 ];
			var lastSegment = lastTrack.Segments [ lastTrack.Segments.Count - 1 ];
			var lastFix = lastSegment.Fixes [ lastSegment.Fixes.Count - 1 ];

			var difference = lastFix.TimeUtc - firstFix.TimeUtc;
			return (int) difference.TotalMinutes;
		}

		/// <summary>
		/// Elevation range over every fix, max minus min; any elevation inside ±10000 beats the
		/// starting values, and with no fixes the result is -20000. Each coordinate must implement
		/// Is3D or the cast throws InvalidCastException.
		/// </summary>
		double _GetDifferenceInMeters ()
		{ 
			var min = 10000.0;
			var max = -10000.0;

			foreach ( var track in Data.Tracks )
				foreach ( var segment in track.Segments )
					foreach ( var fix in segment.Fixes )
					{
						var el = ( (Geo.Abstractions.Interfaces.Is3D) fix.Coordinate ).Elevation;

						if ( el < min ) min = el;
						if ( el > max ) max = el;
					}

			return max - min;
		}

        /// <summary>
        /// Walks fixes in track order: the first fix equal to from starts the count, each later fix
        /// adds its gap to the one before, and the first fix equal to to ends it. Because to is
        /// tested after from on the same fix, from equal to to gives 0; a to met before from also
        /// gives 0; a to never met gives the total from from to the end of the track.
        /// </summary>
        public Distance? GetDistanceFromTo ( Geo.Abstractions.Interfaces.IPosition from, Geo.Abstractions.Interfaces.IPosition to )
		{ 
			var dist = new Distance ( 0 );
			var found = false;

			// Never used in a sum: found turns true on a real fix, which then becomes previous
			// before the first addition.
			var previous = new Fix ( 0, 0, DateTime.Now );
			foreach ( var track in Data.Tracks ) 
				foreach ( var segment in track.Segments ) 
					foreach ( var fix in segment.Fixes ) 
					{ 
						if ( !found && fix.Equals ( from ) )
							found = true;
						else if ( found )
							dist += fix.CalculateDistance ( previous );

						if ( fix.Equals ( to ) )
							return dist;
						
						previous = fix;
					}

			return dist;
		}

		/// <summary>
		/// Gets the nearest.
		/// </summary>
		/// <returns>The nearest.</returns>
		/// <param name="coords">Coords.</param>
		public Fix GetNearest ( Coordinate coords )
		{ 
			// Stops at the first fix farther than the best so far, so the result is the first
			// local minimum in track order rather than the global one: distances 50, 30, 20, 25, 5
			// return the third fix. Equal distances neither replace nor stop. With no fixes the
			// loop never runs and info.Fix is returned as created.
			var info = new FixAnnotation ();

			var fixno = 0;
			foreach ( var track in Data.Tracks )
				foreach ( var segment in track.Segments )
					foreach ( var fix in segment.Fixes ) {
						// 1-based and runs across all tracks and segments.
						fixno++;


                        var dist = fix.CalculateDistance ( coords );

						//the two cases: nearest undefined, nearest found 
						if ( !info.Distance.HasValue || dist < info.Distance.Value ) {
							info.Fix = fix;
							info.Distance = dist;
							info.FixNo = fixno;
                            maxFixNo = fixno;

							Splunk.Mint.Mint.LogEvent ( string.Format ( "found nearest -- nearest.Distance: {0}, fixno: {1}", info.Distance.Value.ConvertTo ( DistanceUnit.M ).Value, fixno ) );

							continue;
						}

						if (info != null && info.Distance != null )
						if ( dist > info.Distance && fixno > maxFixNo ) {
							Splunk.Mint.Mint.LogEvent ( string.Format ( "retuning nearest: distance: {0}, fixno: {1}, maxFixNo: {2}", dist.ConvertTo ( DistanceUnit.M ).Value, fixno, maxFixNo) );
							return info.Fix;
						} 
					}

			return info.Fix;
		}

        public void RollbackNearestWaypoint()
        {
        }
		
		/// <summary>
		/// Same greedy walk as GetNearest over every waypoint in XmlFile, of any type: with
		/// LastWpNo 0, distances 100, 40, 60 return the second waypoint with WpNo 2. Waypoints
		/// numbered below LastWpNo always replace the candidate, so with LastWpNo 3 the candidate
		/// is waypoint 2 when waypoint 3 is reached. Returns null only when there are no waypoints.
		/// </summary>
		public WptDistance GetNearestWaypoint(Coordinate coordinate)
        {
			WptDistance wptinfo = null;

			var wpno = 0;
			foreach ( var wpt in XmlFile.wpt ) {
				wpno++;
				var dist = wpt.CalculateDistance ( coordinate );

                _logger.Debug("DBG1", "GetNearestWaypoint: Evaluate WPT {0} ({1}), wpno: {2}", wpt.name, wpt.type, wpno);
                //the two cases: nearest undefined, nearest found 
				if ( wptinfo == null || dist < wptinfo.Distance || wpno < _lastWpNo) {
					wptinfo = new WptDistance {
						Distance = dist,
						WayPoint = wpt,
						WpNo = wpno
					};
					continue;
				}

				//if distance from actual position to nearest wpt is again 
				//increasing and actual point is farther than nearest step
				//return nearest step
                if (wptinfo != null && dist > wptinfo.Distance )
				{
					return wptinfo;
				} 
			}

            _logger.Debug("DBG1", "GetNearestWaypoint: End Cycle");
            return wptinfo;
		}

		/// <summary>
		/// Parses one asset twice from the same stream, rewound to 0 before each pass:
		/// XmlSerializer fills XmlFile with the raw GPX (waypoint names and types), then
		/// Gpx11Serializer fills Data with tracks and fixes. Returns true when the track pass
		/// completes; any exception outside the first pass is logged and gives false.
		/// </summary>
		bool LoadGpxFromAsset ( string gpxFileName )
		{	
            // The store comes from the static Resolver, not from the constructor's argument.
            var fileStore = Resolver.Resolve<IFileStore>();

			try
			{
                using var stream = fileStore.OpenReadFromAssets(gpxFileName);

                _logger.Debug(TAG, "Opened {0}", gpxFileName);

		        var serializer = new Gpx11Serializer();
			    var wrapper = new StreamWrapper(stream);
                wrapper.Position = 0;
                try
                {
                    // CloseInput = false keeps the stream open after the reader is disposed, so it
                    // can be rewound for the second pass.
                    using (XmlReader reader = XmlReader.Create(wrapper, new XmlReaderSettings { CloseInput = false }))
                    {
                        /* Pass the reader to XmlSerializer */
                        XmlFile = (GpxFile)new XmlSerializer(typeof(GpxFile)).Deserialize(reader);   
                    }
                }
                catch (XmlException ex)
                {
                    // An XmlException is logged and swallowed here: XmlFile keeps its previous
                    // value and the track pass still runs.
                    _logger.Exception(TAG, ex, "Error deserializing gpx file");
                }
                wrapper.Position = 0;
                
                Data = serializer.DeSerialize ( wrapper );
                _logger.Debug(TAG, "Deserialized {0} as gpx11", gpxFileName);
                
                return true;
			}
			catch ( Exception e )
			{
                _logger.Exception(TAG, e, "In loading gpx file {0}: {1}", gpxFileName, e.ToLongString());

				return false;
			}
		}
	}
}
