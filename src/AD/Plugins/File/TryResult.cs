namespace AD.Plugins.File
{
	/// <summary>
	/// Result of a file read that may fail; named only in signatures.
	/// </summary>
	public class TryResult<T>
	{
	}
}
