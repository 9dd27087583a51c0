/*
 * Builds the rows of the steps list, one per StepAnnotation. StepNo 0 is drawn as a grey row
 * without arrows. Other rows show effort, time and cardio values, with "-" where a value is
 * missing. Steps listed in the current path's IntenseEffortSteps use the bold font and the rest
 * use the italic book font. Annotations are matched to path info by StepNo - 1, so step 1 reads
 * entry 0.
 */
using Android.App;
using Android.Widget;
using Android.Views;
using System.Collections.Generic;
using System.Linq;
using Cardio.Core;
using AD;
using Android.Graphics;
using System;


namespace CardioDroid
{

	class StepsAdapter : BaseAdapter<StepAnnotation>
	{
		List<StepAnnotation> items;
		Activity context;
		IGpsDataService data;

		public StepsAdapter (Activity context, List<StepAnnotation> items) 
		{
			this.context = context;
			this.items = items;
			this.data = Resolver.Resolve<IGpsDataService> ();
		}
		public override long GetItemId(int position)
		{
			return position;
		}
		public override StepAnnotation this[int position] {  
			get { return items[position]; }
		}
		public override int Count {
			get { return items.Count; }
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			View view = convertView; 
			var item = items [position];

			if (view == null) {
				view = context.LayoutInflater.Inflate (Resource.Layout.StepsListItem, null);
			}

			// The returned view is the inner steplayout. On recycling, FindViewById on it finds
			// its own id and returns it, so reused rows are handled the same way.
			view = view.FindViewById<LinearLayout> (Resource.Id.steplayout);

			var stepName = view.FindViewById<TextView> (Resource.Id.fasenamelbl);
			stepName.Text = items [position].Title;

			var borgView = view.FindViewById (Resource.Id.borg_view);
			// The effort block is always shown and the clock block always hidden, whatever the row
			// showed before.
			borgView.Visibility = ViewStates.Visible;

			var clockView = view.FindViewById (Resource.Id.clock_view);
			clockView.Visibility = ViewStates.Gone;

			var borgView_txt = view.FindViewById<FontTextView> (Resource.Id.efforturlbl);
			var clockView_txt = view.FindViewById<FontTextView> (Resource.Id.timeurlbl);
			var walkView_txt = view.FindViewById<FontTextView> (Resource.Id.walkurlbl);

			// Both branches set all six labels, so a recycled row never keeps the other font.
			if (data.CurrentPathInfo.IntenseEffortSteps.Contains(item.StepNo - 1)) {

				borgView_txt.setCustomFont(context, "fonts/Officina_sans_bold.ttf");
				clockView_txt.setCustomFont(context, "fonts/Officina_sans_bold.ttf");
				walkView_txt.setCustomFont(context, "fonts/Officina_sans_bold.ttf");

				var borgTitle = view.FindViewById<FontTextView> (Resource.Id.borgTitle);
				borgTitle.setCustomFont(context, "fonts/Officina_sans_bold.ttf");

				var clockTitle = view.FindViewById<FontTextView> (Resource.Id.clockTitle);
				clockTitle.setCustomFont(context, "fonts/Officina_sans_bold.ttf");

				var walkTitle = view.FindViewById<FontTextView> (Resource.Id.walkTitle);
				walkTitle.setCustomFont(context, "fonts/Officina_sans_bold.ttf");
			}
			else
			{
				borgView_txt.setCustomFont(context, "fonts/Officina_sansit_book.ttf");
				clockView_txt.setCustomFont(context, "fonts/Officina_sansit_book.ttf");
				walkView_txt.setCustomFont(context, "fonts/Officina_sansit_book.ttf");

				var borgTitle = view.FindViewById<FontTextView> (Resource.Id.borgTitle);
				borgTitle.setCustomFont(context, "fonts/Officina_sansit_book.ttf");

				var clockTitle = view.FindViewById<FontTextView> (Resource.Id.clockTitle);
				clockTitle.setCustomFont(context, "fonts/Officina_sansit_book.ttf");

				var walkTitle = view.FindViewById<FontTextView> (Resource.Id.walkTitle);
				walkTitle.setCustomFont(context, "fonts/Officina_sansit_book.ttf");
			}

			if (item.Cardio > 0) {
				walkView_txt.Text = item.Cardio.ToString ();
			} else {
				walkView_txt.Text = "-";
			}

			if (item.StepNo == 0)
			{
				var arrow1 = view.FindViewById (Resource.Id.arrow_effort);
				arrow1.Visibility = ViewStates.Gone;
				var arrow2 = view.FindViewById (Resource.Id.arrow_clock);
				arrow2.Visibility = ViewStates.Gone;

				var cell = view.FindViewById (Resource.Id.stepscell);
				cell.SetBackgroundColor (Color.Rgb(242, 242, 242));
			}
			else 
			{
				var arrow1 = view.FindViewById (Resource.Id.arrow_effort);
				arrow1.Visibility = ViewStates.Visible;
				var arrow2 = view.FindViewById (Resource.Id.arrow_clock);
				arrow2.Visibility = ViewStates.Visible;
				//defining the effortView
				if (item.Affaticamento > 0) {
					borgView_txt.Text = item.Affaticamento.ToString ();
				} else {
					// With no recorded effort, "-" marks a phase that has an effort target. A
					// phase whose maximum is 0 has no target, so its value and arrow are hidden.
					if (data.CurrentPathInfo.ExtraInfo[item.StepNo - 1].GradoDiAffaticamentoMax > 0) {
						borgView_txt.Text = "-";
					} 
					else 
					{
						borgView_txt.Text = string.Empty;
						var arrow = view.FindViewById (Resource.Id.arrow_effort);
						arrow.Visibility = ViewStates.Gone;
					}
				}

				// Convert.ToInt32 rounds to the nearest whole minute, with halves going to even.
				// 90 seconds is 1.5 and shows 2', 150 seconds is 2.5 and also shows 2', and up to
				// 30 seconds gives 0 and shows "-".
				int timeInMinutes = Convert.ToInt32 (item.ElapsedTime.TotalMinutes);
				if (timeInMinutes > 0) {
					clockView_txt.Text = string.Format("{0}'", timeInMinutes);
				} else {
					clockView_txt.Text = "-";
				}

				// The last row gets a white background, the others none, as a recycled row may
				// carry the header's grey or the last row's white.
				if (position == items.Count-1)
				{
					var cell = view.FindViewById (Resource.Id.stepscell);
					cell.SetBackgroundColor (Color.White);
				}
				else
				{
					view.FindViewById (Resource.Id.stepscell).SetBackgroundColor (Color.Transparent);
				}
			}




			return view;
		}
	}
}
