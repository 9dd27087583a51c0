/*
 * Network reachability: none, through carrier data, or through Wi-Fi.
 */
namespace AD.Plugins.Network.Reachability
{
	public enum MvxReachabilityStatus
	{
		Not,
		ViaCarrierDataNetwork,
		ViaWiFiNetwork
	}
}
