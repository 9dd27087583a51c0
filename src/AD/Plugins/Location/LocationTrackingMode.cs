/*
 * Whether location tracking runs in the foreground or background.
 */
namespace AD.Plugins.Location
{
	public enum LocationTrackingMode
	{
		Foreground,
		Background
	}
}
