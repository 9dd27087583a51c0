namespace AD
{
	/// <summary>
	/// Base of the view models that ActivityBase creates for its screen.
	/// </summary>
	public class ViewModelBase
	{
	}
}
