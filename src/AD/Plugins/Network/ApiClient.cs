using System;
using System.Net.Http;
using System.Threading.Tasks;
using AD.Plugins.Network.Rest;

namespace AD.Plugins.Network
{
	/// <summary>
	/// Runs each request off the calling thread and calls back from there. On success the body is
	/// kept in the file store under the cache file name. On failure the error callback gets the
	/// exception, a decoder of the kept file (default when there is none) and the file name.
	/// </summary>
	public class ApiClient : IApiClient
	{
		readonly HttpClient _httpClient = new HttpClient();
		readonly IJsonConverter _converter;
		readonly IFileStore _fileStore;

		public ApiClient(IHttpServerConfig serverConfig, IJsonConverter converter, IFileStore fileStore)
		{
			ServerConfig = serverConfig;
			_converter = converter;
			_fileStore = fileStore;
		}

		public IHttpServerConfig ServerConfig { get; private set; }

		public void MakeFileCacheableRequest<T>(Priority priority, string url, string cacheFileName, Action<T> successAction, Action<Exception, Func<string, T>, string> errorAction)
		{
			Task.Run(async () =>
			{
				if (priority == Priority.Cache && _fileStore.Exists(cacheFileName))
				{
					successAction(ReadCacheFile<T>(cacheFileName));
					return;
				}

				T result;
				try
				{
					using (var response = await _httpClient.GetAsync(url))
					{
						response.EnsureSuccessStatusCode();
						var body = await response.Content.ReadAsStringAsync();
						result = _converter.DeserializeObject<T>(body);
						_fileStore.WriteFile(cacheFileName, body);
					}
				}
				catch (Exception exception)
				{
					errorAction(exception, ReadCacheFile<T>, cacheFileName);
					return;
				}
				successAction(result);
			});
		}

		T ReadCacheFile<T>(string fileName)
		{
			string text;
			return _fileStore.TryReadTextFile(fileName, out text) ? _converter.DeserializeObject<T>(text) : default(T);
		}
	}
}
