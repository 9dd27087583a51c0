using System.IO;

namespace AD
{
	/// <summary>
	/// Files of the app, by path relative to its files folder, and read-only assets.
	/// </summary>
	public interface IFileStore
	{
		bool Exists(string path);
		void WriteFile(string path, string contents);
		Stream OpenRead(string path);
		Stream OpenReadFromAssets(string path);
		bool TryReadTextFile(string path, out string contents);
		void DeleteFile(string path);
	}
}
