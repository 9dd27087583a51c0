// Stand-in for Mono.Android (Android.App): dialogs, alert dialogs and progress dialogs.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android.App
{
	/// <summary>
	/// A dialog owns a window; showing it puts it on top of the device's showing dialogs.
	/// </summary>
	public class Dialog : Java.Lang.Object
	{
		Window window;

		public Dialog(Context context) : this(context, 0)
		{
		}

		/// <summary>
		/// The theme argument is ignored here, unlike Android, where a theme id other than 0
		/// changes how the dialog looks.
		/// </summary>
		public Dialog(Context context, int theme)
		{
			Context = context;
		}

		public Context Context { get; private set; }

		public Window Window
		{
			get { return window ?? (window = new Window(Context)); }
		}

		public bool IsShowing { get; private set; }

		public void SetContentView(int layoutResID)
		{
			Window.SetContentView(layoutResID);
		}

		public View FindViewById(int id)
		{
			return Window.FindViewById(id);
		}

		public void Show()
		{
			IsShowing = true;
			Context.Device.ShowDialog(this);
		}

		public void Dismiss()
		{
			IsShowing = false;
			Context.Device.HideDialog(this);
		}
	}

	/// <summary>
	/// Its window holds, in order, the title, the message, the custom view and the buttons; a
	/// button runs its handler and then dismisses the dialog.
	/// </summary>
	public class AlertDialog : Dialog
	{
		readonly Dictionary<int, Button> buttons = new Dictionary<int, Button>();
		readonly TextView title;
		readonly TextView message;
		readonly FrameLayout custom;
		readonly FrameLayout buttonPanel;

		protected AlertDialog(Context context) : base(context)
		{
			title = new TextView(context) { Visibility = ViewStates.Gone };
			message = new TextView(context) { Visibility = ViewStates.Gone };
			custom = new FrameLayout(context);
			buttonPanel = new FrameLayout(context);
			var root = new FrameLayout(context);
			root.AddView(title);
			root.AddView(message);
			root.AddView(custom);
			root.AddView(buttonPanel);
			Window.SetContentView(root);
		}

		public void SetTitle(string text)
		{
			title.Text = text;
			title.Visibility = ViewStates.Visible;
		}

		public void SetMessage(string text)
		{
			message.Text = text;
			message.Visibility = ViewStates.Visible;
		}

		public void SetView(View view)
		{
			custom.AddView(view);
		}

		public void SetButton(string text, EventHandler<DialogClickEventArgs> handler)
		{
			AddButton((int)DialogButtonType.Positive, text, handler);
		}

		public void SetButton2(string text, EventHandler<DialogClickEventArgs> handler)
		{
			AddButton((int)DialogButtonType.Negative, text, handler);
		}

		public Button GetButton(int whichButton)
		{
			return buttons.TryGetValue(whichButton, out var button) ? button : null;
		}

		void AddButton(int which, string text, EventHandler<DialogClickEventArgs> handler)
		{
			var button = new Button(Context) { Text = text };
			button.Click += (sender, e) =>
			{
				handler(this, new DialogClickEventArgs(which));
				Dismiss();
			};
			buttons[which] = button;
			buttonPanel.AddView(button);
		}

		public class Builder
		{
			readonly Context context;

			public Builder(Context context)
			{
				this.context = context;
			}

			public AlertDialog Create()
			{
				return new AlertDialog(context);
			}
		}
	}

	public class ProgressDialog : AlertDialog
	{
		public ProgressDialog(Context context) : base(context)
		{
		}

		/// <summary>
		/// Indeterminate is only stored in this stub; Android's ProgressDialog uses it to choose
		/// between a spinning and a filling progress bar, and this dialog has no progress view at
		/// all.
		/// </summary>
		public bool Indeterminate { get; set; }
	}
}
