// Stand-in for Mono.Android (Android.Widget, Android.Webkit): layouts and the other views the app's screens hold.
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public class LinearLayout : ViewGroup
	{
		public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}
	}

	public class FrameLayout : ViewGroup
	{
		public FrameLayout(Context context) : base(context)
		{
		}

		public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}
	}

	public class RelativeLayout : ViewGroup
	{
		public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}
	}

	public class MediaController : FrameLayout
	{
		public MediaController(Context context) : base(context)
		{
		}
	}
}

namespace Android.Webkit
{
	/// <summary>
	/// Shows nothing: the loaded page is not kept.
	/// </summary>
	public class WebView : ViewGroup
	{
		public WebView(Context context) : base(context)
		{
		}

		public WebView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public void LoadData(string data, string mimeType, string encoding)
		{
		}
	}
}
