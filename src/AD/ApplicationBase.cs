/*
 * Runs a one-time startup that installs a TinyIoC-backed resolver and registers the executing
 * assembly's types in three passes by name suffix. It then hands the adapter to a new T for the
 * application's own Setup.
 */
using Android.App;
using TinyIoC;
using AD.IoC;
using System.Reflection;
using AD.IoC.TinyIoC;
using AD.TypeExtensions;

namespace AD
{
	public class ApplicationBase<T>
		where T : ApplicationSetupBase, new()
	{
		static volatile bool _isInitialized;
		static object _syncRoot = new object();

		public static void CheckInitialized()
		{
			if (!_isInitialized) {
				// Double-checked locking: once the volatile flag is set, later calls skip the
				// lock, and the inner check stops a thread that waited on the lock from
				// initializing a second time.
				lock (_syncRoot) {
					if (!_isInitialized) {
						_Initialize ();
					}
					// The flag is set only after _Initialize returns, so if it throws the flag
					// stays false and the next call tries again.
					_isInitialized = true;
				}
			}
		}

		static void _Initialize()
		{
			Assembly executingAssembly = Assembly.GetExecutingAssembly();

			TinyContainer adapter = new TinyContainer (TinyIoCContainer.Current);
			Resolver.SetResolver (adapter.GetResolver ());

			// register the DI container itself
			adapter.Register<IDependencyContainer>(adapter);

			executingAssembly.CreatableTypes()
				.EndingWith("Config")
					.AsInterfaces()
					.RegisterAsMultiInstance();

			executingAssembly.CreatableTypes()
				.EndingWith("Service")
				.DoesNotInherit(typeof(Service))
					.AsInterfaces()
					.RegisterAsSingleton();

			executingAssembly.CreatableTypes()
				.EndingWith("Utility")
					.AsInterfaces()
					.RegisterAsMultiInstance();

			// finally start up the application
			new T().Setup(adapter);
		}
	}
}
