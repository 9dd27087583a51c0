// Stand-in for Mono.Android (Android.Speech.Tts): text to speech, recorded in the device's event log.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Runtime;
using Java.Util;

namespace Android.Speech.Tts
{
	public enum OperationResult
	{
		Stopped = -2,
		Error = -1,
		Success = 0
	}

	public enum QueueMode
	{
		Flush = 0,
		Add = 1
	}

	public enum LanguageAvailableResult
	{
		NotSupported = -2,
		MissingData = -1,
		Available = 0
	}

	public class TextToSpeech : Java.Lang.Object
	{
		public interface IOnInitListener : IJavaObject
		{
			void OnInit(OperationResult status);
		}

		/// <summary>
		/// The engine reports Success on the UI thread; a listener with no Java peer (Handle zero)
		/// never reaches it.
		/// </summary>
		public TextToSpeech(Context context, IOnInitListener listener)
		{
			if (listener != null && listener.Handle != IntPtr.Zero)
			{
				ActivityThread.Post(() => listener.OnInit(OperationResult.Success));
			}
		}

		public OperationResult Speak(string text, QueueMode queueMode, IDictionary<string, string> @params)
		{
			ActivityThread.Current.Record("spoken", text);
			return OperationResult.Success;
		}

		public OperationResult Stop()
		{
			ActivityThread.Current.Record("speech", "stop");
			return OperationResult.Success;
		}

		public LanguageAvailableResult SetLanguage(Locale loc)
		{
			return LanguageAvailableResult.Available;
		}

		public void Shutdown()
		{
		}
	}
}
