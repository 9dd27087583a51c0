/*
 * A TextView that takes its typeface from an asset file named in the customFont XML attribute.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Widget;
using System;
using Android.Content.Res;

namespace CardioDroid
{
    public class FontTextView : TextView
    {
        private static string TAG = "FontTextView";
        /// <summary>
        /// Without attributes no font is loaded, so the default typeface stays.
        /// </summary>
        public FontTextView(Context context) : base(context) { }
        public FontTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            setCustomFont(context, attrs);
        }

        public FontTextView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            setCustomFont(context, attrs);
        }

        private void setCustomFont(Context ctx, IAttributeSet attrs)
        {
            // Reads the customFont attribute and recycles the TypedArray once done, as obtained
            // styled attributes must be returned.
            TypedArray a = ctx.ObtainStyledAttributes(attrs, Resource.Styleable.FontTextView);
            String customFont = a.GetString(Resource.Styleable.FontTextView_customFont);
            setCustomFont(ctx, customFont);
            a.Recycle();
        }

        public bool setCustomFont(Context ctx, String asset)
        {
            // Any exception from loading is logged and false is returned with the current typeface
            // kept; true means the typeface was applied.
            Typeface tf = null;
            try
            {
                tf = Typeface.CreateFromAsset(ctx.Assets, asset);
            }
            catch (Exception e)
            {
                Log.Error(TAG, "Could not get typeface: " + e.Message);
                return false;
            }

            Typeface = tf;
            return true;
        }
    }
}
