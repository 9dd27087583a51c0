using AD.Plugins.Json;
using AD.Plugins.Network;

namespace AD
{
	/// <summary>
	/// Registers the logger, the file store, the JSON converter and the API client. Subclasses
	/// override Setup or SetupLogger to add or replace registrations.
	/// </summary>
	public class ApplicationSetupBase
	{
		public ILogger Logger { get; protected set; }

		public virtual void Setup(IDependencyContainer ioc)
		{
			SetupLogger(ioc);

			ioc.Register<IFileStore>(new Droid.FileStore());

			var converter = new JsonConverter();
			ioc.Register<IJsonConverter>(converter);
			var jsonConfig = ioc.GetResolver().Resolve<IJsonConfig>();
			if (jsonConfig != null && jsonConfig.RegisterAsTextSerializer)
				ioc.Register<ITextSerializer>(converter);

			ioc.RegisterAsSingleton<IApiClient, ApiClient>();
		}

		public virtual void SetupLogger(IDependencyContainer ioc)
		{
			Logger = new Droid.Logger();
			ioc.Register<ILogger>(Logger);
		}
	}
}
