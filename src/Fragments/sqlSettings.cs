/*
 * Shows the SQL server settings loaded from the sqlsettings XML resource. While the screen is
 * resumed, it listens for preference changes and resets the target helper's connection on each
 * change. The OK menu item works only when Helper.IsNewConnectionValid passes. It then replaces
 * this screen, and what it shows next depends on the host activity: the packing fragment in Root,
 * or the Tables fragment in dbSynch.
 */
using System;
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using AndroidX.Preference;
using Android.Content;
using Warehouse.Library;
using Warehouse.Library.Data;
using Warehouse.Activities;

namespace Warehouse.Fragments
{
	public class sqlSettings : PreferenceFragmentCompat, ISharedPreferencesOnSharedPreferenceChangeListener
	{
		private AppCompatActivity Parent;
		private iDataHelper TargetHelper;

		/// <summary>
		/// With this constructor TargetHelper stays null, so preference changes reset no
		/// connection.
		/// </summary>
		public sqlSettings() : base()
		{


		}

		public sqlSettings(AppCompatActivity Parent, iDataHelper TargetHelper) : base()
		{

			this.Parent = Parent;
			this.TargetHelper = TargetHelper;
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			if (Activity is dbSynch)
			{
				((dbSynch)Activity).mToolbar.Visibility = ViewStates.Visible;
			}
			HasOptionsMenu = true;
		}

		public override void OnCreatePreferences(Bundle savedInstanceState, string rootKey)
		{
			// Load the Preferences from the XML file
			AddPreferencesFromResource(Resource.Xml.sqlsettings);
		}

		public override void OnResume()
		{
			base.OnResume();
			// The listener is registered here and removed in OnPause, so changes are only handled
			// while this screen is in front.
			PreferenceManager.SharedPreferences
						 .RegisterOnSharedPreferenceChangeListener(this);
		}

		public override void OnPause()
		{
			base.OnPause();
			PreferenceManager.SharedPreferences
						 .UnregisterOnSharedPreferenceChangeListener(this);
		}

		public void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key)
		{
			// A changed server setting makes the open connection stale.
			TargetHelper?.ResetConnection();
		}

		public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
		{
			base.OnCreateOptionsMenu(menu, inflater);
			var i = menu.Add(0, 100, 0, Resource.String.Ok);
			i.SetIcon(Resource.Drawable.ic_baseline_check_circle_outline_24);
			i.SetShowAsAction(ShowAsAction.Always);
		}

		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			// If the check fails, or the item is not OK, false is returned and the screen stays
			// open.
			if ((item.ItemId == 100) && Helper.IsNewConnectionValid())
			{

				Activity.RunOnUiThread(() =>
				{
					// The type is compared exactly, so a subclass of Root or dbSynch matches
					// neither branch and the tap does nothing.
					if (Activity.GetType() == typeof(Root))
					{
						Root p = (Root)Activity;

						p.mCurrentFragment = p.NewPacking;
						p.SupportFragmentManager.BeginTransaction()
										.SetCustomAnimations(Resource.Animation.abc_grow_fade_in_from_bottom, Resource.Animation.abc_shrink_fade_out_from_bottom, Resource.Animation.popup_enter, Resource.Animation.popup_exit)
										.Replace(Resource.Id.container, p.NewPacking, "Packing")
										.Commit();
						// In Root, the first drawer item is enabled, and the second entry of the
						// fourth item's submenu is renamed to the dbPrepare string.
						p.mLeftDrawer.Menu.GetItem(0).SetEnabled(true);
						p.mLeftDrawer.Menu.GetItem(3).SubMenu.GetItem(1).SetTitle(Warehouse.Resource.String.dbPrepare);


					}
					else if (Activity.GetType() == typeof(dbSynch))
					{
						dbSynch p = (dbSynch)Activity;
						Tables tables = new Tables();
						p.SupportFragmentManager.BeginTransaction()
										.SetCustomAnimations(Resource.Animation.abc_grow_fade_in_from_bottom, Resource.Animation.abc_shrink_fade_out_from_bottom, Resource.Animation.popup_enter, Resource.Animation.popup_exit)
										.Replace(Resource.Id.flContainer, tables, "Options")
										.Commit();

					}
				});
				return true;
			}
			else
			{
				return false;
			}
		}

		private void ShowTables()
		{
			// The cast throws if the host activity is not a dbSynch.
			dbSynch p = (dbSynch)Activity;
			Tables tables = new Tables();
			p.SupportFragmentManager.BeginTransaction()
							.SetCustomAnimations(Resource.Animation.abc_grow_fade_in_from_bottom, Resource.Animation.abc_shrink_fade_out_from_bottom, Resource.Animation.popup_enter, Resource.Animation.popup_exit)
							.Replace(Resource.Id.flContainer, tables, "Options")
							.Commit();
		}
	}
}
