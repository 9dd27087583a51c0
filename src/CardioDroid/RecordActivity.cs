/*
 * Shows the recorded sessions as an expandable list, newest first, with one group per session and
 * one child row per annotated step. RecordActivity loads and sorts the sessions, then hands the
 * list to RecordExpandableListAdapter. The adapter indexes that list by position for both groups
 * and children. While binding child rows, the adapter also reads and changes the shared GPS data
 * service. Every row reads the service's current path to mark intense-effort steps, rows after
 * step 0 read its per-step fatigue limits, and step 0 rows select the session's path by name.
 */
using System;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Graphics.Drawables;
using AD;
using Cardio.Core;
using System.Collections.Generic;
using Android.Content.PM;
using Android.Graphics;

namespace CardioDroid
{
	/// <summary>
	/// Adapter getters must return Java.Lang.Object, so the session is wrapped. A new wrapper is
	/// made on every GetGroup call.
	/// </summary>
	public class SessionHeader : Java.Lang.Object
	{
		public SessionHeader (Session session)
		{
			Session = session;
		}

		public Session Session {
			get;
			set;
		}
	}

	/// <summary>
	/// Keeps a reference to the caller's session list rather than a copy, so group positions follow
	/// that list's current order.
	/// </summary>
	public class RecordExpandableListAdapter : BaseExpandableListAdapter
	{
		#region Private Fields

		private Activity _context;
		private List<Session> _recordData;
		private IGpsDataService _data;
		#endregion

		#region Constructors

		public RecordExpandableListAdapter (Activity ctx, List<Session> data)
		{
			_context = ctx;
			_recordData = data;
			// -1 means no group has been expanded yet, so OnGroupExpanded has nothing to collapse.
			LastSelectedGroupPosition = -1;
			_data = Resolver.Resolve<IGpsDataService> ();
		}

		#endregion

		#region Properties

		public int LastSelectedGroupPosition {
			get;
			private set;
		}

		#endregion

		#region implemented abstract members of BaseExpandableListAdapter

		public override Java.Lang.Object GetChild (int groupPosition, int childPosition)
		{
			// Group and child positions index straight into the session list and its Steps, so a
			// position out of range throws.
			return new SessionChild (_recordData [groupPosition].Steps [childPosition]);
		}

		public override long GetChildId (int groupPosition, int childPosition)
		{
			return childPosition;
		}

