// Stand-in for Mono.Android (Android.Media, Android.Widget.VideoView): playback of blank placeholders, which have no length.
using System;
using Android.App;
using Android.Content;
using Android.Media;
using Android.Util;

namespace Android.Media
{
	public enum MediaInfo
	{
		VideoRenderingStart = 3
	}

	public class MediaPlayer : Java.Lang.Object
	{
		public interface IOnCompletionListener
		{
			void OnCompletion(MediaPlayer mp);
		}

		public interface IOnInfoListener
		{
			bool OnInfo(MediaPlayer mp, MediaInfo what, int extra);
		}

		public interface IOnPreparedListener
		{
			void OnPrepared(MediaPlayer mp);
		}

		public bool Looping { get; set; }
	}
}

namespace Android.Widget
{
	public class VideoView : Android.Views.View
	{
		MediaPlayer player;
		MediaPlayer.IOnCompletionListener onCompletion;
		MediaPlayer.IOnInfoListener onInfo;
		MediaPlayer.IOnPreparedListener onPrepared;

		public VideoView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public bool IsPlaying { get; private set; }

		/// <summary>
		/// No controller is attached in this stub, unlike Android's VideoView, which shows it with
		/// playback controls.
		/// </summary>
		public void SetMediaController(MediaController controller)
		{
		}

		public void SetVideoURI(Android.Net.Uri uri)
		{
			player = null;
			IsPlaying = false;
		}

		public void SetOnCompletionListener(MediaPlayer.IOnCompletionListener listener)
		{
			onCompletion = listener;
		}

		public void SetOnInfoListener(MediaPlayer.IOnInfoListener listener)
		{
			onInfo = listener;
		}

		public void SetOnPreparedListener(MediaPlayer.IOnPreparedListener listener)
		{
			onPrepared = listener;
		}

		/// <summary>
		/// On the UI thread: prepared (the first time), rendering start, then a non-looping
		/// playback completes at once and a looping one plays on.
		/// </summary>
		public void Start()
		{
			ActivityThread.Post(() =>
			{
				if (player == null)
				{
					player = new MediaPlayer();
					onPrepared?.OnPrepared(player);
				}
				IsPlaying = true;
				onInfo?.OnInfo(player, MediaInfo.VideoRenderingStart, 0);
				if (!player.Looping)
				{
					IsPlaying = false;
					onCompletion?.OnCompletion(player);
				}
			});
		}

		public void Pause()
		{
			IsPlaying = false;
		}

		/// <summary>
		/// Playback position is not moved here, unlike Android, where SeekTo jumps to that time.
		/// </summary>
		public void SeekTo(int msec)
		{
		}
	}
}
