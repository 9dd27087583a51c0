using System;

namespace AD.Exceptions
{
	/// <summary>
	/// An error raised by the app's own logic.
	/// </summary>
	public class ADException : Exception
	{
		public ADException(string message)
			: base(message)
		{
		}
	}
}
