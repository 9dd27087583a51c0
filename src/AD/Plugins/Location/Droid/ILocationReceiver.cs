/*
 * Receives Android location callbacks: new locations, and provider enable, disable and status
 * changes with extras.
 */
using Android.Locations;
using Android.OS;

namespace AD.Plugins.Location.Droid
{
    public interface ILocationReceiver
    {
        void OnLocationChanged(Android.Locations.Location location);
        void OnProviderDisabled(string provider);
        void OnProviderEnabled(string provider);
        void OnStatusChanged(string provider, Availability status, Bundle extras);
    }
}
