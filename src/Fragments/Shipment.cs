/*
 * Shows the carpets that still have to be loaded for one shipment and takes them off the list as
 * they are scanned. The menu item or a tap on the day opens the Shipments activity, and its result
 * sets the shipment id, day and truck kept in the fields. GetRouteCarpets reads that shipment's
 * rows through the ShipmentItems query, which is used both when a shipment is chosen and on
 * swipe-refresh. QueryScanResult turns each scanned code into an Int64 and hands it to the
 * adapter.
 */
using System;
using System.Linq;
using Android.OS;
using Android.Views;
using System.Collections.Generic;
using AndroidX.Fragment.App;
using Warehouse.Library;
using Warehouse.Library.Adapters;
using Warehouse.Library.Data.Tables;
using AndroidDataAdapter = AndroidX.RecyclerView.Widget.RecyclerView.Adapter;
using AndroidIntent = Android.Content.Intent;
using AndroidX.RecyclerView.Widget;
using System.Data.SqlClient;
using System.Data;
using Android.Widget;
using Android.Content;
using AlertDialog = Android.App.AlertDialog;
using Activity = Android.App.Activity;
using Result = Android.App.Result;
using Toast = Android.Widget.Toast;
using AndroidX.SwipeRefreshLayout.Widget;
using Android.Graphics.Drawables;
using Warehouse.Library.Adapters.Utils;
using Xamarin.Essentials;
using AndroidViewAnimations;



namespace Warehouse.Fragments
{
	public class Shipment : Fragment
	{


		/// <summary>
		/// Together with _CurrentID, this is the key passed to the ShipmentItems query, so no rows
		/// are loaded until a shipment is chosen.
		/// </summary>
		private DateTime _currentdate = DateTime.Today;
		private Guid _CurrentID = Guid.Empty;

		private SwipeRefreshLayout refresher;
		private RecyclerView rv;
		private RecyclerView.LayoutManager lm;
		private ShipmentAdapter da;

		private TextView Day;
		private TextView Truck;
		private TextView TotalItems;
		private TextView ScannedItems;

		private string _CurrentTruck;

		/// <summary>
		/// Both launches of the Shipments activity pass request code 0, so their results match this
		/// value.
		/// </summary>
		int RC_CHANGE_CARPET = 0;

		public class Shipments
		{
			public Guid OID { get; set; }
			public DateTime Day { get; set; }
			public Guid Route { get; set; }
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			HasOptionsMenu = true;
			((Root)Activity).mToolbar.Visibility = ViewStates.Visible;
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate(Resource.Layout.shipment_display, container, false);

			rv = view.FindViewById<RecyclerView>(Resource.Id.rvRouteCarpets);

			rv.AddItemDecoration(new Warehouse.Library.Adapters.Utils.DividerItemDecoration(Resources.GetDrawable(Resource.Drawable.list_divider)));
			// The adapter starts empty and is filled only in OnActivityResult or HandleRefresh.
			da = new ShipmentAdapter(Activity, new List<ScannedCarpets>());

			rv.SetAdapter(da);


			lm = new LinearLayoutManager(Activity);
			rv.SetLayoutManager(lm);

			refresher = view.FindViewById<SwipeRefreshLayout>(Resource.Id.shipment_refresher);
			refresher.Refreshing = false;

			refresher.Refresh += HandleRefresh;

			Day = view.FindViewById<TextView>(Resource.Id.shipment_day);
			Truck = view.FindViewById<TextView>(Resource.Id.shipment_truck);
			TotalItems = view.FindViewById<TextView>(Resource.Id.shipment_countitems);
			ScannedItems = view.FindViewById<TextView>(Resource.Id.shipment_countscanned);

			Day.Click += Day_Click;

			return view;
		}

