using System.IO;
using Android.App;

namespace AD.Droid
{
	/// <summary>
	/// Files under the app's files folder, and the app's assets.
	/// </summary>
	public class FileStore : IFileStore
	{
		static string FullPath(string path)
		{
			return Path.Combine(Application.Context.FilesDir.AbsolutePath, path);
		}

		public bool Exists(string path)
		{
			return File.Exists(FullPath(path));
		}

		public void WriteFile(string path, string contents)
		{
			File.WriteAllText(FullPath(path), contents);
		}

		/// <summary>
		/// The whole file is read at once, so the caller holds no open file.
		/// </summary>
		public Stream OpenRead(string path)
		{
			return new MemoryStream(File.ReadAllBytes(FullPath(path)));
		}

		public Stream OpenReadFromAssets(string path)
		{
			return Application.Context.Assets.Open(path);
		}

		public bool TryReadTextFile(string path, out string contents)
		{
			contents = Exists(path) ? File.ReadAllText(FullPath(path)) : null;
			return contents != null;
		}

		public void DeleteFile(string path)
		{
			File.Delete(FullPath(path));
		}
	}
}
