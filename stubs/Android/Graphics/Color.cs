// Stand-in for Mono.Android (Android.Graphics.Color): a colour kept as one ARGB integer.
using System;
using System.Globalization;

namespace Android.Graphics
{
	public struct Color
	{
		readonly int argb;

		public Color(int argb)
		{
			this.argb = argb;
		}

		public static Color White
		{
			get { return new Color(unchecked((int)0xFFFFFFFF)); }
		}

		public static Color Transparent
		{
			get { return new Color(0); }
		}

		public static Color Magenta
		{
			get { return new Color(unchecked((int)0xFFFF00FF)); }
		}

		public static Color Argb(int alpha, int red, int green, int blue)
		{
			return new Color((alpha & 0xFF) << 24 | (red & 0xFF) << 16 | (green & 0xFF) << 8 | (blue & 0xFF));
		}

		public static Color Rgb(int red, int green, int blue)
		{
			return Argb(255, red, green, blue);
		}

		/// <summary>
		/// Reads "#RRGGBB" (opaque) or "#AARRGGBB", as Android does.
		/// </summary>
		public static Color ParseColor(string colorString)
		{
			// Only the hex forms are read; Android's ParseColor also accepts names such as "red",
			// which throw here.
			var hex = colorString.StartsWith("#") ? colorString.Substring(1) : string.Empty;
			if (hex.Length != 6 && hex.Length != 8)
			{
				throw new ArgumentException("Unknown color: " + colorString);
			}
			var value = uint.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			return new Color(unchecked((int)(hex.Length == 6 ? value | 0xFF000000 : value)));
		}

		public static implicit operator int(Color color)
		{
			return color.argb;
		}
	}
}
