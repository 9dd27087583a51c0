using System;

namespace AD
{
	public static class ExceptionExtensions
	{
		/// <summary>
		/// Type, message and stack trace of the exception and of each inner exception.
		/// </summary>
		public static string ToLongString(this Exception exception)
		{
			return exception.ToString();
		}

		public static Java.Lang.Exception ToJavaException(this Exception exception)
		{
			return new Java.Lang.Exception(exception.Message);
		}
	}
}
