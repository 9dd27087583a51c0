// Stand-in for Mono.Android (Java.Lang, Java.IO, Java.Util): the Java peer objects the app names.
using System;
using System.Threading;
using Android.Runtime;

namespace Java.Lang
{
	/// <summary>
	/// Every instance gets its own non-zero handle, as a live Java peer would.
	/// </summary>
	public class Object : IJavaObject, IDisposable
	{
		static long lastHandle;
		readonly IntPtr handle = new IntPtr(Interlocked.Increment(ref lastHandle));

		public IntPtr Handle
		{
			get { return handle; }
		}

		public void Dispose()
		{
		}
	}

	/// <summary>
	/// Text as Java hands it over; ToString gives the text.
	/// </summary>
	public interface ICharSequence : IJavaObject
	{
	}

	public class Throwable : System.Exception
	{
		public Throwable(string message) : base(message)
		{
		}
	}

	public class Exception : Throwable
	{
		public Exception(string message) : base(message)
		{
		}
	}

	public class IllegalStateException : Exception
	{
		public IllegalStateException(string message) : base(message)
		{
		}
	}
}

namespace Java.IO
{
	public class File : Java.Lang.Object
	{
		public File(string path)
		{
			Path = path;
		}

		public string Path { get; private set; }

		public string AbsolutePath
		{
			get { return System.IO.Path.GetFullPath(Path); }
		}
	}
}

namespace Java.Util
{
	public class Locale : Java.Lang.Object
	{
		public static readonly Locale Italy = new Locale("it", "IT");

		readonly string name;

		public Locale(string language, string country)
		{
			name = language + "_" + country;
		}

		public override string ToString()
		{
			return name;
		}
	}
}