		public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
		{
			// Item id 9001 is the value checked in OnOptionsItemSelected.
			var i = menu.Add(0, 9001, 0, Resource.String.NewLoad);
			i.SetIcon(Resource.Drawable.ic_baseline_change_circle_24);
			i.SetShowAsAction(ShowAsAction.Always);
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			if (item.ItemId == 9001)
			{
				var ShipIntent = new AndroidIntent(this.Activity, typeof(Warehouse.Activities.Shipments));
				StartActivityForResult(ShipIntent, 0);
				return true;
			}
			// Every item is reported as handled, including ones with other ids.
			return true;
		}

		public override void OnResume()
		{
			base.OnResume();
		}

		private void Day_Click(object sender, EventArgs e)
		{
			try
			{
				var ShipIntent = new AndroidIntent(this.Activity, typeof(Warehouse.Activities.Shipments));
				StartActivityForResult(ShipIntent, 0);
			}
			catch (Exception ex)
			{
				Toast.MakeText(this.Activity, ex.Message, ToastLength.Short).Show();
			}
		}

		/// <summary>
		/// Results with any code other than Ok leave the current shipment and list unchanged.
		/// </summary>
		public override void OnActivityResult(int requestCode, int resultCode, AndroidIntent data)
		{
			if (requestCode == RC_CHANGE_CARPET)
			{
				switch ((Result)resultCode)
				{
					case Result.Ok:
						var sCO = data.GetStringExtra("OID");
						var sDAY = data.GetStringExtra("Day");
						var sTRUCK = data.GetStringExtra("Truck");

						// If parsing fails, TryParse still writes to the field: the date becomes
						// DateTime.MinValue and the id becomes Guid.Empty, and the query below
						// runs with those values.
						DateTime.TryParse(sDAY, out _currentdate);
						Guid.TryParse(sCO, out _CurrentID);
						this._CurrentTruck = sTRUCK;

						var carpets = GetRouteCarpets();
						// Only rows not checked out since they were placed stay in the list;
						// the scan handler removes items from it one by one.
						da.SetData(carpets.Where(x => x.CheckOut <= x.Placed).ToList());
						// Shows the weekday name and then day/month, in the device culture.
						Day.Text = this.CurrentDate.ToString("dddd dd/MM");
						Truck.Text = _CurrentTruck;
						TotalItems.Text = carpets.Count().ToString();
						// The scanned rows are the rest: checked out after they were placed, so
						// no row is both listed above and counted here.
						ScannedItems.Text = carpets.Count(x => x.CheckOut > x.Placed).ToString();

						break;
				}
			}

		}

		private Guid CurrentID
		{
			get { return _CurrentID; }
			set { _CurrentID = value; }
		}
		private DateTime CurrentDate
		{
			get { return _currentdate; }
			set { _currentdate = value; }
		}

		/// <summary>
		/// Returns the Shipments rows whose day falls in the current calendar year, newest day
		/// first. Any error is shown in a dialog, and the rows read before it are returned.
		/// </summary>
		private List<Shipments> GetNextRoutes()
		{
			var result = new List<Shipments>();
			try
			{
				using (SqlConnection con = new SqlConnection(((Library.Data.SqlServerHelper)Helper.dbHelper).ConnectionString))
				{
					con.Open();
					SqlDataReader rdr = null;

					string queryString = "select distinct * From Shipments where datepart(yyyy,day)=datepart(yyyy,GETDATE()) Order by Day desc ";
					SqlCommand cmd = new SqlCommand(queryString, con);
					rdr = cmd.ExecuteReader();
					while (rdr.Read())
					{

						result.Add(new Shipments() { OID = (Guid)rdr["OID"], Day = (DateTime)rdr["Day"], Route = (Guid)rdr["Route"] });
					}
					rdr.Close();
				}
				return result;
			}
			catch (Exception ex)
			{
				new AlertDialog.Builder(Platform.CurrentActivity)
				.SetIconAttribute(Android.Resource.Attribute.AlertDialogIcon)
				.SetTitle("Αναζήτηση φορτώσεων")
				.SetMessage(ex.Message)
				.SetPositiveButton(Resource.String.Cancel, (s, ev) => { })
				.Show();
				return result;
			}
		}

