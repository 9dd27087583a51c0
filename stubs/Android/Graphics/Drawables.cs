// Stand-in for Mono.Android (Android.Graphics.Drawables): bitmap and colour drawables.
using Android.Content.Res;

namespace Android.Graphics.Drawables
{
	public abstract class Drawable
	{
		public virtual int IntrinsicWidth
		{
			get { return -1; }
		}

		public virtual int IntrinsicHeight
		{
			get { return -1; }
		}
	}

	public class BitmapDrawable : Drawable
	{
		/// <summary>
		/// The resources are ignored, so no density scaling: size is the bitmap's pixels.
		/// </summary>
		public BitmapDrawable(Resources res, Bitmap bitmap)
		{
			Bitmap = bitmap;
		}

		public Bitmap Bitmap { get; private set; }

		public override int IntrinsicWidth
		{
			get { return Bitmap.Width; }
		}

		public override int IntrinsicHeight
		{
			get { return Bitmap.Height; }
		}
	}

	public class ColorDrawable : Drawable
	{
		public ColorDrawable(Color color)
		{
			Color = color;
		}

		public Color Color { get; set; }
	}
}
