// Stand-in for Google.Android.Material.Navigation.NavigationView (Material): the drawer's menu (app:menu, with
// sub-menus) and header (app:headerLayout); choosing an item raises NavigationItemSelected.
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using StandIn;

namespace Google.Android.Material.Navigation
{
    [global::Android.Runtime.Register("com.google.android.material.navigation.NavigationView")]
    public partial class NavigationView : FrameLayout
    {
        readonly MenuImpl menu = new MenuImpl();

        public NavigationView(Context context) : base(context)
        {
        }

        public NavigationView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            if (attrs == null)
                return;
            int menuRes = attrs.GetAttributeResourceValue(null, "menu", 0);
            if (menuRes != 0)
                InflateMenu(menuRes);
            int header = attrs.GetAttributeResourceValue(null, "headerLayout", 0);
            if (header != 0)
                InflateHeaderView(header);
        }

        public IMenu Menu => menu;

        public View InflateHeaderView(int res)
        {
            var view = LayoutInflater.From(Context).Inflate(res, this, false);
            AddHeaderView(view);
            return view;
        }

        public void AddHeaderView(View view)
        {
            // The header view becomes a direct child of this layout, unlike Material, which puts
            // headers in a separate header container above the menu list.
            AddView(view);
        }

        public void InflateMenu(int resId) => new MenuInflater(Context).Inflate(resId, menu);

        public void SetCheckedItem(int id)
        {
            var item = menu.FindItem(id);
            if (item == null)
                return;
            Uncheck(menu);
            item.SetChecked(true);
        }

        static void Uncheck(MenuImpl m)
        {
            foreach (var item in m.Items)
            {
                item.SetChecked(false);
                if (item.Sub != null)
                    Uncheck(item.Sub);
            }
        }

        public event EventHandler<NavigationItemSelectedEventArgs> NavigationItemSelected;

        public partial class NavigationItemSelectedEventArgs : EventArgs
        {
            public NavigationItemSelectedEventArgs(bool handled, IMenuItem menuItem)
            {
                Handled = handled;
                MenuItem = menuItem;
            }

            public bool Handled { get; set; }
            public IMenuItem MenuItem { get; }
        }

        /// <summary>A tap on a drawer item.</summary>
        internal bool Select(IMenuItem item)
        {
            bool handled = false;
            if (NavigationItemSelected != null)
            {
                var args = new NavigationItemSelectedEventArgs(true, item);
                NavigationItemSelected(this, args);
                handled |= args.Handled;
            }
            if (handled && item.IsCheckable)
                SetCheckedItem(item.ItemId);
            return handled;
        }
    }
}
