/*
 * Lets a warehouse user load carpets for a delivery route and take photos of scanned items,
 * against a SQL Server database reached through Helper.dbHelper. In NewPicking the user picks a
 * coming shipment day, then one of that day's routes, and the route's carpets fill a RecyclerView;
 * ValidateCode then matches a scanned number to a listed carpet, marks it loaded and saves it. The
 * CurrentDate and CurrentRoute setters chain the reloads: a new day resets the route, and every
 * route assignment requeries the carpet list, so the day must be set before the route. Notes
 * photographs the current scanned item into a DCIM folder and shows its pictures in a tabbed
 * pager. Pending only inflates a layout.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using System;
using System.Collections.Generic;
using Android.Content;
using Warehouse.Library.Data.Tables;
using AndroidX.RecyclerView.Widget;
using System.Data;
using Android.Media;
using System.Linq;
using AndroidX.SwipeRefreshLayout.Widget;
using Warehouse.Library.Views;
using static Warehouse.Fragments.Notes;
using Android.App;
using static AndroidX.RecyclerView.Widget.RecyclerView;
using Google.Android.Material.Tabs;
using Xamarin.Essentials;
using System.Data.SqlClient;
using Android.Util;
using AndroidX.ViewPager.Widget;
using Google.Android.Material.Snackbar;
using Google.Android.Material.FloatingActionButton;
using Java.Util;
using Android.Net;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using System.Xml.Serialization;
using System.Diagnostics;
using Warehouse.Library.Adapters;
using Warehouse.Library;

namespace Warehouse.Fragments
{
    /// <summary>
    /// Picking screen whose picking view only works against SQL Server; the state that drives its
    /// queries is the day and route chosen in the two dialogs.
    /// </summary>
    public class NewPicking : AndroidX.Fragment.App.Fragment
    {
        TextView Day;
        TextView Route;
        TextView Sort;

        /// <summary>
        /// Looked up in OnCreateView only when the SQL Server layout is inflated; otherwise they
        /// stay null.
        /// </summary>
        CarpetFeature Seazon;
        CarpetFeature Collaborator;
        CarpetFeature Code;

        private SwipeRefreshLayout refresher;
        private AndroidX.RecyclerView.Widget.RecyclerView rv;
        private AndroidX.RecyclerView.Widget.RecyclerView.LayoutManager lm;
        private CarpetAdapter da;

        /// <summary>
        /// Start at DateTime.MinValue and Guid.Empty, so the first real day chosen always counts as
        /// a change in the CurrentDate setter.
        /// </summary>
        private DateTime _currentdate = DateTime.MinValue;
        private Guid _CurrentRoute = Guid.Empty;


        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = null;

            // The type name is checked because every query below casts Helper.dbHelper to
            // Library.Data.SqlServerHelper for its ConnectionString. With any other helper the
            // plain layout is used and none of the fields are wired, which leaves da null for
            // ValidateCode.
            if (Helper.dbHelper.GetType().Name == "SqlServerHelper")
            {
                view = inflater.Inflate(Resource.Layout.pending_picking_layout, container, false);
                Day = view.FindViewById<TextView>(Resource.Id.Day);
                Route = view.FindViewById<TextView>(Resource.Id.Route);
                Sort = view.FindViewById<TextView>(Resource.Id.Sort);

                Seazon = view.FindViewById<CarpetFeature>(Resource.Id.Seazon);
                Collaborator = view.FindViewById<CarpetFeature>(Resource.Id.Collaborator);
                Code = view.FindViewById<CarpetFeature>(Resource.Id.Codd);

                Day.Click += Day_Click;
                Route.Click += Route_Click;
                Sort.Click += Sort_Click;

                rv = view.FindViewById<AndroidX.RecyclerView.Widget.RecyclerView>(Resource.Id.rv);
                // The adapter starts with an empty list so ItemCount is 0 until a route is chosen.
                da = new CarpetAdapter(new List<ScannedCarpets>());
                rv.SetAdapter(da);

                lm = new LinearLayoutManager(Activity);
                rv.SetLayoutManager(lm);

                refresher = view.FindViewById<SwipeRefreshLayout>(Resource.Id.swiperefresher);
                refresher.Refreshing = false;
                refresher.Refresh += HandleRefresh;

            }
            else
            {
                view = inflater.Inflate(Resource.Layout.new_picking_layout, container, false);
            }

            return view;
        }

        private void HandleRefresh(object sender, EventArgs e)
        {
            // Clears the list the adapter currently holds in place, then swaps in a freshly
            // queried list for the current day and route; the spinner is stopped by hand because
            // the query runs synchronously on this handler.
            da.ClearData();
            da.NotifyDataSetChanged();

            da.SetData(GetRouteCarpets());

            refresher.Refreshing = false;

        }

        public override void OnResume()
        {
            base.OnResume();
        }

        private void Sort_Click(object sender, EventArgs e)
        {
        }

        private void Route_Click(object sender, EventArgs e)
        {
            try
            {
                // Routes come from the current day, so with no day chosen yet this queries
                // DateTime.MinValue's date.
                var dayroutes = GetDayRoutes();
                EventHandler<DialogClickEventArgs> choose = delegate (object s, DialogClickEventArgs args)
                {
                    // A Which value of -1 is the dialog's positive button ("Εντάξει"). The
                    // negative button and taps on list items are ignored, so a selection only
                    // takes effect on confirmation. With no route checked (position -1) the
                    // route stays as it was.
                    if (args.Which == -1)
                    {
                        int position = ((AlertDialog)s).ListView.CheckedItemPosition;
                        if (position < 0) return;
                        // ElementAt(position) and Values.ToArray() walk the same unchanged
                        // dictionary, so a list position maps back to the same key and name.
                        var selection = dayroutes.ElementAt(position);
                        CurrentRoute = selection.Key;
                        Route.Text = selection.Value;
                    }
                };

                // IndexOf gives -1 when the current route is not among the day's routes (for
                // instance Guid.Empty), which shows the list with nothing checked.
                int currentroute = dayroutes.Keys.ToList().IndexOf(CurrentRoute);
                var dialog = new AlertDialog.Builder(Context)
                    .SetTitle(Resource.String.Routes)
                    .SetPositiveButton("Εντάξει", choose)
                    .SetNegativeButton("Ακυρο", delegate { /* ignored */ })
                    .SetSingleChoiceItems(dayroutes.Values.ToArray(), currentroute, delegate { /* ignored */ })
                    .Show();
            }
            catch (Exception ex)
            {
                Toast.MakeText(Activity, ex.Message, ToastLength.Short).Show();
            }
        }

        private void Day_Click(object sender, EventArgs e)
        {
            try
            {
                // Days are shown as long date strings in the current culture and parsed back with
                // DateTime.Parse on confirmation, so display and parsing rely on the same culture.
                List<string> days = GetNextRoutes().Select(i => i.ToLongDateString()).ToList();

                EventHandler<DialogClickEventArgs> choose = delegate (object s, DialogClickEventArgs args)
                {
                    // Any failure in reading the checked position or parsing the text is turned
                    // into a toast here, because the dialog callback runs outside the outer try.
                    try
                    {
                        if (args.Which == -1)
                        {
                            int position = ((AlertDialog)s).ListView.CheckedItemPosition;
                            string selection = days[position];
                            CurrentDate = DateTime.Parse(selection);
                            Day.Text = selection;
                        }
                    }
                    catch (Exception ex)
                    {
                        Toast.MakeText(Activity, ex.Message, ToastLength.Short).Show();
                    }
                };

                // Finds the entry matching the current day; when there is none, dayselected is
                // null and IndexOf returns -1, so no day is pre-checked.
                var dayselected = days.Where(i => i == CurrentDate.ToLongDateString()).FirstOrDefault();
                int currentday = days.IndexOf(dayselected);
                var dialog = new AlertDialog.Builder(Context)
                    .SetTitle(Resource.String.Days)
                    .SetPositiveButton("Εντάξει", choose)
                    .SetNegativeButton("Ακυρο", delegate { /* ignored */ })
                    .SetSingleChoiceItems(days.ToArray(), currentday, delegate { /* ignored */ })
                    .Show();
            }
            catch (Exception ex)
            {
                Toast.MakeText(Activity, ex.Message, ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// Assigning a different day resets the route: with exactly one route that day it is chosen
        /// and named automatically, otherwise the route is cleared to Guid.Empty and the route text
        /// emptied. Either way the CurrentRoute setter reloads the list.
        /// </summary>
        private DateTime CurrentDate
        {
            get { return _currentdate; }
            set
            {
                DateTime oldvalue = _currentdate;
                // Stored before GetDayRoutes runs, since that query and the carpet query read
                // CurrentDate.
                _currentdate = value;
                // Reassigning the same day leaves the route and list untouched.
                if (!Object.Equals(oldvalue, value))
                {
                    var routes = GetDayRoutes();
                    if (routes.Count() == 1)
                    {
                        CurrentRoute = routes.ElementAt(0).Key;
                        Route.Text = routes.ElementAt(0).Value;
                    }
                    else
                    {
                        CurrentRoute = Guid.Empty;
                        Route.Text = null;
                    }
                }
            }
        }

        /// <summary>
        /// Every assignment, even of the same Guid, reloads the adapter from the database; the
        /// query reads CurrentDate, so the day has to be set first.
        /// </summary>
        private Guid CurrentRoute
        {
            get { return _CurrentRoute; }
            set
            {
                _CurrentRoute = value;
                da.SetData(GetRouteCarpets());
            }
        }

        /// <summary>
        /// Opens a fresh connection per call; the reader is closed explicitly before the using
        /// block disposes the connection.
        /// </summary>
        private List<DateTime> GetNextRoutes()
        {
            List<DateTime> result = new List<DateTime>();

            using (SqlConnection con = new SqlConnection(((Library.Data.SqlServerHelper)Helper.dbHelper).ConnectionString))
            {
                // The coming route days: every day from today on that has a shipment, nearest
                // first, without the time of day.
                con.Open();
                SqlCommand cmd = new SqlCommand("select distinct cast(Day as date) as Day from Shipments where Day >= @Today order by Day", con);
                cmd.Parameters.Add(new SqlParameter("Today", DateTime.Today));
                SqlDataReader rdr = cmd.ExecuteReader();
                while (rdr.Read())
                {
                    result.Add((DateTime)rdr["Day"]);
                }
                rdr.Close();
            }

            return result;
        }

        private Dictionary<Guid, string> GetDayRoutes()
        {
            // Keys are route OIDs, so a route with several shipments on the day appears once; the
            // indexer assignment would also overwrite rather than throw on a repeated key.
            Dictionary<Guid, string> result = new Dictionary<Guid, string>();

            using (SqlConnection con = new SqlConnection(((Library.Data.SqlServerHelper)Helper.dbHelper).ConnectionString))
            {
                // The routes with a shipment on the chosen day: route OID -> route name, by name.
                con.Open();
                SqlCommand cmd = new SqlCommand("select distinct r.OID, r.DESCRIPTION from Shipments s join Routes r on r.OID = s.Route " +
                                                "where s.Day >= @Day and s.Day < @Next order by r.DESCRIPTION", con);
                // The half-open range [day, next day) takes every shipment time on the chosen
                // date; for CurrentDate 5 March it matches 5 March 00:00 up to but not including 6
                // March 00:00.
                cmd.Parameters.Add(new SqlParameter("Day", CurrentDate.Date));
                cmd.Parameters.Add(new SqlParameter("Next", CurrentDate.Date.AddDays(1)));
                SqlDataReader rdr = cmd.ExecuteReader();
                while (rdr.Read())
                {
                    result[(Guid)rdr["OID"]] = (string)rdr["DESCRIPTION"];
                }
                rdr.Close();
            }
            return result;
        }

        private List<ScannedCarpets> GetRouteCarpets()
        {
            // On a SqlException the list holds the rows read so far, possibly none, and is still
            // returned.
            List<ScannedCarpets> result = new List<ScannedCarpets>();

            using (SqlConnection con = new SqlConnection(((Library.Data.SqlServerHelper)Helper.dbHelper).ConnectionString))
            {
                // The carpets of the chosen route's shipments on the chosen day, in shelf order.
                // Whole rows are read, since a scan saves the row back with InsertOrUpdateCarpet.
                // A server error is shown here: the setters and the refresh that call this
                // method have no catch of their own.
                try
                {
                    con.Open();
                    SqlCommand cmd = new SqlCommand("select c.* from ShipmentCarpets i join Shipments s on s.OID = i.Shipment " +
                                                    "join ScannedCarpets c on c.OID = i.Carpet left join Shelves sh on sh.OID = c.Shelf " +
                                                    "where s.Route = @Route and s.Day >= @Day and s.Day < @Next order by sh.CODE, c.OID", con);
                    cmd.Parameters.Add(new SqlParameter("Route", CurrentRoute));
                    cmd.Parameters.Add(new SqlParameter("Day", CurrentDate.Date));
                    cmd.Parameters.Add(new SqlParameter("Next", CurrentDate.Date.AddDays(1)));
                    SqlDataReader rdr = cmd.ExecuteReader();
                    while (rdr.Read())
                    {
                        // Each row is mapped to a ScannedCarpets by the helper's generic Read,
                        // which is why the query selects c.*.
                        result.Add(Library.Data.SqlServerHelper.Read<ScannedCarpets>(rdr));
                    }
                    rdr.Close();
                }
                catch (SqlException ex)
                {
                    Helper.ErrorMessage("Είδη δρομολογίου", ex.Message, false);
                }
            }
            return result;
        }

        /// <summary>
        /// Called with a scanned code; matches it by OID against the carpets on screen. Only a
        /// single match is saved; no match, several matches or a non-numeric code play the error
        /// tone and end at the shared dialog below.
        /// </summary>
        public void ValidateCode(Library.Result Code)
        {
            // Both checks cover the screen before any route is loaded or when the plain layout was
            // inflated and da was never created.
            if (Object.Equals(da, null)) { Helper.PlaySound(Tone.SupError); return; }
            if (Object.Equals(da.items, null)) { Helper.PlaySound(Tone.SupError); return; }

            long result;
            string ErrorText = "";

            // The scanned text must parse as a 64-bit integer to be compared with OID; for example
            // "00123" parses to 123 and matches a carpet with OID 123.
            if (Int64.TryParse(Code.Text, out result))
            {
                // Counting matches instead of taking the first keeps a repeated OID in the list
                // from being marked twice.
                List<ScannedCarpets> matches = da.items.Where(o => o.OID == result).ToList();
                int count = matches.Count();
                if (count == 0)
                {
                    Helper.PlaySound(Tone.SupError);
                    ErrorText = string.Format("Ο κωδικός {0} δεν είναι στην λίστα", Code.Text);
                }
                else if (count == 1)
                {
                    var carpet = matches[0];
                    // Scrolls to the matched row so the user sees which carpet was ticked.
                    rv.ScrollToPosition(da.items.IndexOf(carpet));

                    // The flags are set before saving so the record passed to InsertOrUpdateCarpet
                    // already carries the loaded state and checkout time; a failed save puts the
                    // old ones back.
                    bool loaded = carpet.Loaded;
                    DateTime checkout = carpet.CheckOut;
                    carpet.Loaded = true;
                    carpet.CheckOut = DateTime.Now;
                    // On success the tone plays and the row's check is redrawn; the method returns
                    // before the shared dialog.
                    if (Helper.dbHelper.InsertOrUpdateCarpet(carpet))
                    {
                        Helper.PlaySound(Tone.CdmaHighL);
                        carpet.Loaded = true;
                        da.NotifyDataSetChanged();
                        return;
                    }
                    else
                    {
                        // Restores the in-memory carpet so the list keeps showing the state that
                        // is still in the database.
                        carpet.Loaded = loaded;
                        carpet.CheckOut = checkout;
                        Helper.PlaySound(Tone.SupError);

                        new AlertDialog.Builder(Activity)
                            .SetIconAttribute(Android.Resource.Attribute.AlertDialogIcon)
                            .SetTitle("Αποθήκευση μεταβολών")
                            .SetMessage("Η εγγραφή δεν τροποποιήθηκε")
                            .SetPositiveButton(Resource.String.Ok, (s, ev) =>
                            {
                            })
                            .Show();
                        // Returns so the shared dialog, whose ErrorText is still empty here, is
                        // not shown on top of this one.
                        return;
                    }
                }
                else
                {
                    Helper.PlaySound(Tone.SupError);
                    ErrorText = string.Format("Ο κωδικός {0} βρέθηκε παραπάνω από μία φορές", Code.Text);
                }
            }
            else
            {
                Helper.PlaySound(Tone.SupError);
                ErrorText = string.Format("Ο κωδικός {0} δεν πληρεί τις προϋποθέσεις", Code.Text);
            }

            // Reached only by the three failure cases that set ErrorText.
            new AlertDialog.Builder(Activity)
                .SetTitle("Επαλήθευση κωδικού")
                .SetPositiveButton("Εντάξει", delegate { /* ignored */ })
                .SetMessage(ErrorText)
                .Show();
        }


        /// <summary>
        /// Holds the carpets shown for the current route; items is public so ValidateCode can
        /// search and scroll by index, and SetData replaces the list object rather than copying
        /// into it.
        /// </summary>
        private class CarpetAdapter : AndroidX.RecyclerView.Widget.RecyclerView.Adapter
        {
            /// <summary>
            /// Raised from the view holders' clicks only when something has subscribed; the
            /// null-conditional invoke makes an unsubscribed click a no-op.
            /// </summary>
            public event EventHandler<CarpetAdapterClickEventArgs> ItemClick;
            public event EventHandler<CarpetAdapterClickEventArgs> ItemLongClick;
            public List<ScannedCarpets> items;

            public CarpetAdapter(List<ScannedCarpets> data)
            {
                items = data;
            }

            void OnClick(CarpetAdapterClickEventArgs args) => ItemClick?.Invoke(this, args);
            void OnLongClick(CarpetAdapterClickEventArgs args) => ItemLongClick?.Invoke(this, args);

            public override AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
            {
                return new CarpetAdapterViewHolder(LayoutInflater.From(parent.Context).Inflate(Resource.Layout.carpets_items_list, parent, false), OnClick, OnLongClick);
            }

            /// <summary>
            /// Guards against items being set to null through SetData or the public field.
            /// </summary>
            public override int ItemCount
            {
                get
                {
                    if (Object.Equals(items, null))
                    {
                        return 0;
                    }
                    return items.Count;
                }
            }

            /// <summary>
            /// Looks the shelf up in the helper's in-memory Shelves collection on every bind; "???"
            /// is shown when no shelf has that OID. The three lookups below follow the same pattern
            /// for categories, colors and sizes.
            /// </summary>
            string GetShelf(Guid OID)
            {
                string result = "???";

                var shelf = Helper.dbHelper.Shelves.Where(s => s.OID == OID).FirstOrDefault();
                if (!Object.Equals(shelf, null))
                {
                    result = shelf.CODE;
                }

                return result;
            }

            string GetCategory(Guid OID)
            {
                string result = "???";

                var Category = Helper.dbHelper.Categories.Where(s => s.OID == OID).FirstOrDefault();
                if (!Object.Equals(Category, null))
                {
                    result = Category.DESCRIPTION;
                }

                return result;
            }

            string GetColor(Guid OID)
            {
                string result = "???";

                var Color = Helper.dbHelper.Colors.Where(s => s.OID == OID).FirstOrDefault();
                if (!Object.Equals(Color, null))
                {
                    result = Color.DESCRIPTION;
                }

                return result;
            }

            string GetSize(Guid OID)
            {
                string result = "???";

                var Size = Helper.dbHelper.Sizes.Where(s => s.OID == OID).FirstOrDefault();
                if (!Object.Equals(Size, null))
                {
                    result = Size.DESCRIPTION;
                }

                return result;
            }

            /// <summary>
            /// The cast assumes every holder came from OnCreateViewHolder, which only creates
            /// CarpetAdapterViewHolder.
            /// </summary>
            public override void OnBindViewHolder(AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder viewHolder, int position)
            {
                ScannedCarpets carpet = items[position];
                CarpetAdapterViewHolder holder = viewHolder as CarpetAdapterViewHolder;

                holder.Code.Text = items[position].OID.ToString();
                holder.Shelf.Text = GetShelf(items[position].Shelf);
                holder.Category.Text = GetCategory(items[position].Category);
                holder.Size.Text = GetSize(items[position].Size);
                holder.Color.Text = GetColor(items[position].Color);

                if (carpet.Loaded)
                {
                    holder.Check.Visibility = ViewStates.Visible;
                }
                else
                {
                    // Invisible rather than Gone keeps the icon's space, so rows line up whether
                    // or not the carpet is loaded.
                    holder.Check.Visibility = ViewStates.Invisible;
                }
            }

            /// <summary>
            /// Empties the current list object itself, so any other reference to that same list
            /// also becomes empty.
            /// </summary>
            public void ClearData()
            {
                items.Clear();
                NotifyDataSetChanged();
            }

            public void SetData(List<ScannedCarpets> Data)
            {
                items = Data;
                NotifyDataSetChanged();
            }
        }

        /// <summary>
        /// Caches the row's views once so binding does not repeat FindViewById.
        /// </summary>
        public class CarpetAdapterViewHolder : AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder
        {
            public TextView Code { get; private set; }
            public TextView Category { get; private set; }
            public TextView Color { get; private set; }
            public TextView Size { get; private set; }
            public TextView Shelf { get; private set; }
            public ImageView Check { get; private set; }

            public CarpetAdapterViewHolder(View itemView, Action<CarpetAdapterClickEventArgs> clickListener, Action<CarpetAdapterClickEventArgs> longClickListener) : base(itemView)
            {
                // AdapterPosition is read when the click happens, not when the holder is built, so
                // a recycled holder reports its current row.
                itemView.Click += (sender, e) => clickListener(new CarpetAdapterClickEventArgs { View = itemView, Position = AdapterPosition });
                itemView.LongClick += (sender, e) => longClickListener(new CarpetAdapterClickEventArgs { View = itemView, Position = AdapterPosition });

                Code = itemView.FindViewById<TextView>(Resource.Id.CarpetCode);
                Category = itemView.FindViewById<TextView>(Resource.Id.Category);
                Color = itemView.FindViewById<TextView>(Resource.Id.Color);
                Size = itemView.FindViewById<TextView>(Resource.Id.Size);
                Shelf = itemView.FindViewById<TextView>(Resource.Id.Shelf);
                Check = itemView.FindViewById<ImageView>(Resource.Id.CheckImage);
            }
        }

        public class CarpetAdapterClickEventArgs : EventArgs
        {
            public View View { get; set; }
            public int Position { get; set; }
        }
    }

    /// <summary>
    /// Scan screen that photographs the current item: the camera app writes the picture to a file
    /// named after the item's OID, the file is announced to the media scanner, and the image pager
    /// is pointed back at that item.
    /// </summary>
    public class Notes : Tempates.ScanTemplate
    {
        ViewPager viewPager;
        FloatingActionButton fab;
        /// <summary>
        /// All three permissions are requested together under one request code, though only the
        /// camera permission is checked before capturing.
        /// </summary>
        static readonly string[] REQUIRED_PERMISSIONS = { Android.Manifest.Permission.Camera, Android.Manifest.Permission.ReadExternalStorage, Android.Manifest.Permission.WriteExternalStorage };
        static readonly int RC_REQUEST_CAMERA_PERMISSION = 1000;
        private const int RC_TAKE_PICTURE = 102;

        private Java.IO.File _dir;
        private Java.IO.File _file;

        /// <summary>
        /// Both constructors set Name for the base scan template; the second passes a layout id
        /// through to it.
        /// </summary>
        public Notes() : base() { Name = "Notes"; }
        public Notes(int Layout) : base(Layout) { Name = "Notes"; }

        public override View OnCreateView(LayoutInflater inflater, Android.Views.ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            viewPager = view.FindViewById<ViewPager>(Resource.Id.viewpager);
            // The pager's adapter is reassigned to an item by OID after a capture or a scan; the
            // tabs follow the pager's pages.
            viewPager.Adapter = new Library.Adapters.CarpetImagesAdapter(Context);
            view.FindViewById<TabLayout>(Resource.Id.tabs).SetupWithViewPager(viewPager, true);

            fab = view.FindViewById<FloatingActionButton>(Resource.Id.fab);
            fab.Click += Fab_Click;

            return view;
        }

        private void Fab_Click(object sender, EventArgs e)
        {
            // A photo needs a current item because the file name is built from CurrentItem.OID.
            if (Object.Equals(CurrentItem, null))
            {
                Helper.ErrorMessage("Λήψη φωτογραφίας", "Δεν έχετε επιλέξει είδος", false);
                return;
            }

            StrictMode.SetVmPolicy(new StrictMode.VmPolicy.Builder().Build());
            if (ContextCompat.CheckSelfPermission(Activity, Android.Manifest.Permission.Camera) == Android.Content.PM.Permission.Granted)
            {
                try
                {
                    // When no activity handles the capture intent, nothing happens and no message
                    // is shown.
                    if (IsThereAnAppToTakePictures())
                    {
                        CreateDirectoryForPictures();
                        TakeAPicture();
                    }
                }
                catch (Exception ex)
                {
                    Activity.RunOnUiThread(() =>
                    {
                        Toast.MakeText(Activity, ex.Message, ToastLength.Long).Show();
                    });
                }
            }
            else
            {
                RequestCameraPermission();
            }
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            // The menu depends on the connection type: document connections get an edit entry, SQL
            // Server connections a find-by-code entry, and every connection gets the clear-all
            // entry.
            if (Helper.dbHelper.ConnectionType == Library.ConnectionType.Document)
            {
                var edit = menu.Add(0, 9998, 0, Resource.String.EditItem);
                edit.SetIcon(Resource.Drawable.checklist);
                edit.SetShowAsAction(ShowAsAction.WithText);
            }

            if (Helper.dbHelper.ConnectionType == Library.ConnectionType.SqlServer)
            {
                var find = menu.Add(0, 10000, 0, Resource.String.FindByCode);
                find.SetIcon(Resource.Drawable.ic_search);
                find.SetShowAsAction(ShowAsAction.Always);
            }

            var clear = menu.Add(0, 9997, 0, Resource.String.ClearAll);
            clear.SetIcon(Resource.Drawable.ic_clear_all);
            clear.SetShowAsAction(ShowAsAction.Always);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Only item id 9902 starts a capture here; every call returns true, so no item
            // selection is passed on to other handlers.
            if (item.ItemId == 9902)
            {
                StrictMode.SetVmPolicy(new StrictMode.VmPolicy.Builder().Build());
                if (ContextCompat.CheckSelfPermission(Activity, Android.Manifest.Permission.Camera) == Android.Content.PM.Permission.Granted)
                {
                    try
                    {
                        if (IsThereAnAppToTakePictures())
                        {
                            CreateDirectoryForPictures();
                            TakeAPicture();
                        }
                    }
                    catch (Exception ex)
                    {
                        Activity.RunOnUiThread(() =>
                        {
                            Toast.MakeText(Activity, ex.Message, ToastLength.Long).Show();
                        });
                    }
                }
                else
                {
                    RequestCameraPermission();
                }

            }

            return true;
        }

        private void RequestCameraPermission()
        {
            // When Android says a rationale should be shown, the request waits until the
            // snackbar's action is tapped; otherwise the system prompt is raised at once.
            if (ActivityCompat.ShouldShowRequestPermissionRationale(Activity, Android.Manifest.Permission.Camera))
            {
                Snackbar.Make(Activity.FindViewById(Android.Resource.Id.Content), Resource.String.длявойтинанашсайт, Snackbar.LengthIndefinite)
                    .SetAction(Resource.String.OK, new Action<View>(delegate (View obj) {
                        ActivityCompat.RequestPermissions(Activity, REQUIRED_PERMISSIONS, RC_REQUEST_CAMERA_PERMISSION);
                    }))
                    .Show();
            }
            else
            {
                ActivityCompat.RequestPermissions(Activity, REQUIRED_PERMISSIONS, RC_REQUEST_CAMERA_PERMISSION);
                return;
            }
        }

        private void CreateDirectoryForPictures()
        {
            try
            {
                // Pictures go to a Carpets folder under the public DCIM directory; Mkdirs also
                // creates any missing parents.
                _dir = new Java.IO.File(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDcim), "Carpets");
                if (!_dir.Exists())
                {
                    _dir.Mkdirs();
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        private bool IsThereAnAppToTakePictures()
        {
            // Asks the package manager for activities matching the capture intent with
            // MATCH_DEFAULT_ONLY, the same filter used when the intent is started.
            Intent intent = new Intent(Android.Provider.MediaStore.ActionImageCapture);
            IList<Android.Content.PM.ResolveInfo> availableActivities = Activity.PackageManager.QueryIntentActivities(intent, Android.Content.PM.PackageInfoFlags.MatchDefaultOnly);
            return availableActivities != null && availableActivities.Count > 0;
        }

        private void TakeAPicture()
        {
            Intent intent = new Intent(Android.Provider.MediaStore.ActionImageCapture);
            // _file is kept in a field because OnActivityResult needs the same path to announce
            // the picture to the media scanner.
            _file = new Java.IO.File(_dir, string.Format("{0}_{1:yyyyddMM_HHmmss}.jpg", CurrentItem.OID.ToString(), DateTime.Now));
            // "output" is the MediaStore extra that makes the camera app write the full-size image
            // to this Uri.
            intent.PutExtra("output", Android.Net.Uri.FromFile(_file));

            StartActivityForResult(intent, RC_TAKE_PICTURE);
        }

        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // RC_TAKE_PICTURE tells this result apart from other activity results passed through
            // here.
            if (requestCode == RC_TAKE_PICTURE)
            {
                base.OnActivityResult(requestCode, resultCode, data);

                // Broadcasting a media scan of the new file makes it visible to the gallery and to
                // queries through the MediaStore.
                Intent mediaScanIntent = new Intent("android.intent.action.MEDIA_SCANNER_SCAN_FILE");
                Android.Net.Uri contentUri = Android.Net.Uri.FromFile(_file);
                mediaScanIntent.SetData(contentUri);
                Activity.SendBroadcast(mediaScanIntent);

                // Reassigning the adapter reloads the images for the current item, which now
                // include the new photo; 0 is passed when there is no current item.
                if (!Object.Equals(CurrentItem, null))
                {
                    ((Library.Adapters.CarpetImagesAdapter)viewPager.Adapter).Assign(CurrentItem.OID);
                }
                else
                {
                    ((Library.Adapters.CarpetImagesAdapter)viewPager.Adapter).Assign(0);
                }
            }
        }

        /// <summary>
        /// The base template handles the scan first; the pager is then pointed at CurrentItem's
        /// images, or 0 when there is none, and invalidated so it redraws.
        /// </summary>
        public override void QueryScanResult(Library.Result result)
        {
            base.QueryScanResult(result);

            if (!Object.Equals(CurrentItem, null))
            {
                ((Library.Adapters.CarpetImagesAdapter)viewPager.Adapter).Assign(CurrentItem.OID);
            }
            else
            {
                ((Library.Adapters.CarpetImagesAdapter)viewPager.Adapter).Assign(0);
            }

            viewPager.Invalidate();
        }

    }

    /// <summary>
    /// Inflates the same pending picking layout as NewPicking's SQL Server branch, without finding
    /// views or attaching handlers.
    /// </summary>
    public class Pending : AndroidX.Fragment.App.Fragment
    {
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.pending_picking_layout, container, false);

            return view;
        }
    }

}
