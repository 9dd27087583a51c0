/*
 * Reports whether the device is connected and whether a host is reachable.
 */
namespace AD
{
	public interface INetworkReachability
	{
		bool IsHostReachable (string host);
        bool IsConnected { get; }
	}
}
