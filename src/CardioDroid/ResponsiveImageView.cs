using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace CardioDroid
{
	/// <summary>
	/// Sizes the view to the full available width and scales the height by the drawable's ratio.
	/// </summary>
	public class ResponsiveImageView : ImageView
	{
		public ResponsiveImageView(Context context) : base(context) { Initialize(); }
		public ResponsiveImageView(Context context, IAttributeSet attrs) : base(context, attrs) { Initialize(); }

		private void Initialize()
		{
			
		}

		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			// With no image yet there is no ratio, so the view measures as a plain ImageView.
			if (Drawable == null)
			{
				base.OnMeasure (widthMeasureSpec, heightMeasureSpec);
				return;
			}
			int height;
			int width = MeasureSpec.GetSize (widthMeasureSpec);
			// Integer math truncates; this needs a drawable with a nonzero intrinsic width.
			height = width * Drawable.IntrinsicHeight / Drawable.IntrinsicWidth;			
			SetMeasuredDimension (width, height);
		}
	}
}
