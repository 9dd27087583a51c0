using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using System.Reflection;

namespace TinyIoC
{
    /// <summary>
    /// A very basic thread safe dictionary
    /// </summary>
    /// <typeparam name="TKey">Key type</typeparam>
    /// <typeparam name="TValue">Value type</typeparam>
    public class SafeDictionary<TKey, TValue> : IDisposable
    {
        /// <summary>
        /// Every member except Keys takes this lock.
        /// </summary>
        private readonly object _Padlock = new object();
        private readonly Dictionary<TKey, TValue> _Dictionary = new Dictionary<TKey, TValue>();

        /// <summary>
        /// Gets or sets the value for a key
        /// </summary>
        /// <param name="key">Key to get/set for</param>
        /// <returns>Value</returns>
        public TValue this[TKey key]
        {
            // Write-only indexer; reads go through TryGetValue. A replaced value is disposed if it
            // is IDisposable, even when it is the same instance being stored again.
            set
            {
                lock (this._Padlock)
                {
                    TValue current;
                    if (this._Dictionary.TryGetValue(key, out current))
                    {
                        var disp = current as IDisposable;
                        if (disp != null)
                            disp.Dispose();
                    }
                    this._Dictionary[key] = value;
                }
            }
        }

        /// <summary>
        /// Try and get the value for a given key
        /// </summary>
        /// <param name="key">Key</param>
        /// <param name="value">Output value</param>
        /// <returns>True/False for success</returns>
        public bool TryGetValue(TKey key, out TValue value)
        {
            lock (this._Padlock)
            {
                return this._Dictionary.TryGetValue(key, out value);
            }
        }

        /// <summary>
        /// Remove a given key
        /// </summary>
        /// <param name="key">Key</param>
        /// <returns>True/False for success</returns>
        public bool Remove(TKey key)
        {
            lock (this._Padlock)
            {
                return this._Dictionary.Remove(key);
            }
        }

        /// <summary>
        /// Clear the dictionary
        /// </summary>
        public void Clear()
        {
            lock (this._Padlock)
            {
                this._Dictionary.Clear();
            }
        }

        /// <summary>
        /// Gets an enumerable list of keys in the dictionary
        /// </summary>
        public IEnumerable<TKey> Keys
        {
            // Returns the live key collection outside the lock. Enumerate it only while no other
            // thread writes.
            get
            {
                return this._Dictionary.Keys;
            }
        }

        /// <summary>
        /// Dispose of any disposable contents
        /// </summary>
        public void Dispose()
        {
            // Disposes every disposable value but leaves the entries in the dictionary.
            lock (this._Padlock)
            {
                foreach (var disp in this._Dictionary.Values.Where(item => item is IDisposable).Select(item => item as IDisposable))
                {
                    disp.Dispose();
                }
            }
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// SafeGetTypes returns all types, not only exported ones. It gives an empty array when an
    /// assembly file is missing or dynamic, and only the loadable types when some fail to load.
    /// </summary>
    public static class AssemblyExtensions
    {
        /// <summary>
        /// Return all types in an assembly in a safe way
        /// </summary>
        /// <param name="assembly">Assembly to scan</param>
        /// <returns>Exported types</returns>
        public static Type[] SafeGetTypes(this Assembly assembly)
        {
            Type[] exportedTypes;
            try
            {
                exportedTypes = assembly.GetTypes();
            }
            catch (System.IO.FileNotFoundException)
            {
                exportedTypes = new Type[0];
            }
            catch (NotSupportedException)
            {
                //
                // Happens when an assembly is created using Reflection.Emit
                //
                exportedTypes = new Type[0];
            }
            catch (ReflectionTypeLoadException loadEx)
            {
                //
                // Fall back to the types that could be loaded
                //
                exportedTypes = loadEx.Types.Where(t => t != null).ToArray();
            }

            return exportedTypes;
        }
    }

    /// <summary>
    /// Exception thrown when auto registration finds more than one
    /// implementation of a type
    /// </summary>
    public class TinyIoCAutoRegistrationException : Exception
    {
        /// <summary>
        /// For example: "Duplicate implementation of type IFoo found (A.X,A.Y)." Full names are
        /// joined by commas with no spaces.
        /// </summary>
        private const string ERROR_TEXT = "Duplicate implementation of type {0} found ({1}).";

        public TinyIoCAutoRegistrationException(Type registerType, IEnumerable<Type> types)
            : base(String.Format(ERROR_TEXT, registerType, GetTypesString(types)))
        {
        }

        public TinyIoCAutoRegistrationException(Type registerType, IEnumerable<Type> types, Exception innerException)
            : base(String.Format(ERROR_TEXT, registerType, GetTypesString(types)), innerException)
        {
        }

        private static string GetTypesString(IEnumerable<Type> types)
        {
            var typeNames = from type in types
                            select type.FullName;

            return String.Join(",", typeNames.ToArray());
        }
    }

    /// <summary>
    /// Parameter Options
    /// </summary>
    public sealed class NamedParameterOverloads : Dictionary<string, object>
    {
        /// <summary>
        /// Default is one shared mutable instance, so entries added to it are seen by every caller
        /// using Default.
        /// </summary>
        private static readonly NamedParameterOverloads _Default = new NamedParameterOverloads();
        public static NamedParameterOverloads Default { get { return _Default; } }

        public NamedParameterOverloads()
        {
        }

        public NamedParameterOverloads(IDictionary<string, object> data)
            : base(data)
        {
        }

        /// <summary>
        /// An existing NamedParameterOverloads is returned as is, and any other dictionary is
        /// copied. Null input throws from the Dictionary constructor.
        /// </summary>
        public static NamedParameterOverloads FromIDictionary(IDictionary<string, object> data)
        {
            return data as NamedParameterOverloads ?? new NamedParameterOverloads(data);
        }
    }
}
