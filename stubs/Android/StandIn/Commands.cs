// Stand-in for the user's hands: the device shell's commands (tap, longtap, pull, menu, drawer, home, back, pref,
// choose, button, type, sunmi, wait, screen), each run on the main thread; Run waits until the device is idle and
// returns the event lines the command caused, then the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Google.Android.Material.Navigation;
using RecyclerView = AndroidX.RecyclerView.Widget.RecyclerView;
using SwipeRefreshLayout = AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout;
using ViewPager = AndroidX.ViewPager.Widget.ViewPager;

namespace StandIn
{
    public partial class Phone
    {
        public const string SunmiAction = "com.sunmi.scanner.ACTION_DATA_CODE_RECEIVED";

        /// <summary>One shell command; returns the event lines it caused, then the screen.</summary>
        public string Run(string command)
        {
            lock (runGate)
            {
                MarkCommandStart();
                Execute((command ?? "").Trim());
                WaitIdle();
                string screen = Screen();
                return TakeEvents() + screen;
            }
        }

        void Execute(string line)
        {
            if (line.Length == 0)
                return;
            int space = line.IndexOf(' ');
            string name = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
            string args = space < 0 ? "" : line.Substring(space + 1).Trim();
            string[] words = args.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            switch (name)
            {
                case "screen":
                    return;
                case "tap":
                case "longtap":
                    if (words.Length < 1)
                        Log($"[shell] usage: {name} ID [ROW]");
                    else
                        OnMain(() => Tap(words[0], words.Length > 1 ? ParseInt(words[1]) : (int?)null, name == "longtap"));
                    return;
                case "pull":
                    OnMain(() => Pull(args));
                    return;
                case "menu":
                    OnMain(() => Menu(ParseInt(args)));
                    return;
                case "drawer":
                    OnMain(() => Drawer(ParseInt(args)));
                    return;
                case "home":
                    OnMain(Home);
                    return;
                case "back":
                    OnMain(Back);
                    return;
                case "pref":
                    OnMain(() => Pref(args));
                    return;
                case "choose":
                    OnMain(() => TopAlert()?.ChooseItem(ParseInt(args)));
                    return;
                case "button":
                    OnMain(() => Button(args.ToLowerInvariant()));
                    return;
                case "type":
                    OnMain(() => Type(args));
                    return;
                case "sunmi":
                    OnMain(() => Application.SendBroadcast(new Intent(SunmiAction).PutExtra("data", args)));
                    return;
                case "wait":
                    Thread.Sleep(Math.Max(0, ParseInt(args)));
                    return;
            }
            Func<string, string> handler;
            lock (registryGate)
                commands.TryGetValue(name, out handler);
            if (handler == null)
            {
                Log($"[shell] unknown command: {name}");
                return;
            }
            try
            {
                string result = handler(args);
                if (!string.IsNullOrEmpty(result))
                {
                    foreach (var l in result.TrimEnd('\n').Split('\n'))
                        Log(l);
                }
            }
            catch (Exception e)
            {
                ReportError(e);
            }
        }

