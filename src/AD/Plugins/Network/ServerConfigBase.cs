using AD.Plugins.Network.Rest;

namespace AD.Plugins.Network
{
	/// <summary>
	/// Subclasses set Protocol, Server and Port; BaseAddress is "scheme://server:port".
	/// </summary>
	public abstract class ServerConfigBase : IHttpServerConfig
	{
		public HttpProtocol Protocol { get; set; }
		public string Server { get; set; }
		public int Port { get; set; }

		public string BaseAddress
		{
			get { return string.Format("{0}://{1}:{2}", Protocol.ToString().ToLowerInvariant(), Server, Port); }
		}
	}
}
