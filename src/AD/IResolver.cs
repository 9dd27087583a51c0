/*
 * Looks up one or all registrations for a type, generically or by Type, or constructs one.
 */
using System;
using System.Collections.Generic;

namespace AD
{
	public interface IResolver
	{
		T Resolve<T>() where T : class;
		object Resolve(Type type);
		IEnumerable<T> ResolveAll<T>() where T : class;
		IEnumerable<object> ResolveAll(Type type);

		object Construct(Type type);
	}
}
