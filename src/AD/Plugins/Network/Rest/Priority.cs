/*
 * Whether a request prefers the network or the cache; POIDataService passes Internet.
 */
namespace AD.Plugins.Network.Rest
{
        public enum Priority
        {
                Internet,
                Cache
        }
}
