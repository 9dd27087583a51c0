using AD.Exceptions;

namespace AD
{
	/// <summary>
	/// Data that could be obtained neither from its source nor from a kept copy.
	/// </summary>
	public class UnavailableDataException : ADException
	{
		public UnavailableDataException(string message)
			: base(message)
		{
		}
	}
}
