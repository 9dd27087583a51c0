/*
 * Extends a logger so that each level still runs its base implementation and then sends the same
 * line to Xamarin Insights. Plain levels become tracked events, and exceptions become Insights
 * error reports.
 */
using System;

using Android.Util;
using Xamarin;

namespace CardioDroid
{
	public class CustomLogger : AD.Droid.Logger
	{
		public CustomLogger ()
		{
		}

		/// <summary>
		/// Each level override takes the same two steps: the base call first, then an Insights
		/// event named by the level letter (D, E, I, V or W), the tag and the formatted message, so
		/// Warn("Gps", "lost fix") tracks "W:Gps : lost fix".
		/// </summary>
		public override void Debug(string tag, string message, params object[] args)
		{
            base.Debug(tag, message, args);
            // The message is formatted with args; with none it is kept as it is.
            var m = string.Format("D:{0} : {1}", tag, Format(message, args));
			Insights.Track(m, null);
		}

		public override void Error(string tag, string message, params object[] args)
		{
            base.Error(tag, message, args);
			var m = string.Format("E:{0} : {1}", tag, Format(message, args));
            Insights.Track(m, null);
		}

		public override void Info(string tag, string message, params object[] args)
		{
            base.Info(tag, message, args);
			var m = string.Format("I:{0} : {1}", tag, Format(message, args));
            Insights.Track(m, null);
		}

		public override void Verbose(string tag, string message, params object[] args)
		{
            base.Verbose(tag, message, args);
			var m = string.Format("V:{0} : {1}", tag, Format(message, args));
            Insights.Track(m, null);
		}

		public override void Warn(string tag, string message, params object[] args)
		{
            base.Warn(tag, message, args);
			var m = string.Format("W:{0} : {1}", tag, Format(message, args));
            Insights.Track(m, null);
		}

		/// <summary>
		/// The exception object is cast to System.Exception, so callers must pass an exception or
		/// null. The formatted line is sent as extra data under the key "message", and a console
		/// line marks that the report call has returned.
		/// </summary>
		public override void Exception(string tag, object exception, string message, params object[] args)
		{
            base.Exception(tag, exception, message, args);
			var m = string.Format ("EX:{0} : {1}", tag, Format (message, args));
            Insights.Report((System.Exception)exception, "message", m); 
			System.Console.WriteLine ("report completed");
		}
	}
}
