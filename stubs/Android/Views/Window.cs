// Stand-in for Mono.Android (Android.Views.Window): an activity's or dialog's window and its view tree.
using System;
using Android.Content;
using Android.OS;
using Android.Widget;

namespace Android.Views
{
	public class Window
	{
		readonly Context context;
		readonly WindowDecor decor;
		WindowManagerFlags flags;

		internal Window(Context context)
		{
			this.context = context;
			decor = new WindowDecor(context, this);
		}

		internal IBinder Token { get; } = new Binder();

		/// <summary>
		/// The root of the window: a ViewGroup whose only child is the content.
		/// </summary>
		public View DecorView
		{
			get { return decor; }
		}

		public View CurrentFocus { get; internal set; }

		public void SetContentView(int layoutResID)
		{
			decor.RemoveAllViews();
			CurrentFocus = null;
			LayoutInflater.From(context).Inflate(layoutResID, decor, true);
		}

		public void SetContentView(View view)
		{
			decor.RemoveAllViews();
			CurrentFocus = null;
			decor.AddView(view);
		}

		public View FindViewById(int id)
		{
			return decor.FindViewById(id);
		}

		public void AddFlags(WindowManagerFlags flags)
		{
			this.flags |= flags;
		}

		public void ClearFlags(WindowManagerFlags flags)
		{
			this.flags &= ~flags;
		}
	}

	class WindowDecor : FrameLayout
	{
		internal WindowDecor(Context context, Window window) : base(context)
		{
			Window = window;
		}

		internal Window Window { get; private set; }
	}

	[Flags]
	public enum WindowManagerFlags
	{
		KeepScreenOn = 128
	}
}
