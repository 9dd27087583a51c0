// Stand-in for Xamarin Insights: usage events and crash reports, kept in memory and logged, never sent.
using System;
using System.Collections.Generic;
using Android.Content;

namespace Xamarin
{
	public static class Insights
	{
		static readonly List<string> events = new List<string>();
		static readonly List<Exception> reports = new List<Exception>();

		public static bool DisableExceptionCatching { get; set; }

		public static IReadOnlyList<string> Events
		{
			get { lock (events) return events.ToArray(); }
		}

		public static IReadOnlyList<Exception> Reports
		{
			get { lock (reports) return reports.ToArray(); }
		}

		public static void Initialize(string apiKey, Context appContext)
		{
			Android.Util.Log.Info("Insights", "initialized");
		}

		/// <summary>
		/// The table is dropped and only the identifier is kept, unlike Insights, which sends the
		/// table's values with the event.
		/// </summary>
		public static void Track(string trackIdentifier, IDictionary<string, string> table)
		{
			lock (events) events.Add(trackIdentifier);
			Android.Util.Log.Info("Insights", "track " + trackIdentifier);
		}

		public static void Report(Exception exception, string key, string value)
		{
			lock (reports) reports.Add(exception);
			Android.Util.Log.Info("Insights", "report " + key + "=" + value + ": " + exception);
		}
	}
}
