/*
 * Contract implemented by POIDataService: fetch or reuse points of interest for the current path
 * through callbacks, flush them, and find one by exact coordinates.
 */
using System;
using System.Collections.Generic;
using Geo;
using Geo.Gps.Serialization.Xml.Gpx.Gpx11;

namespace Cardio.Core
{
    public interface IPOIDataService
    {
        void MakeClientRequest(Action<List<POI>> successCallback);

        List<POI> Data { get; }

        bool DataLoaded { get; }

        string CurrentPositionString { get; set; }

        string CurrentSlug { get; }

        void FlushData();

        void ParseData(Action<List<POI>> successCallback);

        POI TryGetPOIByCoords(Coordinate position);
    }
}
