/*
 * Adapts a TinyIoCContainer to IDependencyContainer. Each registration is forwarded to the
 * container and returns this, so calls can be chained. GetResolver always hands out the one
 * TinyResolver built in the constructor over the same container.
 */
using System;
using TinyIoC;

namespace AD.IoC.TinyIoC
{
	/// <summary>
	/// Registers into a TinyIoCContainer; its TinyResolver reads the same container.
	/// </summary>
	public class TinyContainer : IDependencyContainer
	{
		private readonly TinyIoCContainer container;
		private readonly IResolver resolver;

		public TinyContainer (TinyIoCContainer container)
		{
			this.container = container;
			this.resolver = new TinyResolver (container);
		}

		public IResolver GetResolver ()
		{
			return this.resolver;
		}

		public IDependencyContainer Register<T> (T instance)
			where T : class
		{
			this.container.Register (typeof(T), instance);
			return this;
		}

		public IDependencyContainer Register<T, TImpl> ()
			where T : class
			where TImpl : class, T
		{
			// With no lifetime named, the types are registered multi-instance, so each resolve
			// builds a new TImpl.
			return this.RegisterAsMultiInstance (typeof(T), typeof(TImpl));
		}

		public IDependencyContainer RegisterAsSingleton<T, TImpl> ()
			where T : class
			where TImpl : class, T
		{
			return this.RegisterAsSingleton (typeof(T), typeof(TImpl));
		}

		public IDependencyContainer RegisterAsSingleton (Type type, Type impl)
		{
			this.container.RegisterSingleton (type, impl);
			return this;
		}

		public IDependencyContainer RegisterAsMultiInstance (Type type, Type impl)
		{
			this.container.RegisterMultiInstance (type, impl);
			return this;
		}

		public IDependencyContainer Register<T> (Func<IResolver, T> func)
			where T : class
		{
			// The factory captures this container's resolver and passes it to func on every
			// resolve of T.
			this.container.Register (typeof(T), () => func (this.resolver));
			return this;
		}
	}
}
