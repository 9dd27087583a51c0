/*
 * Adapts a TinyIoCContainer to IResolver and passes each lookup straight through to it.
 */
using System;
using System.Collections.Generic;
using TinyIoC;

namespace AD.IoC.TinyIoC
{
	/// <summary>
	/// Wraps the TinyIoC service location capabilities.
	/// </summary>
	public class TinyResolver : IResolver
	{
		#region fields and properties

		private readonly TinyIoCContainer container;

		#endregion


		#region constructors

		public TinyResolver (TinyIoCContainer container)
		{
			this.container = container;
		}

		#endregion


		#region interface implementation

		public T Resolve<T>()
			where T : class
		{
			try
			{
				return this.container.Resolve<T>();
			}
			catch (TinyIoCResolutionException exception)
			{
				// An inner exception, such as one raised inside a constructor, surfaces in place
				// of the wrapper. A failure with no inner cause, such as an unregistered type,
				// yields null instead of throwing.
				if (exception.InnerException != null)
					throw exception.InnerException;
				else
					return null;
			}
		}

		public object Resolve(Type type)
		{
			try
			{
				return this.container.Resolve(type);
			}
			catch (TinyIoCResolutionException exception)
			{
				if (exception.InnerException != null)
					throw exception.InnerException;
				else
					return null;
			}
		}

		public IEnumerable<T> ResolveAll<T>()
			where T : class
		{
			// Unlike the single-item Resolve methods, the ResolveAll overloads catch nothing, so
			// container errors reach the caller unchanged.
			return this.container.ResolveAll<T>();
		}

		public IEnumerable<object> ResolveAll(Type type)
		{
			return this.container.ResolveAll(type);
		}

		public object Construct(Type type)
		{
			var instance = this.container.Resolve(type);
			// BuildUp injects into the resolved instance's properties after constructor injection.
			// No exception is caught here, so resolution failures propagate.
			this.container.BuildUp(instance);
			return instance;
		}

		#endregion
	}
}
