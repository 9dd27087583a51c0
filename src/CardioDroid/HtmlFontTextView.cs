/*
 * A FontTextView that renders its text as HTML; each constructor re-sets the inflated text through
 * HtmlText, turning markup into styled spans.
 */
using Android.Content;
using Android.Text;
using Android.Util;
using Java.Lang;

namespace CardioDroid
{
    public class HtmlFontTextView : FontTextView
    {
        private static string TAG = "HtmlFontTextView";
        public HtmlFontTextView(Context context) : base(context)
        {
			HtmlText = Text;
        }
        public HtmlFontTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
			HtmlText = Text;
		}

        public HtmlFontTextView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
			HtmlText = Text;
		}

		public string HtmlText 
		{
			get
			{
            	// Returns the displayed string, so markup set earlier comes back without its tags.
            	return TextFormatted.ToString();
			}
			set
			{
				TextFormatted = Html.FromHtml (value);
			}
		}
    }
}
