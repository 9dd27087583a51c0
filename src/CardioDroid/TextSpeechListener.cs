using AD;
using Android.Runtime;
using Android.Speech.Tts;
using Java.Util;
using System;

namespace CardioDroid
{
	/// <summary>
	/// Sets the speech language to Italian once the engine reports it is ready. A Java object of
	/// its own, so the engine has a listener to call.
	/// </summary>
	public class TextSpeechListener : Java.Lang.Object, TextToSpeech.IOnInitListener
	{
		private const string TAG = "ttsListener";
		private TextToSpeech _tts;

		public TextSpeechListener(TextToSpeech tts)
		{
			_tts = tts;
		}

		/// <summary>
		/// The engine that this listener configures; it is built with the listener, so it is handed
		/// over once built.
		/// </summary>
		public TextToSpeech Tts
		{
			set { _tts = value; }
		}

		/// <summary>
		/// Any status other than Success or Error is ignored without a log.
		/// </summary>
		public void OnInit(OperationResult status)
		{
            if (status == OperationResult.Success)
			{
				_tts.SetLanguage(Locale.Italy);
				Resolver.Resolve<ILogger>().Debug(TAG, "Language setted");
			}
			else if (status == OperationResult.Error)
			{
				Resolver.Resolve<ILogger>().Error(TAG, "Failed to initialize Text to speech");
			}
		}
	}
}
