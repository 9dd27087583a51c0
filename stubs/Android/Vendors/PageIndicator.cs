// Stand-in for Creuna.MonoDroid.PageHelper: the page indicator view (a row of dots, one active).
using Android.Content;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;

namespace Creuna.MonoDroid.PageHelper
{
	public class PageIndicator : View
	{
		public PageIndicator(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public Drawable DotDrawable { get; set; }
		public int DotCount { get; set; }
		public int ActiveDot { get; set; }
		public int DotSpacing { get; set; }
	}
}
