// Stand-in for Android.Views menus (Mono.Android): IMenu, IMenuItem, ISubMenu, MenuInflater (menu XML).
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics.Drawables;
using Java.Lang;
using StandIn;

namespace Android.Views
{
    public partial interface IMenu
    {
        IMenuItem Add(int titleRes);
        IMenuItem Add(string title);
        IMenuItem Add(int groupId, int itemId, int order, int titleRes);
        IMenuItem Add(int groupId, int itemId, int order, string title);
        ISubMenu AddSubMenu(int titleRes);
        ISubMenu AddSubMenu(string title);
        ISubMenu AddSubMenu(int groupId, int itemId, int order, int titleRes);
        ISubMenu AddSubMenu(int groupId, int itemId, int order, string title);
        void Clear();
        IMenuItem FindItem(int id);
        IMenuItem GetItem(int index);
        bool HasVisibleItems { get; }
        void RemoveItem(int id);
        void RemoveGroup(int groupId);
        void SetGroupEnabled(int group, bool enabled);
        void SetGroupVisible(int group, bool visible);
        void SetGroupCheckable(int group, bool checkable, bool exclusive);
        int Size();
    }

    public partial interface ISubMenu : IMenu
    {
        IMenuItem Item { get; }
        ISubMenu SetHeaderTitle(string title);
        ISubMenu SetHeaderTitle(int titleRes);
    }

    public partial interface IMenuItem
    {
        int ItemId { get; }
        int GroupId { get; }
        int Order { get; }
        ICharSequence TitleFormatted { get; }
        IMenuItem SetTitle(int title);
        IMenuItem SetTitle(string title);
        IMenuItem SetIcon(int iconRes);
        IMenuItem SetIcon(Drawable icon);
        Drawable Icon { get; }
        void SetShowAsAction(ShowAsAction actionEnum);
        IMenuItem SetShowAsActionFlags(ShowAsAction actionEnum);
        IMenuItem SetEnabled(bool enabled);
        bool IsEnabled { get; }
        IMenuItem SetVisible(bool visible);
        bool IsVisible { get; }
        IMenuItem SetCheckable(bool checkable);
        bool IsCheckable { get; }
        IMenuItem SetChecked(bool @checked);
        bool IsChecked { get; }
        bool HasSubMenu { get; }
        ISubMenu SubMenu { get; }
    }

    public partial class MenuInflater : Java.Lang.Object
    {
        readonly Context context;

        public MenuInflater(Context context)
        {
            this.context = context;
        }

        /// <summary>Adds the items of menu XML (groups flattened, nested &lt;menu&gt; as sub-menus) to the menu.</summary>
        public void Inflate(int menuRes, IMenu menu)
        {
            var root = Phone.Require().Res.Xml(menuRes);
            Fill(root, menu, 0);
        }

        static void Fill(XElement element, IMenu menu, int groupId)
        {
            var res = Phone.Require().Res;
            foreach (var child in element.Elements())
            {
                switch (child.Name.LocalName)
                {
                    case "group":
                        bool groupEnabled = Res.Attr(child, "enabled") != "false";
                        bool groupVisible = Res.Attr(child, "visible") != "false";
                        int gid = res.Ref(Res.Attr(child, "id"));
                        int before = menu.Size();
                        Fill(child, menu, gid);
                        for (int i = before; i < menu.Size(); i++)
                        {
                            if (!groupEnabled)
                                menu.GetItem(i).SetEnabled(false);
                            if (!groupVisible)
                                menu.GetItem(i).SetVisible(false);
                            // Here "single" or "all" only marks the group's items checkable.
                            // Android's inflater also makes "single" groups exclusive, so checking
                            // one item unchecks the others.
                            if (Res.Attr(child, "checkableBehavior") is string behavior && behavior != "none")
                                menu.GetItem(i).SetCheckable(true);
                        }
                        break;
                    // Only id, orderInCategory, title, icon, enabled, visible, checkable and
                    // checked are read from an item. Android's inflater also applies showAsAction
                    // and other attributes, so items inflated here keep ShowAsAction at Never
                    // until code sets it.
                    case "item":
                        int id = res.Ref(Res.Attr(child, "id"));
                        int.TryParse(Res.Attr(child, "orderInCategory"), out int order);
                        string title = res.Text(Res.Attr(child, "title")) ?? "";
                        var sub = child.Element("menu");
                        IMenuItem item;
                        if (sub != null)
                        {
                            var subMenu = menu.AddSubMenu(groupId, id, order, title);
                            Fill(sub, subMenu, 0);
                            item = subMenu.Item;
                        }
                        else
                            item = menu.Add(groupId, id, order, title);
                        int icon = res.Ref(Res.Attr(child, "icon"));
                        if (icon != 0)
                            item.SetIcon(icon);
                        if (Res.Attr(child, "enabled") == "false")
                            item.SetEnabled(false);
                        if (Res.Attr(child, "visible") == "false")
                            item.SetVisible(false);
                        if (Res.Attr(child, "checkable") == "true")
                            item.SetCheckable(true);
                        if (Res.Attr(child, "checked") == "true")
                            item.SetChecked(true);
                        break;
                }
            }
        }
    }
}

namespace StandIn
{
    internal sealed class MenuImpl : Java.Lang.Object, Android.Views.ISubMenu
    {
        internal readonly List<MenuItemImpl> Items = new List<MenuItemImpl>();
        readonly MenuItemImpl owner;

        public MenuImpl()
        {
        }

        internal MenuImpl(MenuItemImpl owner)
        {
            this.owner = owner;
        }

