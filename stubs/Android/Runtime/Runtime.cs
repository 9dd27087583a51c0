// Stand-in for Mono.Android (Android.Runtime): the binding's interfaces, attributes and JavaCast.
using System;
using System.Reflection;

namespace Android.Runtime
{
	public interface IJavaObject
	{
		IntPtr Handle { get; }
	}

	public static class Extensions
	{
		/// <summary>
		/// A plain CLR cast here, which throws when the managed object lacks TResult, unlike
		/// Mono.Android's JavaCast, which checks the Java type.
		/// </summary>
		public static TResult JavaCast<TResult>(this IJavaObject instance) where TResult : class
		{
			return (TResult)instance;
		}
	}

	[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property | AttributeTargets.Field)]
	public sealed class GeneratedEnumAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Assembly)]
	public sealed class ResourceDesignerAttribute : Attribute
	{
		public ResourceDesignerAttribute(string fullName)
		{
			FullName = fullName;
		}

		public string FullName { get; private set; }

		public bool IsApplication { get; set; }
	}

	/// <summary>
	/// Runs the app's Resource.UpdateIdValues once, as the Resource classes ask on first use.
	/// </summary>
	public static class ResourceIdManager
	{
		static readonly object gate = new object();
		static bool updated;

		public static void UpdateIdValues()
		{
			lock (gate)
			{
				if (updated)
				{
					return;
				}
				updated = true;
				foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
				{
					var designer = assembly.GetCustomAttribute<ResourceDesignerAttribute>();
					if (designer != null && designer.IsApplication)
					{
						assembly.GetType(designer.FullName).GetMethod("UpdateIdValues").Invoke(null, null);
					}
				}
			}
		}
	}
}
