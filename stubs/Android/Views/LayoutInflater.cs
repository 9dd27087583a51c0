// Stand-in for Mono.Android (Android.Views.LayoutInflater): builds views from the app's Resources/layout/*.axml.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Support.V4.App;
using Android.Util;
using Android.Widget;

namespace Android.Views
{
	public class LayoutInflater
	{
		readonly Context context;

		LayoutInflater(Context context)
		{
			this.context = context;
		}

		public static LayoutInflater From(Context context)
		{
			return new LayoutInflater(context);
		}

		public View Inflate(int resource, ViewGroup root)
		{
			return Inflate(resource, root, root != null);
		}

		/// <summary>
		/// Attached to root, the root is returned, as on Android; otherwise the layout's own root view.
		/// </summary>
		public View Inflate(int resource, ViewGroup root, bool attachToRoot)
		{
			var name = context.Resources.GetResourceEntryName(resource);
			var file = Path.Combine(AppContext.BaseDirectory, "Resources", "layout", name + ".axml");
			var view = Create(XDocument.Load(file).Root);
			if (root == null || !attachToRoot)
			{
				return view;
			}
			root.AddView(view);
			return root;
		}

		View Create(XElement element)
		{
			var attrs = new XmlAttributeSet(element);
			var name = element.Name.LocalName;
			var view = name == "fragment" ? CreateFragment(attrs) : (View)Activator.CreateInstance(FindType(name), context, attrs);
			if (view is ViewGroup group)
			{
				foreach (var child in element.Elements())
				{
					group.AddView(Create(child));
				}
			}
			return view;
		}

		/// <summary>
		/// The fragment goes into the activity's SupportFragmentManager under the element's id, and a
		/// FrameLayout with that id takes its place in the tree.
		/// </summary>
		View CreateFragment(XmlAttributeSet attrs)
		{
			var holder = new FrameLayout(context, attrs);
			// com.google.android.gms.maps.SupportMapFragment is Android.Gms.Maps.SupportMapFragment.
			var javaName = XmlAttributeSet.Get(attrs, "name").Replace("com.google.", string.Empty);
			var typeName = string.Join(".", javaName.Split('.').Select(s => char.ToUpperInvariant(s[0]) + s.Substring(1)));
			var fragment = (Fragment)Activator.CreateInstance(FindType(typeName));
			((FragmentActivity)context).SupportFragmentManager.Add(holder.Id, fragment);
			return holder;
		}

		/// <summary>
		/// A plain name is a framework view; a dotted name is a full type name in any loaded assembly.
		/// </summary>
		static Type FindType(string name)
		{
			Type type;
			if (name.Contains('.'))
			{
				type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name, false, true)).FirstOrDefault(t => t != null);
			}
			else
			{
				var android = typeof(View).Assembly;
				type = android.GetType("Android.Widget." + name) ?? android.GetType("Android.Views." + name) ?? android.GetType("Android.Webkit." + name);
			}
			if (type == null)
			{
				throw new InvalidOperationException("Error inflating class " + name);
			}
			return type;
		}
	}
}
