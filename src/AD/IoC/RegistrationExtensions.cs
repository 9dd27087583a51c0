using System;
using System.Collections.Generic;

namespace AD.IoC
{
	/// <summary>
	/// Registers (interface, implementation) pairs in the IDependencyContainer that the container
	/// holds for itself.
	/// </summary>
	public static class RegistrationExtensions
	{
		public static void RegisterAsSingleton(this IEnumerable<KeyValuePair<Type, Type>> pairs)
		{
			var container = Resolver.Resolve<IDependencyContainer>();
			foreach (var pair in pairs)
				container.RegisterAsSingleton(pair.Key, pair.Value);
		}

		public static void RegisterAsMultiInstance(this IEnumerable<KeyValuePair<Type, Type>> pairs)
		{
			var container = Resolver.Resolve<IDependencyContainer>();
			foreach (var pair in pairs)
				container.RegisterAsMultiInstance(pair.Key, pair.Value);
		}
	}
}
