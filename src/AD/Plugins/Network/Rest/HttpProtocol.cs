/*
 * Scheme choice with explicit values: Http is 0, Https is 1.
 */
namespace AD.Plugins.Network.Rest
{
        public enum HttpProtocol
        {
            Http = 0,
            Https = 1,
        }
}
