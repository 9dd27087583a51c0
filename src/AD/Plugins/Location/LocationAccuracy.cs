/*
 * Requested precision for location updates: fine or coarse.
 */
namespace AD.Plugins.Location
{
	public enum LocationAccuracy
	{
		Fine,
		Coarse
	}
}
