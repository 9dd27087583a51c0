using System;
using AD.Plugins.Network.Rest;

namespace AD.Plugins.Network
{
	/// <summary>
	/// GET requests to ServerConfig's server whose body is decoded as T and kept in a file, so that
	/// a failed request can fall back on the kept copy.
	/// </summary>
	public interface IApiClient
	{
		IHttpServerConfig ServerConfig { get; }

		void MakeFileCacheableRequest<T>(Priority priority, string url, string cacheFileName, Action<T> successAction, Action<Exception, Func<string, T>, string> errorAction);
	}
}
