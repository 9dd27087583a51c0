namespace AD
{
	/// <summary>
	/// Static access to the resolver that ApplicationBase sets at start.
	/// </summary>
	public static class Resolver
	{
		static IResolver _resolver;

		public static void SetResolver(IResolver resolver)
		{
			_resolver = resolver;
		}

		public static T Resolve<T>()
			where T : class
		{
			return _resolver.Resolve<T>();
		}
	}
}
