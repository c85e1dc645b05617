/*
 * Shows the database settings loaded from prefs_db and adds a toolbar action that connects to the
 * configured database. The shared-preference listener is registered in OnResume and removed in
 * OnPause, so change callbacks arrive only while the screen is in the foreground. ConnectAsync
 * shows a spinner, opens the helper matching Helper.dbHelper.ConnectionType, and awaits a
 * continuation. On success that continuation enables the Root menu and selects item 0. On failure
 * it shows the exception's inner message in a dialog.
 */
using Android.Content;
using Android.Views;
using AndroidX.Preference;
using System;
using System.Threading.Tasks;
using Warehouse.Library;
using Warehouse.Library.Data;
using Android.Runtime;
using AndroidX.AppCompat.App;
using Android.App;
using Warehouse.Library.Data.Tables;

namespace Warehouse.Fragments
{
	public partial class dbSettings : PreferenceFragmentCompat, ISharedPreferencesOnSharedPreferenceChangeListener
	{
		AppCompatActivity Parent;
		iDataHelper TargetHelper;

		public dbSettings(AppCompatActivity Parent,iDataHelper TargetHelper) : base()
        {
			this.Parent = Parent;
			this.TargetHelper = TargetHelper;
		}
		public override void OnCreate(Android.OS.Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			// The toolbar is made visible only when hosted by Root, so this screen also works in
			// other activities.
			if (Activity is Root)
			{
				((Root)Activity).mToolbar.Visibility = ViewStates.Visible;
			}
			HasOptionsMenu = true;
		}
		public override void OnCreatePreferences(Android.OS.Bundle savedInstanceState, string rootKey)
		{
			AddPreferencesFromResource(Resource.Xml.prefs_db);
		}

		public override void OnResume()
		{
			base.OnResume();
			PreferenceManager.SharedPreferences.RegisterOnSharedPreferenceChangeListener(this);
		}
		public override void OnPause()
		{
			base.OnPause();
			PreferenceManager.SharedPreferences.UnregisterOnSharedPreferenceChangeListener(this);
		}


		public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
		{
			base.OnCreateOptionsMenu(menu, inflater);
			// Item id 100 is the value OnOptionsItemSelected checks to start a connection.
			IMenuItem connect = menu.Add(0, 100, 0, Resource.String.ConnectToServer);
			connect.SetShowAsAction(ShowAsAction.Always);
			connect.SetIcon(Resource.Drawable.ic_db_30);

		}
		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			switch (item.ItemId)
			{
				case 100:
					// ConnectAsync is async void and is not awaited, so the menu handler returns
					// while the connection is still opening.
					ConnectAsync();
					break;
			}
			return base.OnOptionsItemSelected(item);
		}

        public async void ConnectAsync()
        {
			ProgressDialog progress = new ProgressDialog(Activity);
			progress.Indeterminate = true;
			progress.SetProgressStyle(ProgressDialogStyle.Spinner);
			progress.SetTitle("Σύνδεση με βάση δεδομένων");
			progress.SetMessage("Παρακαλώ περιμένετε...");
			progress.SetCancelable(true);
			progress.Show();

			switch (Helper.dbHelper.ConnectionType)
			{
				case ConnectionType.Local:

					// ConnectAsync starts on the UI thread, so FromCurrentSynchronizationContext
					// schedules this continuation back on that thread, where the dialogs can be
					// built directly.
					await ((SqlliteHelper)Helper.dbHelper).Open().ContinueWith(t =>
					{
						if (t.IsFaulted)
						{
							progress.Dismiss();
							Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(Activity);
							builder.SetNegativeButton("Εντάξει", delegate
							{
								return;
							});

							Android.App.AlertDialog message = builder.Create();
							message.SetTitle("Σύνδεση με βάση δεδομένων");
							// The task's exception is an AggregateException; its inner exception
							// carries the message from Open.
							message.SetMessage(t.Exception.InnerException.Message);
							message.Show();
							return;
						}

						if (t.IsCompleted)
						{
							Activity.RunOnUiThread(() =>
							{
								Root root = (Root)Activity;
								root.InitializeMenu(true);
								root.ListItemClicked(0);
							});
							progress.Dismiss();
						}

					}, TaskScheduler.FromCurrentSynchronizationContext());
					break;
				case ConnectionType.SqlServer:
					await ((SqlServerHelper)Helper.dbHelper).Open().ContinueWith(t =>
					{
						if (t.IsFaulted)
						{
							((Root)Activity).InitializeMenu(false);
							progress.Dismiss();
							
							Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(Activity);
							builder.SetNegativeButton("Εντάξει", delegate
							{
								return;
							});

							Android.App.AlertDialog message = builder.Create();
							message.SetTitle("Σύνδεση με βάση δεδομένων");
							message.SetMessage(t.Exception.InnerException.Message);
							message.Show();
							return;
						}

						if (t.IsCompleted)
						{
							Activity.RunOnUiThread(() =>
							{
								Root root = (Root)Activity;
								root.InitializeMenu(true);
								root.ListItemClicked(0);
							});
							progress.Dismiss();
						}

					}, TaskScheduler.FromCurrentSynchronizationContext());
					break;
				// The web service type and any other value open no connection.
				case ConnectionType.WebService:
					break;
				default:
					break;
			}

			
		}
	}
}
