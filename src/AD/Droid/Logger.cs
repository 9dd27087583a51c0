using Android.Util;

namespace AD.Droid
{
	/// <summary>
	/// Formats each message with its arguments and writes it to Android's log under the tag.
	/// </summary>
	public class Logger : ILogger
	{
		/// <summary>
		/// A message passed with no arguments is taken as it is, so a brace in it (an exception's
		/// message, say) is no format item.
		/// </summary>
		protected static string Format(string message, object[] args)
		{
			return args == null || args.Length == 0 ? message : string.Format(message, args);
		}

		public virtual void Debug(string tag, string message, params object[] args)
		{
			Log.Debug(tag, Format(message, args));
		}

		public virtual void Error(string tag, string message, params object[] args)
		{
			Log.Error(tag, Format(message, args));
		}

		public virtual void Info(string tag, string message, params object[] args)
		{
			Log.Info(tag, Format(message, args));
		}

		public virtual void Verbose(string tag, string message, params object[] args)
		{
			Log.Verbose(tag, Format(message, args));
		}

		public virtual void Warn(string tag, string message, params object[] args)
		{
			Log.Warn(tag, Format(message, args));
		}

		public virtual void Exception(string tag, object exception, string message, params object[] args)
		{
			Log.Error(tag, Format(message, args) + "\n" + exception);
		}
	}
}
