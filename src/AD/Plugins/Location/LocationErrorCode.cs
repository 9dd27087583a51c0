/*
 * Kinds of location failure: service, permission, position or timeout.
 */
namespace AD.Plugins.Location
{
	public enum LocationErrorCode
	{
		ServiceUnavailable,
		PermissionDenied,
		PositionUnavailable,
		Timeout
	}
}
