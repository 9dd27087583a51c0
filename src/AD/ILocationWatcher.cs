/*
 * Starts and stops location updates with success and error callbacks, exposing current and last
 * seen locations.
 */
using System;
using AD.Plugins.Location;

namespace AD
{
	public interface ILocationWatcher
    {
	    void Start(LocationOptions options, Action<GeoLocation> success, Action<LocationError> error);
		void Stop();
		bool Started { get; }
        GeoLocation CurrentLocation { get; }
        GeoLocation LastSeenLocation { get; }
	}
}
