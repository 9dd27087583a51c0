// Stand-in for Mono.Android (Android.Util): the log, written to standard error, and display metrics.
using System;

namespace Android.Util
{
	public static class Log
	{
		public static int Verbose(string tag, string msg)
		{
			return Write("V", tag, msg);
		}

		public static int Debug(string tag, string msg)
		{
			return Write("D", tag, msg);
		}

		public static int Info(string tag, string msg)
		{
			return Write("I", tag, msg);
		}

		public static int Warn(string tag, string msg)
		{
			return Write("W", tag, msg);
		}

		public static int Error(string tag, string msg)
		{
			return Write("E", tag, msg);
		}

		static int Write(string level, string tag, string msg)
		{
			Console.Error.WriteLine("{0}/{1}: {2}", level, tag, msg);
			return msg.Length;
		}
	}

	public class DisplayMetrics : Java.Lang.Object
	{
		public float Density { get; set; } = 1;
	}

	public enum ComplexUnitType
	{
		Px = 0,
		Dip = 1
	}

	public class TypedValue : Java.Lang.Object
	{
		public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics)
		{
			return unit == ComplexUnitType.Dip ? value * metrics.Density : value;
		}
	}
}
