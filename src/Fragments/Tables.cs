/*
 * Lists a fixed set of lookup table names and, on pull-to-refresh, copies rows from the remote
 * helper's collections into the local SQLite database, then shows each table's local row count in
 * its list row. OnCreateView builds the list and the TablesAdapter, and both database helpers are
 * read through that adapter, so nothing can reach them before the view exists. HandleRefresh first
 * opens the remote connection when it is not valid and waits for that attempt, then walks the
 * adapter's names, skipping any name with no local table mapping. Rows are inserted only when
 * their OID is not already found locally, so repeated refreshes add just the new rows.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using SQLite;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using Warehouse.Library.Adapters;
using Warehouse.Library.Data;
using Warehouse.Library.Data.Tables;


namespace Warehouse.Fragments
{
    public class Tables : AndroidX.Fragment.App.Fragment
    {
        private SwipeRefreshLayout refresher;
        private RecyclerView rv;
        private RecyclerView.LayoutManager lm;
        private TablesAdapter da;
        private List<string> Items;
  
        /// <summary>
        /// Both helpers are read from the adapter on each access, so they fail with a null
        /// reference if used before OnCreateView assigns da.
        /// </summary>
        SqlServerHelper RemoteHelper => da.RemoteHelper;
        SqlliteHelper LocalHelper => da.LocalHelper;
        /// <summary>
        /// The array order is the list order. Each name is matched by exact TableName against the
        /// local mappings, and only six names (all but Seazons and Warehouses) have a copy case in
        /// HandleRefresh's switch; a matched name without a case still gets the progress bar and
        /// the query but no inserts and no count.
        /// </summary>
        string[] TableNames = new string[] { "Collaborators","Seazons","Categories", "Colors", "Sizes", "Shelves", "Services", "Warehouses"};
        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_tables, container, false);
            rv = view.FindViewById<RecyclerView>(Resource.Id.recyclerView1);
            lm = new LinearLayoutManager(Activity);
            rv.SetLayoutManager(lm);
            // The adapter is built from this list, and HandleRefresh later walks the names through
            // da.Data.
            Items = TableNames.ToList();
            da = new TablesAdapter(Items);
            da.ItemLongClick += Adapter_ItemLongClick;

            rv.SetAdapter(da);
            refresher = view.FindViewById<SwipeRefreshLayout>(Resource.Id.Refresher);
            refresher.SetColorSchemeColors(
                Resources.GetColor(Android.Resource.Color.HoloBlueLight),
                Resources.GetColor(Android.Resource.Color.HoloGreenLight),
                Resources.GetColor(Android.Resource.Color.HoloOrangeLight),
                Resources.GetColor(Android.Resource.Color.HoloRedLight));
            // A swipe fires HandleRefresh, which clears Refreshing itself once every name has been
            // handled.
            refresher.SetDistanceToTriggerSync(100);
            refresher.SetSize(180);
            refresher.Refreshing = false;
            refresher.Refresh += HandleRefresh;
           
   
            return view;
        }
        /// <summary>
        /// Runs on the UI thread: the only await resumes there, and the connection continuation is
        /// scheduled on the same context, so dialogs, text views and the progress bar are touched
        /// directly.
        /// </summary>
        private async void HandleRefresh(object sender, EventArgs e)
        {
            using (SqlConnection sqlConnection = new SqlConnection(RemoteHelper.ConnectionString))
            {
                // The spinner and open attempt happen only when the remote connection is not
                // already valid; awaiting the continuation keeps the copy loop from starting
                // before the attempt has finished.
                if (!RemoteHelper.IsConnectionValid())
                {
                    ProgressDialog progress = new ProgressDialog(Activity);
                    progress.Indeterminate = true;
                    progress.SetProgressStyle(Android.App.ProgressDialogStyle.Spinner);
                    progress.SetTitle("Σύνδεση με βάση δεδομένων");
                    progress.SetMessage("Παρακαλώ περιμένετε...");
                    progress.SetCancelable(true);
                    progress.Show();
                    // ContinueWith runs for success and failure alike, and the await waits for
                    // this continuation rather than only for Open.
                    await RemoteHelper.Open().ContinueWith(t =>
                    {
                        if (t.IsFaulted)
                        {
                            // Activity must be a Root here; on failure the menu is rebuilt with
                            // false, the spinner closed and the inner exception's message shown in
                            // an alert whose single button only closes it.
                            var root = (Root)Activity;
                            root.InitializeMenu(false);
                            progress.Dismiss();
                            var dialog = new AlertDialog.Builder(Activity);
                            dialog
                            .SetNegativeButton("Εντάξει", (a, b) =>
                            {
                                return;
                            });
                            var alert = dialog.Create();
                            alert.SetTitle("Σύνδεση με βάση δεδομένων");
                            alert.SetMessage(t.Exception.InnerException.Message);
                            alert.Show();
                            return;
                        }
                        // IsCompleted is also true for a faulted task, but that case has already
                        // returned, so this branch closes the spinner after success or
                        // cancellation.
                        if (t.IsCompleted)
                        {
                            progress.Dismiss();
                        }
                    }, TaskScheduler.FromCurrentSynchronizationContext());
                }
                // TableMappings holds the types this SQLite connection has mapped, so a name with
                // no matching TableName is skipped without touching the progress bar.
                var CurrentMapping = LocalHelper.db.TableMappings;
                TableMapping FoundMapping = null;
                foreach (String s in da.Data)
                {
                    FoundMapping = CurrentMapping.Where(m => m.TableName == s).FirstOrDefault();
                    if (!Object.Equals(FoundMapping, null))
                    {

                        // FindViewByPosition returns a view only for rows currently laid out, so a
                        // table whose row is scrolled off screen has no view here: its rows are
                        // still copied, and its row count shows them once the row is bound.
                        TextView risk = rv.GetLayoutManager().FindViewByPosition(da.Data.IndexOf(s))?.FindViewById<TextView>(Resource.Id.tv_item_risk_icon);
                        // View is this fragment's root, so one shared progress bar is shown and
                        // hidden around each mapped table in turn.
                        AndroidX.Core.Widget.ContentLoadingProgressBar progressBar = View.FindViewById<AndroidX.Core.Widget.ContentLoadingProgressBar>(Resource.Id.progressBar);
                        progressBar.Show();
                        string query = string.Format("select * from {0}",s);

                        LocalHelper.db.DeferredQuery(FoundMapping,query);
                        // Each case walks the remote collection for its table, inserts an object
                        // only when Find with its OID and the table's mapping returns null, then
                        // calls RefreshTable so the local list's Count includes the inserts.
                        // Example: 10 remote colors, 7 already local and no other local rows, give
                        // 3 inserts and a shown count of 10.
                        switch (s)
                        {
                            case "Categories":
                                foreach (Categories o in RemoteHelper.Categories)
                                {
                                    if (object.Equals(LocalHelper.db.Find(o.OID, FoundMapping), null))
                                    {
                                        LocalHelper.db.Insert(o);
                                    }
                                }
                                LocalHelper.RefreshTable(s);
                                if (risk != null)
                                    risk.Text = LocalHelper.Categories.Count.ToString();

                                break;
                            case "Colors":
                                foreach (Colors o in RemoteHelper.Colors)
                                {
                                    if (object.Equals(LocalHelper.db.Find(o.OID, FoundMapping), null))
                                    {
                                        LocalHelper.db.Insert(o);
                                    }
                                }
                                LocalHelper.RefreshTable(s);
                                if (risk != null)
                                    risk.Text = LocalHelper.Colors.Count.ToString();

                                break;

                            case "Sizes":
                                foreach (Sizes o in RemoteHelper.Sizes)
                                {
                                    if (object.Equals(LocalHelper.db.Find(o.OID, FoundMapping), null))
                                    {
                                        LocalHelper.db.Insert(o);
                                    }
                                }
                                LocalHelper.RefreshTable(s);
                                if (risk != null)
                                    risk.Text = LocalHelper.Sizes.Count.ToString();

                                break;
                            case "Shelves":
                                foreach (Shelves o in RemoteHelper.Shelves)
                                {
                                    if (object.Equals(LocalHelper.db.Find(o.OID, FoundMapping), null))
                                    {
                                        LocalHelper.db.Insert(o);
                                    }
                                }
                                LocalHelper.RefreshTable(s);
                                if (risk != null)
                                    risk.Text = LocalHelper.Shelves.Count.ToString();

                                break;

                            case "Services":
                                foreach (Services o in RemoteHelper.Services)
                                {
                                    if (object.Equals(LocalHelper.db.Find(o.OID, FoundMapping), null))
                                    {
                                        LocalHelper.db.Insert(o);
                                    }
                                }
                                LocalHelper.RefreshTable(s);
                                if (risk != null)
                                    risk.Text = LocalHelper.Services.Count.ToString();

                                break;
                            case "Collaborators":
                                foreach (Collaborators o in RemoteHelper.Collaborators)
                                {
                                    if (object.Equals(LocalHelper.db.Find(o.OID, FoundMapping), null))
                                    {
                                        LocalHelper.db.Insert(o);
                                    }
                                }
                                LocalHelper.RefreshTable(s);
                                if (risk != null)
                                    risk.Text = LocalHelper.Collaborators.Count.ToString();

                                break;
                        }
                        progressBar.Hide();
                    }
                }   
                // Stops the swipe animation started by the gesture, after all names have been
                // processed.
                refresher.Refreshing = false;
               


            }
        }

        /// <summary>
        /// Long press asks for confirmation to clear a table; confirming does nothing and only closes
        /// the dialog.
        /// </summary>
        void Adapter_ItemLongClick(object sender, TableAdapterClickEventArgs e)
        {
            var dialog = new AlertDialog.Builder(Context);
            dialog.SetTitle("Ακύρωση");
            dialog.SetMessage("Θέλετε να καθαρίσετε τον πίνακα ? ");
            dialog.SetPositiveButton(Resource.String.Confirm, (s, z) => { });
            dialog.SetNegativeButton(Resource.String.cancel, (s, z) =>
            {
                return;
            });
            dialog.Create().Show();
        }

    }
}
