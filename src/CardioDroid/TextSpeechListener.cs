using AD;
using Android.Runtime;
using Android.Speech.Tts;
using Java.Util;
using System;

namespace CardioDroid
{
	/// <summary>
	/// Sets the speech language to Italian once the engine reports it is ready.
	/// </summary>
	public class TextSpeechListener : TextToSpeech.IOnInitListener, IJavaObject, IDisposable
	{
		private const string TAG = "ttsListener";
		private TextToSpeech _tts;

		public TextSpeechListener(TextToSpeech tts)
		{
			_tts = tts;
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

		public void Dispose()
		{
		}

		/// <summary>
		/// The handle is always zero here, so this object is not backed by a Java peer.
		/// </summary>
		public IntPtr Handle
		{
			get
			{
				return IntPtr.Zero;
			}
		}
	}
}