        static string Text(int res) => Phone.Require().Res.GetString(res);

        public Android.Views.IMenuItem Add(int titleRes) => Add(0, 0, 0, Text(titleRes));
        public Android.Views.IMenuItem Add(string title) => Add(0, 0, 0, title);
        public Android.Views.IMenuItem Add(int groupId, int itemId, int order, int titleRes) => Add(groupId, itemId, order, Text(titleRes));

        public Android.Views.IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            var item = new MenuItemImpl(groupId, itemId, order, title);
            // Items keep insertion order within the same order value, as Android sorts them.
            int at = Items.FindLastIndex(i => i.Order <= order) + 1;
            Items.Insert(at, item);
            return item;
        }

        public Android.Views.ISubMenu AddSubMenu(int titleRes) => AddSubMenu(0, 0, 0, Text(titleRes));
        public Android.Views.ISubMenu AddSubMenu(string title) => AddSubMenu(0, 0, 0, title);
        public Android.Views.ISubMenu AddSubMenu(int groupId, int itemId, int order, int titleRes) => AddSubMenu(groupId, itemId, order, Text(titleRes));

        public Android.Views.ISubMenu AddSubMenu(int groupId, int itemId, int order, string title)
        {
            var item = (MenuItemImpl)Add(groupId, itemId, order, title);
            item.Sub = new MenuImpl(item);
            return item.Sub;
        }

        public void Clear() => Items.Clear();

        public Android.Views.IMenuItem FindItem(int id)
        {
            foreach (var item in Items)
            {
                if (item.ItemId == id)
                    return item;
                var found = item.Sub?.FindItem(id);
                if (found != null)
                    return found;
            }
            return null;
        }

        public Android.Views.IMenuItem GetItem(int index) => Items[index];
        public bool HasVisibleItems => Items.Any(i => i.IsVisible);
        public void RemoveItem(int id) => Items.RemoveAll(i => i.ItemId == id);
        public void RemoveGroup(int groupId) => Items.RemoveAll(i => i.GroupId == groupId);

        public void SetGroupEnabled(int group, bool enabled) => Items.Where(i => i.GroupId == group).ToList().ForEach(i => i.SetEnabled(enabled));
        public void SetGroupVisible(int group, bool visible) => Items.Where(i => i.GroupId == group).ToList().ForEach(i => i.SetVisible(visible));
        /// <summary>
        /// The exclusive argument is ignored, so checking one item never unchecks the others in its
        /// group. Android treats an exclusive group as radio buttons.
        /// </summary>
        public void SetGroupCheckable(int group, bool checkable, bool exclusive) => Items.Where(i => i.GroupId == group).ToList().ForEach(i => i.SetCheckable(checkable));

        public int Size() => Items.Count;

        public Android.Views.IMenuItem Item => owner;

        public Android.Views.ISubMenu SetHeaderTitle(string title)
        {
            // This renames the owning item. Android's sub-menu header title is separate and leaves
            // the item's own title unchanged.
            owner?.SetTitle(title);
            return this;
        }

        public Android.Views.ISubMenu SetHeaderTitle(int titleRes) => SetHeaderTitle(Text(titleRes));
    }

    internal sealed class MenuItemImpl : Java.Lang.Object, Android.Views.IMenuItem
    {
        internal MenuImpl Sub;
        string title;

        public MenuItemImpl(int groupId, int itemId, int order, string title)
        {
            GroupId = groupId;
            ItemId = itemId;
            Order = order;
            this.title = title;
        }

        public int ItemId { get; }
        public int GroupId { get; }
        public int Order { get; }
        public string Title => title;
        public ICharSequence TitleFormatted => title == null ? null : new JavaValue(title);
        public int IconRes { get; private set; }
        public Android.Views.ShowAsAction ShowAsAction { get; private set; }

        public Android.Views.IMenuItem SetTitle(int titleRes) => SetTitle(Phone.Require().Res.GetString(titleRes));

        public Android.Views.IMenuItem SetTitle(string title)
        {
            this.title = title;
            return this;
        }

        public Android.Views.IMenuItem SetIcon(int iconRes)
        {
            IconRes = iconRes;
            return this;
        }

        public Android.Views.IMenuItem SetIcon(Drawable icon)
        {
            IconRes = icon?.ResourceId ?? 0;
            return this;
        }

        public Drawable Icon => IconRes == 0 ? null : new Drawable(IconRes);

        public void SetShowAsAction(Android.Views.ShowAsAction actionEnum) => ShowAsAction = actionEnum;

        public Android.Views.IMenuItem SetShowAsActionFlags(Android.Views.ShowAsAction actionEnum)
        {
            ShowAsAction = actionEnum;
            return this;
        }

        public bool IsEnabled { get; private set; } = true;

        public Android.Views.IMenuItem SetEnabled(bool enabled)
        {
            IsEnabled = enabled;
            return this;
        }

        public bool IsVisible { get; private set; } = true;

        public Android.Views.IMenuItem SetVisible(bool visible)
        {
            IsVisible = visible;
            return this;
        }

        public bool IsCheckable { get; private set; }

        public Android.Views.IMenuItem SetCheckable(bool checkable)
        {
            IsCheckable = checkable;
            return this;
        }

        public bool IsChecked { get; private set; }

        public Android.Views.IMenuItem SetChecked(bool @checked)
        {
            IsChecked = @checked;
            return this;
        }

        public bool HasSubMenu => Sub != null;
        public Android.Views.ISubMenu SubMenu => Sub;

        public override string ToString() => title;
    }
}
