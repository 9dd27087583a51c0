// Stand-in for Mono.Android (Android.Graphics): bitmaps, canvas and paint; a bitmap keeps the text drawn on it.
using System;
using System.Collections.Generic;

namespace Android.Graphics
{
	public class Bitmap
	{
		public sealed class Config
		{
			public static readonly Config Argb8888 = new Config();

			Config()
			{
			}
		}

		Bitmap(int width, int height)
		{
			Width = width;
			Height = height;
		}

		public int Width { get; private set; }

		public int Height { get; private set; }

		/// <summary>
		/// Every text drawn on this bitmap by Canvas.DrawText, in order.
		/// </summary>
		public IList<string> DrawnTexts { get; } = new List<string>();

		public static Bitmap CreateBitmap(int width, int height, Config config)
		{
			return new Bitmap(width, height);
		}
	}

	/// <summary>
	/// Draws nothing but the text, which the bitmap keeps.
	/// </summary>
	public class Canvas
	{
		readonly Bitmap bitmap;

		public Canvas(Bitmap bitmap)
		{
			this.bitmap = bitmap;
		}

		public void DrawCircle(float cx, float cy, float radius, Paint paint)
		{
		}

		public void DrawText(string text, float x, float y, Paint paint)
		{
			bitmap.DrawnTexts.Add(text);
		}
	}

	public class Paint
	{
		public sealed class Align
		{
			public static readonly Align Center = new Align();

			Align()
			{
			}
		}

		public Color Color { get; set; }

		public float TextSize { get; set; }

		public Align TextAlign { get; set; }
	}

	[Flags]
	public enum PaintFlags
	{
		UnderlineText = 8
	}
}
