namespace AD.Plugins.Network.Rest
{
	/// <summary>
	/// Requests and responses of the REST clients; named only in signatures.
	/// </summary>
	public class RestRequest
	{
	}

	public class RestResponse
	{
	}

	public class StreamRestResponse
	{
	}

	public class DecodedRestResponse<T>
	{
	}
}
