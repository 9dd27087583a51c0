using System;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;

namespace TinyIoC
{
    /// <summary>
    /// Thrown for a type that cannot be resolved. When a constructor threw, its exception is the
    /// inner exception; an unregistered type has none.
    /// </summary>
    public class TinyIoCResolutionException : Exception
    {
        private const string ERROR_TEXT = "Unable to resolve type: {0}";

        public TinyIoCResolutionException(Type type)
            : base(String.Format(ERROR_TEXT, type.FullName))
        {
        }

        public TinyIoCResolutionException(Type type, Exception innerException)
            : base(String.Format(ERROR_TEXT, type.FullName), innerException)
        {
        }
    }

    /// <summary>
    /// Keeps one registration per type: a function giving the instance (the registered instance, a
    /// singleton built once, a new instance per resolve, or a factory). Only registered types resolve.
    /// </summary>
    public sealed class TinyIoCContainer
    {
        private static readonly TinyIoCContainer _Current = new TinyIoCContainer();
        private readonly SafeDictionary<Type, Func<object>> _RegisteredTypes = new SafeDictionary<Type, Func<object>>();

        /// <summary>
        /// The process-wide container.
        /// </summary>
        public static TinyIoCContainer Current
        {
            get { return _Current; }
        }

        public void Register(Type registerType, object instance)
        {
            this._RegisteredTypes[registerType] = () => instance;
        }

        public void Register(Type registerType, Func<object> factory)
        {
            this._RegisteredTypes[registerType] = factory;
        }

        public void RegisterMultiInstance(Type registerType, Type registerImplementation)
        {
            this._RegisteredTypes[registerType] = () => this.Construct(registerImplementation);
        }

        /// <summary>
        /// Built on the first resolve, under a lock so that concurrent resolves share one instance.
        /// A constructor that throws leaves nothing built, so the next resolve tries again.
        /// </summary>
        public void RegisterSingleton(Type registerType, Type registerImplementation)
        {
            var padlock = new object();
            object instance = null;
            this._RegisteredTypes[registerType] = () =>
            {
                lock (padlock)
                {
                    if (instance == null)
                        instance = this.Construct(registerImplementation);
                    return instance;
                }
            };
        }

        public T Resolve<T>()
            where T : class
        {
            return (T)this.Resolve(typeof(T));
        }

        public object Resolve(Type resolveType)
        {
            Func<object> factory;
            if (!this._RegisteredTypes.TryGetValue(resolveType, out factory))
                throw new TinyIoCResolutionException(resolveType);
            return factory();
        }

        public IEnumerable<T> ResolveAll<T>()
            where T : class
        {
            return this.ResolveAll(typeof(T)).Cast<T>();
        }

        public IEnumerable<object> ResolveAll(Type resolveType)
        {
            Func<object> factory;
            if (!this._RegisteredTypes.TryGetValue(resolveType, out factory))
                return new object[0];
            return new[] { factory() };
        }

        /// <summary>
        /// Fills the public settable properties that are still null and whose type is registered.
        /// </summary>
        public void BuildUp(object input)
        {
            foreach (var property in input.GetType().GetProperties())
            {
                Func<object> factory;
                if (property.GetSetMethod() == null || property.GetGetMethod() == null || property.GetIndexParameters().Length > 0)
                    continue;
                if (this._RegisteredTypes.TryGetValue(property.PropertyType, out factory) && property.GetValue(input, null) == null)
                    property.SetValue(input, factory(), null);
            }
        }

        /// <summary>
        /// Uses the public constructor with the most parameters that are all registered. An
        /// exception thrown by the constructor becomes the inner exception.
        /// </summary>
        private object Construct(Type implementationType)
        {
            foreach (var constructor in implementationType.GetConstructors().OrderByDescending(c => c.GetParameters().Length))
            {
                var parameters = constructor.GetParameters();
                if (!parameters.All(p => this._RegisteredTypes.TryGetValue(p.ParameterType, out _)))
                    continue;

                var arguments = parameters.Select(p => this.Resolve(p.ParameterType)).ToArray();
                try
                {
                    return constructor.Invoke(arguments);
                }
                catch (TargetInvocationException exception)
                {
                    throw new TinyIoCResolutionException(implementationType, exception.InnerException);
                }
            }
            throw new TinyIoCResolutionException(implementationType);
        }
    }
}
