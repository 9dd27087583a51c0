// Stand-in for Mono.Android (Android.Widget): list views and the adapters that fill them.
using System.Collections.Generic;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	public interface IListAdapter
	{
		int Count { get; }

		View GetView(int position, View convertView, ViewGroup parent);
	}

	public interface IExpandableListAdapter
	{
		int GroupCount { get; }

		int GetChildrenCount(int groupPosition);

		View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent);

		View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent);

		void OnGroupExpanded(int groupPosition);

		void OnGroupCollapsed(int groupPosition);
	}

	public abstract class BaseAdapter : Java.Lang.Object, IListAdapter
	{
		public abstract int Count { get; }

		public abstract long GetItemId(int position);

		public abstract View GetView(int position, View convertView, ViewGroup parent);
	}

	public abstract class BaseAdapter<T> : BaseAdapter
	{
		public abstract T this[int position] { get; }
	}

	public abstract class BaseExpandableListAdapter : Java.Lang.Object, IExpandableListAdapter
	{
		public abstract int GroupCount { get; }

		public abstract bool HasStableIds { get; }

		public abstract Java.Lang.Object GetGroup(int groupPosition);

		public abstract long GetGroupId(int groupPosition);

		public abstract int GetChildrenCount(int groupPosition);

		public abstract Java.Lang.Object GetChild(int groupPosition, int childPosition);

		public abstract long GetChildId(int groupPosition, int childPosition);

		public abstract View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent);

		public abstract View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent);

		public abstract bool IsChildSelectable(int groupPosition, int childPosition);

		public virtual void OnGroupExpanded(int groupPosition)
		{
		}

		public virtual void OnGroupCollapsed(int groupPosition)
		{
		}
	}

	/// <summary>
	/// Holds one child view per item, built by the adapter's GetView when the adapter is set.
	/// </summary>
	public class ListView : ViewGroup
	{
		IListAdapter adapter;

		public ListView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public IListAdapter Adapter
		{
			get { return adapter; }
			// Unlike Android's ListView, which asks GetView only for rows on screen and hands old
			// rows back as convertView, this stub builds a view for every item at once, each with
			// a null convertView, and rebuilds all of them whenever Adapter is set.
			set
			{
				adapter = value;
				RemoveAllViews();
				for (var i = 0; adapter != null && i < adapter.Count; i++)
				{
					AddView(adapter.GetView(i, null, this));
				}
			}
		}

		public Drawable Divider { get; set; }

		public int DividerHeight { get; set; }
	}

	/// <summary>
	/// Holds a view per group and, under each expanded group, a view per child.
	/// </summary>
	public class ExpandableListView : ListView
	{
		readonly HashSet<int> expanded = new HashSet<int>();
		IExpandableListAdapter adapter;

		public ExpandableListView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public IExpandableListAdapter ExpandableListAdapter
		{
			get { return adapter; }
		}

		public void SetAdapter(IExpandableListAdapter adapter)
		{
			this.adapter = adapter;
			expanded.Clear();
			Fill();
		}

		/// <summary>
		/// The drawable is ignored in this stub, unlike Android, where it sets the indicator drawn
		/// beside each group.
		/// </summary>
		public void SetGroupIndicator(Drawable groupIndicator)
		{
		}

		/// <summary>
		/// Adds the group's children, then calls the adapter's OnGroupExpanded; false if it was
		/// expanded already.
		/// </summary>
		public bool ExpandGroup(int groupPos)
		{
			if (!expanded.Add(groupPos))
			{
				return false;
			}
			Fill();
			adapter.OnGroupExpanded(groupPos);
			return true;
		}

		public bool CollapseGroup(int groupPos)
		{
			if (!expanded.Remove(groupPos))
			{
				return false;
			}
			Fill();
			adapter.OnGroupCollapsed(groupPos);
			return true;
		}

		void Fill()
		{
			RemoveAllViews();
			for (var group = 0; adapter != null && group < adapter.GroupCount; group++)
			{
				var isExpanded = expanded.Contains(group);
				var position = group;
				var header = adapter.GetGroupView(group, isExpanded, null, this);
				// A tap on a group's row expands or collapses it, as on Android.
				header.Click += (sender, e) => { if (!CollapseGroup(position)) ExpandGroup(position); };
				AddView(header);
				var count = isExpanded ? adapter.GetChildrenCount(group) : 0;
				for (var child = 0; child < count; child++)
				{
					AddView(adapter.GetChildView(group, child, child == count - 1, null, this));
				}
			}
		}
	}
}
