// Stand-in for Mono.Android (Android.Views): views and view groups, which keep what the app sets on them.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;

namespace Android.Views
{
	public interface IViewParent
	{
	}

	/// <summary>
	/// No layout pass runs on the device: sizes stay 0 and OnMeasure is never called. Setters may be
	/// called from any thread; they only keep the value.
	/// </summary>
	public class View : Java.Lang.Object
	{
		public const int NoId = -1;

		public static class MeasureSpec
		{
			public static int GetSize(int measureSpec)
			{
				return measureSpec & 0x3FFFFFFF;
			}
		}

		public View(Context context)
		{
			Context = context;
			Id = NoId;
			Enabled = true;
		}

		/// <summary>
		/// Reads android:id, android:visibility and android:enabled from the layout element.
		/// </summary>
		public View(Context context, IAttributeSet attrs) : this(context)
		{
			var id = XmlAttributeSet.Get(attrs, "id");
			if (id != null)
			{
				Id = context.Resources.GetIdentifier(id.Substring(id.IndexOf('/') + 1), "id", context.PackageName);
			}
			switch (XmlAttributeSet.Get(attrs, "visibility"))
			{
				case "invisible":
					Visibility = ViewStates.Invisible;
					break;
				case "gone":
					Visibility = ViewStates.Gone;
					break;
			}
			Enabled = XmlAttributeSet.Get(attrs, "enabled") != "false";
		}

		public event EventHandler Click;

		public Context Context { get; private set; }

		public int Id { get; set; }

		public ViewStates Visibility { get; set; }

		public bool Enabled { get; set; }

		public Drawable Background { get; set; }

		public Java.Lang.Object Tag { get; set; }

		public TextAlignment TextAlignment { get; set; }

		public IViewParent Parent { get; internal set; }

		public int Width
		{
			get { return 0; }
		}

		public int Height
		{
			get { return 0; }
		}

		/// <summary>
		/// The token of the window this view is in, or null when it is in none.
		/// </summary>
		public IBinder WindowToken
		{
			get { return Root is WindowDecor decor ? decor.Window.Token : null; }
		}

		View Root
		{
			get
			{
				var view = this;
				while (view.Parent is View parent)
				{
					view = parent;
				}
				return view;
			}
		}

		/// <summary>
		/// Calls the Click handlers, as Android does whether or not the view is enabled; false when
		/// there are none.
		/// </summary>
		public bool PerformClick()
		{
			var click = Click;
			if (click == null)
			{
				return false;
			}
			click(this, EventArgs.Empty);
			return true;
		}

		public bool Post(Action action)
		{
			ActivityThread.Post(action);
			return true;
		}

		public void SetBackgroundColor(Color color)
		{
			Background = new ColorDrawable(color);
		}

		public void SetBackgroundResource(int resid)
		{
			Background = Context.Resources.GetDrawable(resid);
		}

		/// <summary>
		/// Makes this view the focus of its window (Window.CurrentFocus).
		/// </summary>
		public bool RequestFocus()
		{
			if (Root is WindowDecor decor)
			{
				decor.Window.CurrentFocus = this;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Searches this view and then its descendants, depth first.
		/// </summary>
		public View FindViewById(int id)
		{
			return id == NoId ? null : FindViewTraversal(id);
		}

		public T FindViewById<T>(int id) where T : View
		{
			return (T)FindViewById(id);
		}

		internal virtual View FindViewTraversal(int id)
		{
			return id == Id ? this : null;
		}

		public virtual bool OnKeyUp(Keycode keyCode, KeyEvent e)
		{
			return false;
		}

		public virtual bool OnKeyPreIme(Keycode keyCode, KeyEvent e)
		{
			return false;
		}

		protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
		}

		protected void SetMeasuredDimension(int measuredWidth, int measuredHeight)
		{
		}
	}

	public abstract class ViewGroup : View, IViewParent
	{
		readonly List<View> children = new List<View>();

		protected ViewGroup(Context context) : base(context)
		{
		}

		protected ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public int ChildCount
		{
			get { return children.Count; }
		}

		public View GetChildAt(int index)
		{
			return index >= 0 && index < children.Count ? children[index] : null;
		}

		public void AddView(View child)
		{
			children.Add(child);
			child.Parent = this;
		}

		public void RemoveAllViews()
		{
			foreach (var child in children)
			{
				child.Parent = null;
			}
			children.Clear();
		}

		internal override View FindViewTraversal(int id)
		{
			if (id == Id)
			{
				return this;
			}
			foreach (var child in children)
			{
				var found = child.FindViewTraversal(id);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}
	}

	public enum ViewStates
	{
		Visible = 0,
		Invisible = 4,
		Gone = 8
	}

	public enum TextAlignment
	{
		Inherit = 0,
		Center = 4
	}

	public enum Keycode
	{
		Enter = 66,
		Forward = 125
	}

	public enum KeyEventActions
	{
		Down = 0,
		Up = 1
	}

	public class KeyEvent
	{
		public KeyEvent(KeyEventActions action, Keycode code)
		{
			Action = action;
			KeyCode = code;
		}

		public KeyEventActions Action { get; private set; }

		public Keycode KeyCode { get; private set; }
	}
}
