// Stand-in for Mono.Android (Android.Content.Res): the app's resources and assets, read from its output folder.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;

namespace Android.Content.Res
{
	/// <summary>
	/// Names and ids come from the app's Resource class (named by its ResourceDesigner attribute),
	/// read once; colours come from Resources/values/*.xml beside the app.
	/// </summary>
	public class Resources : Java.Lang.Object
	{
		readonly Dictionary<int, string> names = new Dictionary<int, string>();
		readonly Dictionary<string, int> ids = new Dictionary<string, int>();
		readonly Dictionary<string, string> colors = new Dictionary<string, string>();

		internal Resources(Assembly app, string folder)
		{
			var designer = app.GetCustomAttribute<ResourceDesignerAttribute>();
			var resource = app.GetType(designer != null ? designer.FullName : app.GetName().Name + ".Resource");
			// Styleable holds attribute arrays and their indexes, which are no resource ids.
			foreach (var type in resource.GetNestedTypes().Where(t => t.Name != "Styleable"))
			{
				var defType = type.Name == "Attribute" ? "attr" : type.Name.ToLowerInvariant();
				foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
				{
					var id = (int)field.GetValue(null);
					names.TryAdd(id, field.Name);
					ids[defType + "/" + field.Name] = id;
				}
			}
			var values = System.IO.Path.Combine(folder, "Resources", "values");
			foreach (var file in Directory.GetFiles(values, "*.xml"))
			{
				foreach (var color in XDocument.Load(file).Root.Elements("color"))
				{
					colors[(string)color.Attribute("name")] = color.Value.Trim();
				}
			}
		}

		public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics();

		public string GetResourceEntryName(int resid)
		{
			if (!names.TryGetValue(resid, out var name))
			{
				throw new NotFoundException("Unable to find resource ID #0x" + resid.ToString("x"));
			}
			return name;
		}

		/// <summary>
		/// 0 when there is no such resource, as on Android.
		/// </summary>
		public int GetIdentifier(string name, string defType, string defPackage)
		{
			return ids.TryGetValue(defType + "/" + name, out var id) ? id : 0;
		}

		/// <summary>
		/// Drawables are blank placeholders.
		/// </summary>
		public Drawable GetDrawable(int id)
		{
			GetResourceEntryName(id);
			return new ColorDrawable(Color.Transparent);
		}

		/// <summary>
		/// The colour of that name in values/*.xml: #RRGGBB or #AARRGGBB.
		/// </summary>
		public Color GetColor(int id)
		{
			if (!colors.TryGetValue(GetResourceEntryName(id), out var text))
			{
				throw new NotFoundException("Resource ID #0x" + id.ToString("x") + " is no colour");
			}
			return Color.ParseColor(text);
		}

		public class NotFoundException : Java.Lang.Exception
		{
			public NotFoundException(string message) : base(message)
			{
			}
		}
	}

	/// <summary>
	/// Assets are the files under Assets/ beside the app.
	/// </summary>
	public class AssetManager : Java.Lang.Object
	{
		readonly string folder;

		internal AssetManager(string folder)
		{
			this.folder = folder;
		}

		public Stream Open(string fileName)
		{
			return File.OpenRead(System.IO.Path.Combine(folder, fileName));
		}
	}
}
