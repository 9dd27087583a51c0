namespace AD
{
	/// <summary>
	/// A text serializer that writes and reads JSON.
	/// </summary>
	public interface IJsonConverter : ITextSerializer
	{
	}
}
