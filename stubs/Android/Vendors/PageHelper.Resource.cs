// Stand-in for Creuna.MonoDroid.PageHelper (its Resource class, filled by the app's Resource.UpdateIdValues).

namespace Creuna.MonoDroid.PageHelper
{
	/// <summary>
	/// Every field starts at 0 and PageIndicator at null, unlike the library, whose Resource fields
	/// start with its own ids; they only take values when the app's Resource.UpdateIdValues assigns
	/// them.
	/// </summary>
	public class Resource
	{
		public class Attribute
		{
			public static int activeDot;
			public static int dotCount;
			public static int dotDrawable;
			public static int dotSpacing;
			public static int dotType;
			public static int gdPageIndicatorStyle;
			public static int gravity;
		}

		public class Drawable
		{
			public static int gd_page_indicator_dot;
			public static int gd_page_indicator_dot_focused;
			public static int gd_page_indicator_dot_normal;
			public static int gd_page_indicator_dot_normal_focused;
			public static int gd_page_indicator_dot_normal_normal;
			public static int gd_page_indicator_dot_normal_pressed;
			public static int gd_page_indicator_dot_pressed;
			public static int gd_page_indicator_dot_selected;
			public static int gd_page_indicator_dot_selected_focused;
			public static int gd_page_indicator_dot_selected_normal;
			public static int gd_page_indicator_dot_selected_pressed;
		}

		public class Id
		{
			public static int bottom;
			public static int center;
			public static int center_horizontal;
			public static int center_vertical;
			public static int left;
			public static int multiple;
			public static int right;
			public static int single;
			public static int top;
		}

		public class Style
		{
			public static int GreenDroid;
			public static int GreenDroid_Widget;
			public static int GreenDroid_Widget_PageIndicator;
			public static int Theme_GreenDroid;
			public static int Theme_GreenDroid_Light;
			public static int Theme_GreenDroid_Light_NoTitleBar;
			public static int Theme_GreenDroid_NoTitleBar;
		}

		public class Styleable
		{
			public static int[] PageIndicator;
			public static int PageIndicator_activeDot;
			public static int PageIndicator_dotCount;
			public static int PageIndicator_dotDrawable;
			public static int PageIndicator_dotSpacing;
			public static int PageIndicator_dotType;
			public static int PageIndicator_gravity;
		}
	}
}
