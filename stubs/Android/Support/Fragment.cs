// Stand-in for Android Support v4 (Android.Support.V4.App): fragment activities and their fragments.
using System.Collections.Generic;
using Android.App;

namespace Android.Support.V4.App
{
	public class Fragment : Java.Lang.Object
	{
		public Fragment()
		{
		}

		public FragmentActivity Activity { get; internal set; }
	}

	public class FragmentActivity : Activity
	{
		FragmentManager fragmentManager;

		public FragmentManager SupportFragmentManager
		{
			get { return fragmentManager ?? (fragmentManager = new FragmentManager(this)); }
		}
	}

	/// <summary>
	/// Holds the fragments that the activity's layout declares, by id.
	/// </summary>
	public class FragmentManager : Java.Lang.Object
	{
		readonly FragmentActivity activity;
		readonly Dictionary<int, Fragment> fragments = new Dictionary<int, Fragment>();

		internal FragmentManager(FragmentActivity activity)
		{
			this.activity = activity;
		}

		public Fragment FindFragmentById(int id)
		{
			return fragments.TryGetValue(id, out var fragment) ? fragment : null;
		}

		internal void Add(int id, Fragment fragment)
		{
			fragment.Activity = activity;
			fragments[id] = fragment;
		}
	}
}
