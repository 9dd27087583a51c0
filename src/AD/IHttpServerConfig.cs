/*
 * Describes an HTTP endpoint: server, port, protocol and the resulting base address.
 */
using AD.Plugins.Network.Rest;

namespace AD
{
    public interface IHttpServerConfig
    {
        string Server { get; }
        int Port { get; }
        HttpProtocol Protocol { get; }
        string BaseAddress { get; }
    }
}
