// Stand-in for the phone's display: the current screen as text. Activity and toolbar title, options menu items
// (id: title), drawer items (index: title, enabled|disabled), visible views with an id and text (list rows as
// [row N]), preferences (key: title, summary, value) and the open dialog.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Preference;
using Google.Android.Material.Navigation;
using RecyclerView = AndroidX.RecyclerView.Widget.RecyclerView;
using SwipeRefreshLayout = AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using ViewPager = AndroidX.ViewPager.Widget.ViewPager;

namespace StandIn
{
    public partial class Phone
    {
        /// <summary>The current screen as text.</summary>
        public string Screen()
        {
            string text = null;
            if (!Loop.Invoke(() => text = RenderScreen(), 10000))
                return "(the main thread is busy: no screen)\n";
            return text ?? "(no screen)\n";
        }

        string RenderScreen()
        {
            var sb = new StringBuilder();
            var activity = CurrentActivity;
            if (activity == null)
            {
                sb.AppendLine("== (no activity: the app has closed)");
                return sb.ToString();
            }
            var toolbar = (activity as AppCompatActivity)?.SupportToolbar;
            if (toolbar != null && toolbar.IsShown)
                sb.AppendLine($"== {activity.GetType().Name}: {toolbar.Title}");
            else
                sb.AppendLine($"== {activity.GetType().Name}");

            MenuImpl menu;
            try
            {
                menu = activity.BuildOptionsMenu();
            }
            catch (Exception e)
            {
                ReportError(e);
                menu = new MenuImpl();
            }
            var items = menu.Items.Where(i => i.IsVisible).ToList();
            if (items.Count > 0)
            {
                sb.AppendLine("menu:");
                foreach (var item in items)
                    sb.AppendLine($"  {item.ItemId}: {item.Title}{(item.IsEnabled ? "" : " (disabled)")}");
            }

            var nav = Find<NavigationView>(activity.Content);
            if (nav != null)
            {
                var drawer = nav.Parent as AndroidX.DrawerLayout.Widget.DrawerLayout;
                sb.AppendLine(drawer != null && drawer.IsOpen ? "drawer (open):" : "drawer:");
                foreach (var (item, depth, index) in DrawerItems(nav))
                    sb.AppendLine($"{new string(' ', 2 + depth * 2)}{index}: {item.Title}, {(item.IsEnabled ? "enabled" : "disabled")}{(item.IsChecked ? " (checked)" : "")}");
            }

            var views = new StringBuilder();
            RenderChildren(activity.Content, views, 1);
            if (views.Length > 0)
            {
                sb.AppendLine("views:");
                sb.Append(views);
            }

            Dialog[] dialogs;
            lock (Dialogs)
                dialogs = Dialogs.Where(d => d.IsShowing).ToArray();
            if (dialogs.Length > 0)
                RenderDialog(dialogs[dialogs.Length - 1], sb, dialogs.Length);
            return sb.ToString();
        }

        /// <summary>The drawer's items flattened in order, sub-menu items after their header, with their index.</summary>
        internal static List<(MenuItemImpl Item, int Depth, int Index)> DrawerItems(NavigationView nav)
        {
            var list = new List<(MenuItemImpl, int, int)>();
            void Walk(MenuImpl menu, int depth)
            {
                foreach (var item in menu.Items.Where(i => i.IsVisible))
                {
                    list.Add((item, depth, list.Count));
                    if (item.Sub != null)
                        Walk(item.Sub, depth + 1);
                }
            }
            Walk((MenuImpl)nav.Menu, 0);
            return list;
        }

        internal static T Find<T>(View root) where T : View
        {
            if (root is T found)
                return found;
            if (root is ViewGroup group)
            {
                foreach (var child in group.Children)
                {
                    var inner = Find<T>(child);
                    if (inner != null)
                        return inner;
                }
            }
            return null;
        }

        string Name(View view) => view.Id == View.NoId ? null : Res.IdName(view.Id);

        void RenderChildren(ViewGroup group, StringBuilder sb, int depth)
        {
            foreach (var child in group.Children.ToArray())
                RenderView(child, sb, depth);
        }

        void RenderView(View view, StringBuilder sb, int depth)
        {
            if (view.Visibility != ViewStates.Visible || view is Toolbar || view is NavigationView)
                return;
            string indent = new string(' ', depth * 2);
            if (view is PreferenceListView prefs)
            {
                RenderPreferences(prefs.Fragment.PreferenceScreen, sb, depth);
                return;
            }
            string name = Name(view);
            string text = TextOf(view);
            string bg = Background(view);
            // Plain layouts are not shown as headings; their children keep the indent.
            if (bg.Length == 0 && IsPlainLayout(view))
                name = null;
            var inner = new StringBuilder();
            int childDepth = name != null ? depth + 1 : depth;
            if (view is RecyclerView rv)
            {
                foreach (var holder in rv.Holders)
                {
                    if (holder.Position == RecyclerView.NoPosition || holder.ItemView.Visibility != ViewStates.Visible)
                        continue;
                    inner.AppendLine($"{new string(' ', childDepth * 2)}[row {holder.Position}]{Background(holder.ItemView)}");
                    RenderRow(holder.ItemView, inner, childDepth + 1);
                }
                if (inner.Length == 0)
                    text = "(empty)";
            }
            else if (view is ListView lv)
            {
                for (int i = 0; i < lv.ChildCount; i++)
                {
                    string mark = lv.ChoiceMode == ChoiceMode.Single ? (lv.IsItemChecked(i) ? " (checked)" : "") : "";
                    inner.AppendLine($"{new string(' ', childDepth * 2)}[row {i}]{mark}");
                    RenderRow(lv.GetChildAt(i), inner, childDepth + 1);
                }
                if (inner.Length == 0)
                    text = "(empty)";
            }
            else if (view is ViewPager pager)
            {
                int count = pager.Adapter?.Count ?? 0;
                text = count == 0 ? "(no pages)" : $"(page {pager.CurrentItem} of {count})";
                foreach (var page in pager.Pages)
                {
                    var pageView = pager.Children.FirstOrDefault(c => pager.Adapter.IsViewFromObject(c, page.Item));
                    inner.AppendLine($"{new string(' ', childDepth * 2)}[page {page.Position}]{(pageView != null ? " " + TextOf(pageView) : "")}");
                    if (pageView is ViewGroup pageGroup)
                        RenderChildren(pageGroup, inner, childDepth + 1);
                }
            }
            else if (view is ViewGroup group)
                RenderChildren(group, inner, childDepth);

            if (name != null && (text != null || inner.Length > 0 || bg.Length > 0 && inner.Length > 0))
                sb.AppendLine($"{indent}{name}:{(text != null ? " " + text : "")}{bg}");
            sb.Append(inner);
        }