        static int ParseInt(string text)
        {
            if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int value))
                return value;
            throw new ShellException($"not a number: '{text}'");
        }

        sealed class ShellException : Exception
        {
            public ShellException(string message) : base(message)
            {
            }
        }

        /// <summary>Runs a user action on the main thread; shell mistakes print as [shell], app exceptions as [error].</summary>
        void OnMain(Action action)
        {
            bool done = Loop.Invoke(() =>
            {
                try
                {
                    action();
                }
                catch (ShellException e)
                {
                    Log("[shell] " + e.Message);
                }
            });
            if (!done)
                Log("[shell] the main thread is still busy with the command");
        }

        Activity Top => CurrentActivity ?? throw new ShellException("no activity is running");

        Dialog TopDialog
        {
            get
            {
                lock (Dialogs)
                    return Dialogs.LastOrDefault(d => d.IsShowing);
            }
        }

        AlertDialog TopAlert() => TopDialog as AlertDialog ?? throw new ShellException("no dialog is open");

        /// <summary>The id named by the shell: an app id name, android:id/name, or a number.</summary>
        int IdOf(string name)
        {
            if (int.TryParse(name, NumberStyles.Integer, CultureInfo.InvariantCulture, out int number))
                return number;
            int id = name.StartsWith("android:id/") ? Res.Id("android:id", name.Substring(11)) : Res.Id("id", name);
            if (id == 0)
                throw new ShellException($"no id named '{name}'");
            return id;
        }

        /// <summary>Where the user can touch: the top dialog, or the activity when no dialog is open.</summary>
        IEnumerable<View> Roots()
        {
            var dialog = TopDialog;
            if (dialog != null)
                return new View[] { dialog.Frame };
            return new View[] { Top.Content };
        }

        static IEnumerable<View> Visible(View root)
        {
            if (root.Visibility != ViewStates.Visible)
                yield break;
            yield return root;
            if (root is ViewGroup group)
            {
                foreach (var child in group.Children.ToArray())
                {
                    foreach (var v in Visible(child))
                        yield return v;
                }
            }
        }

        View FindVisible(int id) => Roots().SelectMany(Visible).FirstOrDefault(v => v.Id == id);

        /// <summary>The view of row `row` of a list (RecyclerView, ListView, ViewPager page).</summary>
        static View Row(View list, int row)
        {
            switch (list)
            {
                case RecyclerView rv:
                    return rv.FindViewHolderForAdapterPosition(row)?.ItemView;
                case ListView lv:
                    return lv.GetChildAt(row);
                case ViewPager pager:
                    var page = pager.Pages.FirstOrDefault(p => p.Position == row);
                    return page.Item == null ? null : pager.Children.FirstOrDefault(c => pager.Adapter.IsViewFromObject(c, page.Item));
                default:
                    return null;
            }
        }

        static bool IsList(View v) => v is RecyclerView || v is ListView || v is ViewPager;

        void Tap(string idName, int? row, bool longTap)
        {
            int id = IdOf(idName);
            View target;
            if (row == null)
            {
                target = FindVisible(id) ?? throw new ShellException($"no visible view '{idName}' on the screen");
            }
            else
            {
                var named = FindVisible(id);
                if (named != null && IsList(named))
                {
                    target = Row(named, row.Value) ?? throw new ShellException($"'{idName}' has no row {row}");
                }
                else
                {
                    target = null;
                    foreach (var list in Roots().SelectMany(Visible).Where(IsList).ToList())
                    {
                        var rowView = Row(list, row.Value);
                        var inside = rowView == null ? null : Visible(rowView).FirstOrDefault(v => v.Id == id);
                        if (inside != null)
                        {
                            target = inside;
                            break;
                        }
                    }
                    if (target == null)
                        throw new ShellException($"no view '{idName}' in row {row} of a list on the screen");
                }
            }
            if (!Touch(target, longTap))
                Log($"[shell] nothing reacts to a {(longTap ? "long tap" : "tap")} on '{idName}'");
        }

        /// <summary>Delivers a touch to the view, or to the nearest ancestor that takes it (as Android's dispatch does).</summary>
        static bool Touch(View view, bool longTap)
        {
            for (var current = view; current != null; current = current.Parent as View)
            {
                if (current.Parent is AdapterView adapterView)
                {
                    int position = ((ViewGroup)adapterView).IndexOfChild(current);
                    bool own = longTap ? current.HasLongClickHandler : current.HasClickHandler;
                    if (own)
                        return longTap ? current.PerformLongClick() : current.PerformClick();
                    // A child of an AdapterView with no long-click handler of its own never gets
                    // an item long click here, whereas Android calls the item long-click listener.
                    // The item click passes the child's index among the attached children as both
                    // position and id, while Android adds the first visible position and takes the
                    // id from the adapter's item id.
                    return !longTap && adapterView.PerformItemClick(current, position, position);
                }
                if (longTap)
                {
                    if (current.HasLongClickHandler)
                        return current.PerformLongClick();
                    if (current.Clickable && current.HasClickHandler)
                        return false;
                }
                else if (current.HasClickHandler || current.Clickable || current.Focusable)
                {
                    // A view that is only focusable takes the tap here, whereas on Android a touch
                    // is consumed only by a clickable or long-clickable view and otherwise goes on
                    // to the parent.
                    current.PerformClick();
                    return true;
                }
                if (current.Parent is RecyclerView)
                    return false;
            }
            return false;
        }

        void Pull(string idName)
        {
            var view = FindVisible(IdOf(idName)) ?? throw new ShellException($"no visible view '{idName}' on the screen");
            for (var current = view; current != null; current = current.Parent as View)
            {
                if (current is SwipeRefreshLayout swipe)
                {
                    swipe.Pull();
                    return;
                }
            }
            throw new ShellException($"'{idName}' cannot be pulled to refresh");
        }

        void Menu(int itemId)
        {
            var activity = Top;
            var item = activity.BuildOptionsMenu().FindItem(itemId);
            if (item == null || !item.IsVisible)
                throw new ShellException($"no menu item {itemId}");
            if (!item.IsEnabled)
                throw new ShellException($"menu item {itemId} is disabled");
            activity.DispatchOptionsItemSelected(item);
        }

        void Home()
        {
            Top.DispatchOptionsItemSelected(new MenuItemImpl(0, Android.Resource.Id.Home, 0, "Home"));
        }

        void Back()
        {
            var dialog = TopDialog;
            if (dialog != null)
            {
                if (dialog.Cancelable)
                    dialog.Cancel();
                return;
            }
            Top.OnBackPressed();
        }

        void Drawer(int index)
        {
            var nav = Find<NavigationView>(Top.Content) ?? throw new ShellException("this screen has no drawer");
            var items = DrawerItems(nav);
            if (index < 0 || index >= items.Count)
                throw new ShellException($"the drawer has no item {index}");
            var item = items[index].Item;
            if (item.HasSubMenu)
                throw new ShellException($"drawer item {index} is a heading");
            if (!item.IsEnabled)
                throw new ShellException($"drawer item {index} is disabled");
            nav.Select(item);
        }

        void Pref(string key)
        {
            foreach (var view in Visible(Top.Content).OfType<PreferenceListView>().ToList())
            {
                var preference = view.Fragment.FindPreference(key);
                if (preference != null && preference.Visible)
                {
                    if (!preference.Enabled)
                        throw new ShellException($"preference '{key}' is disabled");
                    preference.PerformClick();
                    return;
                }
            }
            throw new ShellException($"no preference '{key}' on the screen");
        }

        void Button(string which)
        {
            int button;
            switch (which)
            {
                case "positive": button = AlertDialog.ButtonPositive; break;
                case "negative": button = AlertDialog.ButtonNegative; break;
                case "neutral": button = AlertDialog.ButtonNeutral; break;
                default: throw new ShellException("button positive|negative|neutral");
            }
            var dialog = TopAlert();
            if (!dialog.Buttons.ContainsKey(button))
                throw new ShellException($"the dialog has no {which} button");
            dialog.ClickButton(button);
        }

        void Type(string text)
        {
            EditText field;
            var dialog = TopDialog;
            if (dialog != null)
                field = Visible(dialog.Frame).OfType<EditText>().FirstOrDefault() ?? throw new ShellException("the dialog has no text field");
            else
            {
                var content = Top.Content;
                field = FocusedView.Current as EditText;
                if (field == null || !field.IsShown || field.RootView != content)
                    field = Visible(content).OfType<EditText>().FirstOrDefault() ?? throw new ShellException("no text field on the screen");
            }
            field.RequestFocus();
            field.TypeText(text);
        }
    }

    /// <summary>The device shell: reads commands a line at a time, echoes "> command" and prints what it caused and the screen.</summary>
    public static class Shell
    {
        public static void Run(Phone phone, System.IO.TextReader input, System.IO.TextWriter output)
        {
            string screen = phone.Screen();
            output.Write(phone.TakeEvents());
            output.Write(screen);
            output.Flush();
            string line;
            while ((line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                output.WriteLine("> " + line);
                if (line == "quit")
                    break;
                output.Write(phone.Run(line));
                output.Flush();
            }
        }
    }
}