		private void HandleRefresh(object sender, EventArgs e)
		{
			// The list is emptied first, so it shows nothing while the query runs.
			da.ClearData();
			da.NotifyDataSetChanged();
			// The refresh lists and counts the rows as choosing the shipment does.
			var carpets = GetRouteCarpets();
			da.SetData(carpets.Where(x => x.CheckOut <= x.Placed).ToList());
			TotalItems.Text = carpets.Count().ToString();
			ScannedItems.Text = carpets.Count(x => x.CheckOut > x.Placed).ToString();
			refresher.Refreshing = false;
		}

		/// <summary>
		/// Runs ShipmentItems with the current id and day as parameters. If a cast fails on a row,
		/// for example because a column holds DBNull, that row is reported and skipped, and reading
		/// goes on. A SqlException returns the rows read so far; other exceptions are passed up to
		/// the caller.
		/// </summary>
		private List<ScannedCarpets> GetRouteCarpets()
		{
			var result = new List<ScannedCarpets>();
			try
			{
				SqlDataReader rdr = null;

				using (SqlConnection con = new SqlConnection(((Library.Data.SqlServerHelper)Helper.dbHelper).ConnectionString))
				{
					con.Open();
					SqlCommand cmd = new SqlCommand("select * FROM [dbo].[ShipmentItems] (@OID,@DAY) ", con);
					cmd.Parameters.Add(new SqlParameter("OID", this.CurrentID));
					cmd.Parameters.Add(new SqlParameter("DAY", this.CurrentDate));
					rdr = cmd.ExecuteReader();
					while (rdr.Read())
					{
						try
						{
							var sc = new ScannedCarpets()
							{
								OID = (Int64)rdr["OID"],
								Width = (decimal)rdr["Width"],
								Length = (decimal)rdr["Length"],
								DocuIn = (int)rdr["DocuIn"],
								CheckIn = (DateTime)rdr["CheckIn"],
								CheckOut = (DateTime)rdr["CheckOut"],
								Shelf = (Guid)rdr["Shelf"],
								Category = (Guid)rdr["Categorie"],
								Packed = (DateTime)rdr["Packed"],
								Placed = (DateTime)rdr["Placed"]
							};

							result.Add(sc);
						}
						catch (Exception ex)
						{
							Helper.ErrorMessage("Μετατροπή ερωτήματος", ex.Message, false);
						}
					}
				}
				return result;
			}
			catch (SqlException ex)
			{
				Helper.ErrorMessage("Αναζήτηση ειδών προς φόρτωση", ex.Message, false);
				return result;
			}

		}

		/// <summary>
		/// The scanned text is mapped to an Int64 item code in one of three ways, chosen by its
		/// length. A code that does not match any listed item is simply passed on to RemoveItem.
		/// </summary>
		public void QueryScanResult(Warehouse.Library.Result result)
		{
			Int64 i64Code = 0;
			bool valid;


			switch (result.Text.Length)
			{
				case 12:
					// Non-digit text, or a number past the Int64 range, does not parse; it is
					// reported below like the other wrong codes.
					valid = Int64.TryParse(result.Text, out i64Code);
					break;
				case 13:
					// For a 13-character code, the last character is dropped and the first 12 are
					// parsed.
					valid = Int64.TryParse(result.Text.Substring(0, 12), out i64Code);
					break;
				default:
					// For any other length, the text is padded to 8 characters and the four-digit
					// current year is put in front. For example, "1234" becomes the year followed
					// by "00001234". Text longer than 8 characters is not cut, so a 10-character
					// code gives 14 digits.
					valid = Int64.TryParse($"{DateTime.Today.Year.ToString()}{result.Text.PadLeft(8, '0')}", out i64Code);
					break;
			}

			if (!valid)
			{
				Helper.ErrorMessage("Ελεγχος κωδικού είδους", string.Format("Ο κωδικός {0} δεν πληρεί τις προϋποθέσεις", result.Text), false);
				return;
			}

			da.RemoveItem(i64Code);
		}

	}


}
