/*
 * Registers services by instance, implementation type, singleton or multi-instance mapping, or
 * factory; each registration returns the container for chaining, and GetResolver provides lookups.
 */
using System;

namespace AD
{
	public interface IDependencyContainer
	{
		IResolver GetResolver();

		IDependencyContainer Register<T> (T instance) where T : class;

		IDependencyContainer Register<T,TImpl> () where T : class where TImpl : class, T;

		IDependencyContainer RegisterAsSingleton<T,TImpl> () where T : class where TImpl : class, T;

		IDependencyContainer RegisterAsSingleton(Type type, Type impl);

		IDependencyContainer RegisterAsMultiInstance(Type type, Type impl);

		IDependencyContainer Register<T> (Func<IResolver, T> func) where T : class;
	}
}
