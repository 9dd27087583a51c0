// Stand-in for Splunk MINT (Splunk.Mint): sessions, events and handled exceptions, kept in memory and logged, never sent.
using System;
using System.Collections.Generic;
using Android.Content;

namespace Splunk.Mint
{
	public static class Mint
	{
		static readonly List<string> events = new List<string>();

		public static bool SessionActive { get; private set; }

		/// <summary>
		/// Everything given to Mint, in order: "session start", "session close", "flush",
		/// "event: ..." and "exception: ...".
		/// </summary>
		public static IReadOnlyList<string> Events
		{
			get { lock (events) return events.ToArray(); }
		}

		public static void InitAndStartSession(Context context, string apiKey)
		{
			StartSession(context);
		}

		public static void StartSession(Context context)
		{
			SessionActive = true;
			Keep("session start");
		}

		public static void CloseSession(Context context)
		{
			SessionActive = false;
			Keep("session close");
		}

		public static void Flush()
		{
			Keep("flush");
		}

		public static void LogEvent(string eventName)
		{
			Keep("event: " + eventName);
		}

		public static void LogException(Java.Lang.Exception exception)
		{
			Keep("exception: " + exception.Message);
		}

		static void Keep(string text)
		{
			lock (events) events.Add(text);
			Android.Util.Log.Info("Mint", text);
		}
	}
}
