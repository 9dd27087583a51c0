// Stand-in for Mono.Android (Android.Widget.SeekBar): a slider the host moves by setting Progress.
using System;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public class SeekBar : View
	{
		int progress;
		int max = 100;

		public SeekBar(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

		public int Max
		{
			get { return max; }
			set
			{
				max = Math.Max(0, value);
				progress = Math.Min(progress, max);
			}
		}

		/// <summary>
		/// Kept within 0..Max. A change raises ProgressChanged as a move by the user (FromUser true).
		/// </summary>
		public int Progress
		{
			get { return progress; }
			set
			{
				var clamped = Math.Clamp(value, 0, max);
				if (clamped == progress)
				{
					return;
				}
				progress = clamped;
				ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(this, progress, true));
			}
		}

		public class ProgressChangedEventArgs : EventArgs
		{
			public ProgressChangedEventArgs(SeekBar seekBar, int progress, bool fromUser)
			{
				SeekBar = seekBar;
				Progress = progress;
				FromUser = fromUser;
			}

			public SeekBar SeekBar { get; private set; }

			public int Progress { get; private set; }

			public bool FromUser { get; private set; }
		}
	}
}