		/// <summary>
		/// Fills one step row. Visibilities, fonts and backgrounds are set on every call because
		/// convertView may be a recycled row from another step or session.
		/// </summary>
		public override View GetChildView (int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
		{
			View view = convertView;
			StepAnnotation step = ((SessionChild)GetChild (groupPosition, childPosition)).Step;
			if (view == null) {
				view = _context.LayoutInflater.Inflate (Resource.Layout.RecordListItem, null);
			}

			// The inner container is what gets returned, so a recycled convertView is that
			// container itself. FindViewById also matches the view it is called on, so this lookup
			// works for both fresh and recycled rows.
			view = view.FindViewById<LinearLayout> (Resource.Id.linearLayoutRecordItemContainer);
			view.FindViewById<TextView> (Resource.Id.txtvRecordIntensity).Text = step.Title;
			view.FindViewById (Resource.Id.txtvCardiacRowContainer).Visibility = ViewStates.Visible;
			view.FindViewById (Resource.Id.txtvStandarRowContainer).Visibility = ViewStates.Gone;

			// get font views
			var txtvRecordFrequency = view.FindViewById<FontTextView> (Resource.Id.txtvRecordFrequency);
			var txtvFatigueGrade = view.FindViewById<FontTextView> (Resource.Id.txtvFatigueGrade);
			var txtvTime = view.FindViewById<FontTextView> (Resource.Id.txtvTime);

			// StepNo counts from 1 while IntenseEffortSteps holds 0-based indexes: step 3 is
			// checked as index 2, and step 0 looks up -1.
			if (_data.CurrentPathInfo.IntenseEffortSteps.Contains (step.StepNo - 1)) {
				txtvRecordFrequency.setCustomFont (_context, "fonts/Officina_sans_bold.ttf");
				txtvFatigueGrade.setCustomFont (_context, "fonts/Officina_sans_bold.ttf");
				txtvTime.setCustomFont (_context, "fonts/Officina_sans_bold.ttf");
				view.FindViewById<FontTextView> (Resource.Id.txtvRecordFrequencyTitle).setCustomFont (_context, "fonts/Officina_sans_bold.ttf");
				view.FindViewById<FontTextView> (Resource.Id.txtvFatigueGradeTitle).setCustomFont (_context, "fonts/Officina_sans_bold.ttf");
				view.FindViewById<FontTextView> (Resource.Id.txtvTimeTitle).setCustomFont (_context, "fonts/Officina_sans_bold.ttf");
			} else {
				txtvRecordFrequency.setCustomFont (_context, "fonts/Officina_sansit_book.ttf");
				txtvFatigueGrade.setCustomFont (_context, "fonts/Officina_sansit_book.ttf");
				txtvTime.setCustomFont (_context, "fonts/Officina_sansit_book.ttf");
				view.FindViewById<FontTextView> (Resource.Id.txtvRecordFrequencyTitle).setCustomFont (_context, "fonts/Officina_sansit_book.ttf");
				view.FindViewById<FontTextView> (Resource.Id.txtvFatigueGradeTitle).setCustomFont (_context, "fonts/Officina_sansit_book.ttf");
				view.FindViewById<FontTextView> (Resource.Id.txtvTimeTitle).setCustomFont (_context, "fonts/Officina_sansit_book.ttf");
			}

			// A heart rate of 0 or less counts as no reading and is shown as a dash.
			if (step.Cardio > 0) {
				txtvRecordFrequency.Text = step.Cardio.ToString ();
			} else {
				txtvRecordFrequency.Text = "-";
			}

			if (step.StepNo == 0) {
				view.FindViewById (Resource.Id.FatigueGradeRow).Visibility = ViewStates.Gone;
				view.FindViewById (Resource.Id.TempoRow).Visibility = ViewStates.Gone;
				view.FindViewById (Resource.Id.linearLayoutRowContainer).SetBackgroundColor (Color.Rgb (220, 220, 220));
				var path = ((SessionHeader)GetGroup (groupPosition)).Session.Percorso;
				// Selects this session's path in the shared service; the fatigue and
				// intense-effort lookups read that service's current path.
				_data.SelectPathByName (path);
			} else {
				view.FindViewById (Resource.Id.FatigueGradeRow).Visibility = ViewStates.Visible;
				view.FindViewById (Resource.Id.TempoRow).Visibility = ViewStates.Visible;
				// Set on every step, as for step 0 above, because recycled views may still carry the
				// white background of an earlier last child.
				view.FindViewById (Resource.Id.linearLayoutRowContainer).SetBackgroundColor (Color.Rgb (220, 220, 220));
				// A recorded grade is shown. With no grade but a path step whose maximum is above
				// 0, a dash is shown. Otherwise the row is hidden. ExtraInfo is also indexed by
				// StepNo - 1.
				if (step.Affaticamento > 0) {
					txtvFatigueGrade.Text = step.Affaticamento.ToString ();
				} else if (_data.CurrentPathInfo.ExtraInfo [step.StepNo - 1].GradoDiAffaticamentoMax > 0) {
					txtvFatigueGrade.Text = "-";
				} else {
					view.FindViewById (Resource.Id.FatigueGradeRow).Visibility = ViewStates.Gone;
				}
				// Convert.ToInt32 rounds to the nearest minute, ties to even. 90 seconds (1.5)
				// gives 2, 150 seconds (2.5) gives 2, and 30 seconds or less gives 0, which is
				// shown as a dash.
				var duration = System.Convert.ToInt32 (step.ElapsedTime.TotalMinutes);
				if (duration > 0) {
					txtvTime.Text = string.Format ("{0}'", duration);
				} else {
					txtvTime.Text = "-";
				}

				// Only the last step gets a white background and the standard row, which is hidden
				// for every row above.
				if (isLastChild) {
					view.FindViewById (Resource.Id.linearLayoutRowContainer).SetBackgroundColor (Color.White);
					view.FindViewById (Resource.Id.txtvStandarRowContainer).Visibility = ViewStates.Visible;
				}
			}

			return view;
		}

		public override int GetChildrenCount (int groupPosition)
		{
			return _recordData [groupPosition].Steps.Count;
		}

		public override Java.Lang.Object GetGroup (int groupPosition)
		{
			return new SessionHeader (_recordData [groupPosition]);
		}

		public override int GroupCount {
			get {
				return _recordData.Count;
			}
		}

		public override void OnGroupExpanded (int groupPosition)
		{
			// Collapses the previously expanded group first, so at most one session is open at a
			// time.
			if (LastSelectedGroupPosition != groupPosition && LastSelectedGroupPosition != -1) {
				_context.FindViewById<ExpandableListView> (Resource.Id.expandableListView1).CollapseGroup (LastSelectedGroupPosition);
			}

			base.OnGroupExpanded (groupPosition);

			LastSelectedGroupPosition = groupPosition;
		}

		public override long GetGroupId (int groupPosition)
		{
			return groupPosition;
		}

		public override View GetGroupView (int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
		{
			View view = convertView;
			Session session = ((SessionHeader)GetGroup (groupPosition)).Session;
			if (view == null) {
				view = _context.LayoutInflater.Inflate (Resource.Layout.RecordListGroupHeader, null);
			}

			view = view.FindViewById<LinearLayout> (Resource.Id.linearLayoutRecordGroupContainer);
			string date = string.Empty;
			// Only the date part is compared, so today's and yesterday's sessions get the Italian
			// words for those days whatever their time. Older sessions are formatted by
			// GetCorrectFormatDate.
			if (session.When.Date == DateTime.Today) {
				date = "oggi";
			} else if (session.When.Date.AddDays (1) == DateTime.Today) {
				date = "ieri";
			} else {
				date = GetCorrectFormatDate (session.When);
			}
			view.FindViewById<TextView> (Resource.Id.txtvRecordDate).Text = date;
			view.FindViewById<TextView> (Resource.Id.txtvRecordActivity).Text = session.Percorso;
			if (session.DurataInMinutes > 0) {
				var duration = string.Format ("{0}'", session.DurataInMinutes);
				view.FindViewById<TextView> (Resource.Id.txtvRecordTime).Text = duration;
			} else {
				view.FindViewById<TextView> (Resource.Id.txtvRecordTime).Text = "-";
			}
			if (session.Cardio > 0) {
				view.FindViewById<TextView> (Resource.Id.txtvRecordFrequency).Text = session.Cardio.ToString ();
			} else {
				view.FindViewById<TextView> (Resource.Id.txtvRecordFrequency).Text = "-";
			}

			return view;
		}

		public override bool HasStableIds {
			get {
				return true;
			}
		}

		public override bool IsChildSelectable (int groupPosition, int childPosition)
		{
			return false;
		}

		#endregion

		#region Private Helper Methods

		/// <summary>
		/// Maps 1 to 12 onto Italian month names. Any other value returns fallback text instead of
		/// throwing.
		/// </summary>
		private string GetMonthString (int month)
		{
			switch (month) {
			case 1:
				return "gennaio";
			case 2:
				return "febbraio";
			case 3:
				return "marzo";
			case 4:
				return "aprile";
			case 5:
				return "maggio";
			case 6:
				return "giugno";
			case 7:
				return "luglio";
			case 8:
				return "agosto";
			case 9:
				return "settembre";
			case 10:
				return "ottobre";
			case 11:
				return "novembre";
			case 12:
				return "dicembre";
			default:
				return "unknown month";
			}
		}

		private string GetDayString (DayOfWeek day)
		{
			switch (day) {
			case DayOfWeek.Monday:
				return "lun";
			case DayOfWeek.Tuesday:
				return "mar";
			case DayOfWeek.Wednesday:
				return "mer";
			case DayOfWeek.Thursday:
				return "gio";
			case DayOfWeek.Friday:
				return "ven";
			case DayOfWeek.Saturday:
				return "sab";
			case DayOfWeek.Sunday:
				return "dom";
			default:
				return "Unknown day";
			}
		}

		/// <summary>
		/// Joins the weekday abbreviation, day of month and month name with spaces and no year, so
		/// sessions a year apart can read the same.
		/// </summary>
		private string GetCorrectFormatDate (DateTime when)
		{
			return (GetDayString (when.DayOfWeek) + " " + when.Day + " " + GetMonthString (when.Month));
		}

		#endregion
	}

	[Activity (Label = "RecordActivity", ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/NoActionBar")]
	public class RecordActivity : Activity
	{
		#region Private Fields

		private List<Session> _data;
		private IRecordingsUtility _recordUtility;

		#endregion

		#region Public Methods

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);

			// Set our view from the layout resource
			SetContentView (Resource.Layout.RecordLayout);

			FindViewById (Resource.Id.imgvButtonClose).Click += (object sender, EventArgs e) => {
				Finish ();
			};

			_recordUtility = Resolver.Resolve<IRecordingsUtility> ();
			// Sorts oldest first, then reverses when the list is non-empty, giving newest first.
			_data = _recordUtility.Sessions.OrderBy (s => s.When).ToList ();

			// With no sessions, the empty-records view stays visible and no adapter is set.
			if (_data.Count > 0) {
				_data.Reverse ();
				FindViewById (Resource.Id.emptyRecords).Visibility = ViewStates.Gone;

				var lvwRecords = FindViewById<ExpandableListView> (Resource.Id.expandableListView1);

				lvwRecords.SetAdapter (new RecordExpandableListAdapter (this, _data));
				// Don't display the group divider images as they look like a view with a null background.
				lvwRecords.SetGroupIndicator (null);
				lvwRecords.Divider = null;
			}
		}

		#endregion
	}
}
