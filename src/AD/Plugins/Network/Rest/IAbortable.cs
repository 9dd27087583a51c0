/*
 * Handle returned for an in-flight request; Abort cancels it.
 */
namespace AD.Plugins.Network.Rest
{
	public interface IAbortable
	{
		void Abort();
	}
}
