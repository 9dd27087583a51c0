using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TinyIoC;

namespace AD.TypeExtensions
{
	/// <summary>
	/// Picks types of an assembly by convention and pairs each with the interfaces it implements.
	/// </summary>
	public static class ConventionExtensions
	{
		/// <summary>
		/// Non-abstract classes with a public constructor.
		/// </summary>
		public static IEnumerable<Type> CreatableTypes(this Assembly assembly)
		{
			return assembly.SafeGetTypes().Where(t => t.IsClass && !t.IsAbstract && t.GetConstructors().Length > 0);
		}

		public static IEnumerable<Type> EndingWith(this IEnumerable<Type> types, string suffix)
		{
			return types.Where(t => t.Name.EndsWith(suffix, StringComparison.Ordinal));
		}

		public static IEnumerable<Type> DoesNotInherit(this IEnumerable<Type> types, Type baseType)
		{
			return types.Where(t => !baseType.IsAssignableFrom(t));
		}

		/// <summary>
		/// One pair (interface, implementation) for each interface of each type.
		/// </summary>
		public static IEnumerable<KeyValuePair<Type, Type>> AsInterfaces(this IEnumerable<Type> types)
		{
			return types.SelectMany(t => t.GetInterfaces().Select(i => new KeyValuePair<Type, Type>(i, t)));
		}
	}
}
