/*
 * A button that, when its background is a bitmap, takes its height from its width so the bitmap
 * keeps its aspect ratio. It also loads a typeface from an asset named by the customFont attribute
 * of the FontTextView styleable.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;
using System;
using System.Text;
using Android.Content.Res;

namespace CardioDroid
{
	public class ResponsiveButton : Button
	{
		private static string TAG = "ResponsiveButton";
		public ResponsiveButton(Context context) : base(context) { Initialize(); }
		public ResponsiveButton(Context context, IAttributeSet attrs) : base(context, attrs) 
		{
			Initialize();
			setCustomFont(context, attrs);
		}

		public ResponsiveButton(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
			setCustomFont(context, attrs);
		}

		private void Initialize()
		{

		}

		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			// Exact type match, so subclasses of BitmapDrawable measure as usual. Example: width
			// 300 with a 200 by 100 bitmap gives 300 * 100 / 200 = 150; integer division
			// truncates.
			if (Background != null && Background.GetType() == typeof(BitmapDrawable))
			{
				int height;
				int width = MeasureSpec.GetSize (widthMeasureSpec);
				height = width * Background.IntrinsicHeight / Background.IntrinsicWidth;			
				SetMeasuredDimension (width, height);


				TextAlignment = TextAlignment.Center;
			}
			else
			{
				base.OnMeasure (widthMeasureSpec,heightMeasureSpec);
			}
		}

		private void setCustomFont(Context ctx, IAttributeSet attrs) {
			TypedArray a = ctx.ObtainStyledAttributes(attrs, Resource.Styleable.FontTextView);
			String customFont = a.GetString(Resource.Styleable.FontTextView_customFont);
			setCustomFont(ctx, customFont);
			a.Recycle();
		}

		/// <summary>
		/// Returns false and keeps the current typeface if loading throws.
		/// </summary>
		public bool setCustomFont(Context ctx, String asset) 
		{
			Typeface tf = null;
			try {
				tf = Typeface.CreateFromAsset(ctx.Assets, asset);
			} catch (Exception e) {
				Log.Error(TAG, "Could not get typeface: "+e.Message);
				return false;
			}

			Typeface = tf;
			return true;
		}
	}
}
