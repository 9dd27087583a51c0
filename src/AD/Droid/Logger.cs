using Android.Util;

namespace AD.Droid
{
	/// <summary>
	/// Formats each message with its arguments and writes it to Android's log under the tag.
	/// </summary>
	public class Logger : ILogger
	{
		public virtual void Debug(string tag, string message, params object[] args)
		{
			Log.Debug(tag, string.Format(message, args));
		}

		public virtual void Error(string tag, string message, params object[] args)
		{
			Log.Error(tag, string.Format(message, args));
		}

		public virtual void Info(string tag, string message, params object[] args)
		{
			Log.Info(tag, string.Format(message, args));
		}

		public virtual void Verbose(string tag, string message, params object[] args)
		{
			Log.Verbose(tag, string.Format(message, args));
		}

		public virtual void Warn(string tag, string message, params object[] args)
		{
			Log.Warn(tag, string.Format(message, args));
		}

		public virtual void Exception(string tag, object exception, string message, params object[] args)
		{
			Log.Error(tag, string.Format(message, args) + "\n" + exception);
		}
	}
}
