// Stand-in for Mono.Android (Android.Graphics.Typeface): fonts loaded from the app's assets.
using Android.Content.Res;

namespace Android.Graphics
{
	public class Typeface
	{
		Typeface()
		{
		}

		/// <summary>
		/// Fails, as on Android, when the asset is not there.
		/// </summary>
		public static Typeface CreateFromAsset(AssetManager mgr, string path)
		{
			using (mgr.Open(path))
			{
			}
			return new Typeface();
		}
	}
}
