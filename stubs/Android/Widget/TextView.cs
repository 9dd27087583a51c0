// Stand-in for Mono.Android (Android.Widget): text views, edit texts, buttons and image views.
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Util;
using Android.Views;
using Java.Lang;

namespace Android.Widget
{
	public class TextView : View
	{
		string text = string.Empty;
		ICharSequence formatted;
		/// <summary>
		/// Text starts black in this stub; on Android the default colour comes from the theme.
		/// </summary>
		Color textColor = Color.Argb(255, 0, 0, 0);

		public TextView(Context context) : base(context)
		{
		}

		/// <summary>
		/// Reads android:text too.
		/// </summary>
		public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			text = XmlAttributeSet.Get(attrs, "text") ?? string.Empty;
		}

		/// <summary>
		/// defStyle is ignored here, unlike Android, which applies that style's attributes.
		/// </summary>
		public TextView(Context context, IAttributeSet attrs, int defStyle) : this(context, attrs)
		{
		}

		/// <summary>
		/// Raised on every change of the text, with the new text.
		/// </summary>
		public event EventHandler<TextChangedEventArgs> TextChanged;

		public string Text
		{
			get { return text; }
			set { SetText(value, null); }
		}

		public ICharSequence TextFormatted
		{
			get { return formatted ?? new SpannedString(text); }
			set { SetText(value?.ToString(), value); }
		}

		public Typeface Typeface { get; set; }

		public PaintFlags PaintFlags { get; set; }

		public int CurrentTextColor
		{
			get { return textColor; }
		}

		public void SetTextColor(Color color)
		{
			textColor = color;
		}

		void SetText(string value, ICharSequence formattedValue)
		{
			var before = text.Length;
			text = value ?? string.Empty;
			formatted = formattedValue;
			TextChanged?.Invoke(this, new TextChangedEventArgs(text, 0, before, text.Length));
		}
	}

	public class EditText : TextView
	{
		public EditText(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}
	}

	public class Button : TextView
	{
		public Button(Context context) : base(context)
		{
		}

		public Button(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public Button(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
		}
	}

	public class ImageView : View
	{
		public ImageView(Context context) : base(context)
		{
		}

		public ImageView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public Drawable Drawable { get; private set; }
	}

	public class ImageButton : ImageView
	{
		public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}
	}
}
