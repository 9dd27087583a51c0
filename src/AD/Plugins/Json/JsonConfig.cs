namespace AD.Plugins.Json
{
	/// <summary>
	/// Picked up by the Config convention: the JSON converter is also the text serializer.
	/// </summary>
	public class JsonConfig : IJsonConfig
	{
		public bool RegisterAsTextSerializer
		{
			get { return true; }
		}
	}
}
