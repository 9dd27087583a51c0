/*
 * Fetches the points of interest for the current path from a paged REST API and keeps them as POI
 * objects. MakeClientRequest builds the URL from the selected path's slug, requests each page in
 * turn through the caching API client and appends its results to Data; when the last page arrives,
 * the callback gets the whole list. ParseData reuses Data when it was loaded for the current
 * path's slug and refetches otherwise. All state is static, so every instance shares one list, one
 * client and one slug.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using AD;
using AD.Plugins.Network;
using AD.Plugins.Network.Rest;
using Geo;

namespace Cardio.Core
{
    public class POIServerConfig: ServerConfigBase
    {

        /// <summary>
        /// Fixed plain-HTTP endpoint on port 80.
        /// </summary>
        public POIServerConfig() : base()
        {
            Protocol = HttpProtocol.Http;
            Server = "poi.example";
            Port = 80;
        }
    }

    public class RawPOI
    {
        public RawPOI() { }
        public string title { get; set; }
        /// <summary>
        /// Holds "lat,lon" as text; POI's constructor splits it at the comma.
        /// </summary>
        public string coordinate { get; set; }
        public string address { get; set; }
        public string orari { get; set; }
        public string description { get; set; }
        public string category { get; set; }
        public string phone_number { get; set; }
        public string mail { get; set; }
        public string web_site { get; set; }
        public string updated { get; set; }
    }

    /// <summary>
    /// Inside namespace Cardio.Core this class takes precedence over any RestResponse brought in by
    /// a using directive. A non-null next is the following page's URL, which successAction requests
    /// through ToString.
    /// </summary>
    public class RestResponse
    {
        public RestResponse() { }
        public int count { get; set; }
        public object next { get; set; }
        public object previous { get; set; }
        public List<RawPOI> results { get; set; }
    }


    public class POI
    {
        /// <summary>
        /// Parses coordinate with the invariant culture, so "45.5,9.2" gives latitude 45.5 and
        /// longitude 9.2 on any device locale; a value without a comma throws
        /// IndexOutOfRangeException, and a third part is ignored.
        /// </summary>
        public POI(RawPOI rawData) {
            Title = rawData.title;
            Address = rawData.address;
            var lat = Convert.ToDouble(rawData.coordinate.Split(',')[0], CultureInfo.InvariantCulture);
            var lon = Convert.ToDouble(rawData.coordinate.Split(',')[1], CultureInfo.InvariantCulture);
            Position = new Coordinate(lat, lon);
            Category = rawData.category;
            PhoneNumber = rawData.phone_number;
            Description = rawData.description;
            Mail = rawData.mail;
            WebSite = rawData.web_site;
            Orari = rawData.orari;
        }

        /// <summary>
        /// Used for the error record built in TryGetPOIByCoords.
        /// </summary>
        public POI() { }

        public string Title { get; set; }
        public string Address { get; set; }
        public Coordinate Position { get; set; }
        public string Category { get; set; }
        public string PhoneNumber { get; set; }
        public string Mail { get; set; }
        public string WebSite { get; set; }
        public string Description { get; set; }
        public string Orari { get; set; }

    }

    public class POIDataService : IPOIDataService
    {
        private const string TAG = "POI_SERVICE";

        /// <summary>
        /// Static: a new instance replaces the client, logger and path service for all instances,
        /// and Data, DataLoaded and CurrentSlug are shared.
        /// </summary>
        private static IApiClient _client;
        private static IGpsDataService _gpsDataService;
        private static List<POI> _data;
        private static ILogger _logger;
        private static bool _dataLoaded;
        private static string _currentSlug;

        public POIDataService(IApiClient client, ILogger logger, IGpsDataService gpsDataService)
        {
            _client = client;
            _logger = logger;
            _gpsDataService = gpsDataService;
            CurrentPositionString = string.Empty;
        }

        public List<POI> Data
        {
            get
            {
                return _data;
            }
            private set
            {
                _data = value;
            }
        }

        public string CurrentPositionString { get; set; }

        public bool DataLoaded
        {
            get
            {
                return _dataLoaded;
            }
            private set
            {
                _dataLoaded = value;
            }
        }

        public string CurrentSlug
        {
            get
            {
                return _currentSlug;
            }
            private set
            {
                _currentSlug = value;
            }
        }

        /// <summary>
        /// Appends without clearing, so pages accumulate, and Data must already exist. DataLoaded
        /// turns true for any response with a results list, even an empty one, and stays unchanged
        /// for a null response or list.
        /// </summary>
        private void PutCleanData(RestResponse response)
        {
            if (response != null && response.results != null)
            {
                foreach (var raw in response.results)
                {
                    _logger.Debug(TAG, "Copy Data");
                    Data.Add(new POI(raw));
                }
                DataLoaded = true;
            }
        }

        public void MakeClientRequest(Action<List<POI>> successCallback)
        {
            // A loaded list is emptied before refetching. When nothing is loaded, Data is empty or
            // null, because items are only added together with DataLoaded = true, so it only needs
            // creating.
            if (DataLoaded)
                FlushData();
            else if (Data == null)
                Data = new List<POI>();

            // The handler calls getDataFromFile with the fileName passed alongside it.
            Action<Exception, Func<string, RestResponse>, string> errorAction =
                (error, getDataFromFile, fileName) =>
                {
                    // On failure the cached file is tried, unless earlier pages are already in
                    // Data: the cache then holds the last of them, and the callback gets those pages.
                    // If the cache gives nothing too, only the error is logged and the callback is
                    // never called.
                    if (!DataLoaded)
                        PutCleanData(getDataFromFile(fileName));
                    if (!DataLoaded)
                    {
                        _logger.Exception(TAG, error, "NO DATA AVAILABLE!!!");
                    }
                    else
                        successCallback(Data);
                };
            // Declared as null first so the lambda can name itself, because C# forbids using a
            // local in its own initializer and each page's handler must request the next page with
            // the same handler.
            Action<RestResponse> successAction = null;
            successAction =
                (response) =>
                {
                    _logger.Debug(TAG, "Success");
                    // The slug is read from the current path when each page arrives, and ParseData
                    // later compares it with the current path to decide on reuse.
                    CurrentSlug = _gpsDataService.CurrentPathInfo.Slug;
                    PutCleanData(response);
                    // Three pages give three appends and one callback, after the third; every page
                    // passes the same cache name, POI.dat.
                    if (response.next != null)
                        _client.MakeFileCacheableRequest(
                            Priority.Internet,
                            response.next.ToString(),
                            "POI.dat",
                            successAction,
                            errorAction);
                    else
                        successCallback(Data);
                };

            // Slug "x" and position "45.5,9.2" give BaseAddress + API_LOCATIONS +
            // "?slug=x&coords=45.5,9.2"; with the empty default, the coords part is left off.
            var url = _client.ServerConfig.BaseAddress +
                                    Constants.API_LOCATIONS +
                                    "?slug=" + _gpsDataService.CurrentPathInfo.Slug;
            if (CurrentPositionString != string.Empty)
                url += "&coords=" + CurrentPositionString;

            _client.MakeFileCacheableRequest(
                       Priority.Internet,
                       url,
                       "POI.dat",
                       successAction,
                       errorAction);

        }

        /// <summary>
        /// Needs Data to exist; clears the shared list in place, so a caller holding the list from
        /// a callback sees it emptied.
        /// </summary>
        public  void FlushData()
        {
            Data.Clear();
            DataLoaded = false;
        }

        /// <summary>
        /// Reuses Data only when it is loaded and its slug equals the current path's slug; a null
        /// slug, another path's slug or an unloaded list triggers a refetch.
        /// </summary>
        public void ParseData(Action<List<POI>> successCallback)
        {
            if (DataLoaded)
            {
                if (CurrentSlug == null)
                    MakeClientRequest(successCallback);
                else if (CurrentSlug.Equals(_gpsDataService.CurrentPathInfo.Slug))
                    successCallback(Data);
                else
                    MakeClientRequest(successCallback);
            }
            else
                MakeClientRequest(successCallback);

        }

        /// <summary>
        /// Matches by exact equality of both coordinates, so a position must carry exactly the same
        /// double values as a POI's Position; the first match wins, and the result is null if
        /// nothing is loaded or nothing matches. An exception is logged and turned into a POI with
        /// Category "ERROR" carrying its message, stack trace and source.
        /// </summary>
        public POI TryGetPOIByCoords(Coordinate position)
        {
            if (DataLoaded)
            {
                try
                {
                    foreach (var c in Data)
                    {
                        if (c.Position.Latitude == position.Latitude && c.Position.Longitude == position.Longitude)
                        {
                            return c;
                        }
                    }
                }
                catch (Exception e) {
                    _logger.Debug(TAG, "error : {0}\nsource:{1}\nstackTrace{2}", e.Message, e.Source, e.StackTrace);
                    return new POI() { 
                       Title = e.Message,
                       Description = e.StackTrace,
                       Address = e.Source,
                        Category = "ERROR"
                    };
                }

            }
            return null;
        }

    }
}
