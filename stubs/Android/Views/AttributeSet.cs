// Stand-in for Mono.Android (Android.Util.IAttributeSet, Android.Content.Res.TypedArray): a layout element's attributes.
using System.Xml.Linq;
using Android.Content;
using Android.Util;

namespace Android.Util
{
	public interface IAttributeSet
	{
		string GetAttributeValue(string namespaceURI, string name);
	}

	sealed class XmlAttributeSet : IAttributeSet
	{
		internal const string AndroidNs = "http://schemas.android.com/apk/res/android";
		internal const string AppNs = "http://schemas.android.com/apk/res-auto";

		readonly XElement element;

		internal XmlAttributeSet(XElement element)
		{
			this.element = element;
		}

		public string GetAttributeValue(string namespaceURI, string name)
		{
			return element.Attribute(XName.Get(name, namespaceURI ?? string.Empty))?.Value;
		}

		/// <summary>
		/// The android: attribute of that name, or null.
		/// </summary>
		internal static string Get(IAttributeSet attrs, string name)
		{
			return attrs?.GetAttributeValue(AndroidNs, name);
		}
	}
}

namespace Android.Content.Res
{
	/// <summary>
	/// Built by Context.ObtainStyledAttributes: entry i is the app attribute whose id is attrs[i].
	/// </summary>
	public class TypedArray
	{
		readonly Context context;
		readonly IAttributeSet set;
		readonly int[] attrs;

		internal TypedArray(Context context, IAttributeSet set, int[] attrs)
		{
			this.context = context;
			this.set = set;
			this.attrs = attrs;
		}

		public string GetString(int index)
		{
			return set?.GetAttributeValue(XmlAttributeSet.AppNs, context.Resources.GetResourceEntryName(attrs[index]));
		}

		public void Recycle()
		{
		}
	}
}