        static bool IsPlainLayout(View view)
        {
            var type = view.GetType();
            return view is ViewGroup && type.Assembly == typeof(View).Assembly && !(view is RecyclerView || view is ListView || view is ViewPager || view is SwipeRefreshLayout);
        }

        /// <summary>A list row: its own text (when it is a plain text row) and its views.</summary>
        void RenderRow(View row, StringBuilder sb, int depth)
        {
            if (row is ViewGroup group)
                RenderChildren(group, sb, depth);
            else if ((Name(row) == null || row.Id == Android.Resource.Id.Text1) && TextOf(row) != null)
                sb.AppendLine($"{new string(' ', depth * 2)}{TextOf(row)}");
            else
                RenderView(row, sb, depth);
        }

        string TextOf(View view)
        {
            switch (view)
            {
                case EditText edit:
                    return string.IsNullOrEmpty(edit.Text) && edit.Hint != null ? $"\"\" (hint: {edit.Hint})" : $"\"{edit.Text}\"";
                case TextView tv:
                    return string.IsNullOrEmpty(tv.Text) ? null : tv.Text.Replace("\n", "\\n");
                case ImageView image:
                    if (image.ImageUri != null)
                        return $"(image {image.ImageUri})";
                    return image.ImageResource != 0 ? $"(image {Res.EntryName(image.ImageResource)})" : null;
                case ProgressBar _:
                    return "(busy)";
                case SwipeRefreshLayout swipe:
                    return swipe.Refreshing ? "(refreshing)" : null;
                default:
                    return null;
            }
        }

        string Background(View view)
        {
            if (view.BackgroundResource != 0)
                return $" [bg {Res.EntryName(view.BackgroundResource) ?? view.BackgroundResource.ToString()}]";
            if (view.BackgroundColor.HasValue)
                return $" [bg {view.BackgroundColor.Value}]";
            return "";
        }

        void RenderPreferences(PreferenceGroup group, StringBuilder sb, int depth)
        {
            if (group == null)
                return;
            foreach (var preference in group.Children)
            {
                if (!preference.Visible)
                    continue;
                string indent = new string(' ', depth * 2);
                if (preference is PreferenceGroup inner)
                {
                    sb.AppendLine($"{indent}[{inner.Title}]");
                    RenderPreferences(inner, sb, depth + 1);
                    continue;
                }
                string state = preference.Enabled ? "" : " (disabled)";
                sb.AppendLine($"{indent}{preference.Key ?? "-"}: {preference.Title ?? "-"}, {preference.Summary ?? "-"}, {preference.ValueText ?? "-"}{state}");
            }
        }

        void RenderDialog(Dialog dialog, StringBuilder sb, int open)
        {
            sb.AppendLine($"dialog: {dialog.TitleText}{(open > 1 ? $" ({open} dialogs open)" : "")}");
            if (dialog is AlertDialog alert)
            {
                if (!string.IsNullOrEmpty(alert.MessageText))
                {
                    foreach (var line in alert.MessageText.Split('\n'))
                        sb.AppendLine("  " + line);
                }
                if (dialog is ProgressDialog)
                    sb.AppendLine("  (spinner)");
                if (alert.ItemTexts != null)
                {
                    for (int i = 0; i < alert.ItemTexts.Length; i++)
                    {
                        string mark = alert.Mode == AlertDialog.ItemMode.SingleChoice ? (alert.ListView.IsItemChecked(i) ? "(*) " : "( ) ") : "";
                        sb.AppendLine($"  {mark}{i}: {alert.ItemTexts[i]}");
                    }
                }
                if (alert.CustomView != null)
                    RenderView(alert.CustomView, sb, 1);
                var buttons = new List<string>();
                foreach (var which in new[] { AlertDialog.ButtonPositive, AlertDialog.ButtonNegative, AlertDialog.ButtonNeutral })
                {
                    if (alert.Buttons.TryGetValue(which, out var button))
                        buttons.Add($"{ButtonName(which)} \"{button.Text}\"");
                }
                if (buttons.Count > 0)
                    sb.AppendLine("  buttons: " + string.Join(", ", buttons));
            }
            else
                RenderChildren(dialog.Frame, sb, 1);
        }

        static string ButtonName(int which) => which == AlertDialog.ButtonPositive ? "positive" : which == AlertDialog.ButtonNegative ? "negative" : "neutral";
    }
}
