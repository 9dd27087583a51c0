/*
 * Feeds an expandable list of points of interest grouped by category. Each POIDividerList is one
 * group, holding its category name and its POIs. The adapter wraps a group in POIHeader and a POI
 * in POIChild because the Android adapter methods must return Java objects. Child rows show the
 * title and address and open POIDetailsActivity with the POI's coordinates on click, while group
 * rows show only the category. Item ids are plain positions.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Cardio.Core;

namespace CardioDroid
{
    public class POIDividerList : System.Collections.ObjectModel.ObservableCollection<POI>
    {
        public string Category { get; private set; }

        public POIDividerList(string category)
        {
            Category = category;
        }
    }

    public class POIHeader : Java.Lang.Object
    {
        public POIHeader(POIDividerList poiGroup)
        {
            POIGroup = poiGroup;
        }

        public POIDividerList POIGroup { get; set; }
    }

    public class POIChild : Java.Lang.Object
    {
        public POIChild(POI poi)
        {
            POI = poi;
        }
        public POI POI { get; set; }
    }

    public class POIExpandableListAdapter : BaseExpandableListAdapter
    {
        private Activity _context;

        private readonly List<POIDividerList> _poiGroupData;

        public POIExpandableListAdapter(Activity ctx, List<POIDividerList> data)
        {
            _context = ctx;
            _poiGroupData = data;
        }

        public override Java.Lang.Object GetChild(int groupPosition, int childPosition)
        {
            // A new wrapper is made on every call; ElementAt takes the child by position and
            // throws for a position outside the group.
            return new POIChild(_poiGroupData[groupPosition].ElementAt(childPosition));
        }

        public override long GetChildId(int groupPosition, int childPosition)
        {
            return childPosition;
        }

        public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
        {
            View view = convertView;
        
            if (view == null)
            {
                view = _context.LayoutInflater.Inflate(Resource.Layout.POICellLayout, null);
            }

            var child = ((POIChild)GetChild(groupPosition, childPosition)).POI;

            // The row view becomes the inner main_layout, and that inner layout is what gets
            // returned. When Android hands it back as convertView, FindViewById matches the view's
            // own id and returns it again, so recycled rows follow the same path.
            view = view.FindViewById<LinearLayout>(Resource.Id.main_layout);
            view.FindViewById<TextView>(Resource.Id.poi_name).Text = child.Title;
            view.FindViewById<TextView>(Resource.Id.poi_sub_name).Text = child.Address;


            // The row keeps the POI it shows; its one click handler, added when the row is
            // inflated, opens that POI, so a recycled row opens only its current one.
            view.Tag = new POIChild(child);
            if (convertView == null)
            {
                view.Click += delegate {
                    var shown = ((POIChild)view.Tag).POI;
                    var intent = new Intent(_context, typeof(POIDetailsActivity));
                    // Only the coordinates are passed, and POIDetailsActivity looks the POI up
                    // again from them.
                    intent.PutExtra(Constants.INTENT_EXTRA_LAT, shown.Position.Latitude);
                    intent.PutExtra(Constants.INTENT_EXTRA_LON, shown.Position.Longitude);
                    _context.StartActivity(intent);
                };
            }
            
            return view;
        }

        public override int GetChildrenCount(int groupPosition)
        {
            // An empty category still appears as a group, just with no rows under it.
            return _poiGroupData[groupPosition].Count;
        }

        public override Java.Lang.Object GetGroup(int groupPosition)
        {
            return new POIHeader(_poiGroupData[groupPosition]);
        }

        public override int GroupCount
        {
            get
            {
                return _poiGroupData.Count;
            }
        }

        public override long GetGroupId(int groupPosition)
        {
            return groupPosition;
        }

        public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
        {
            // Group rows ignore convertView and inflate a new layout on every call.
            View view = _context.LayoutInflater.Inflate(Resource.Layout.POIGroupLayout, null);

            string category = ((POIHeader)GetGroup(groupPosition)).POIGroup.Category;
            
            view.FindViewById<TextView>(Resource.Id.category_label).Text = category;

            view.Click += delegate {
             
            };

            return view;
        }

        public override bool HasStableIds
        {
            get { return true; }
        }

        public override bool IsChildSelectable(int groupPosition, int childPosition)
        {
            return true;
        }
    }
}
