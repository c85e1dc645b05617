using Android.Content;
using Warehouse.Library;

namespace Warehouse.Fragments
{
	public partial class dbSettings
	{
		/// <summary>
		/// A change of the connection settings closes the helper in use and makes a new one from the
		/// new values, local or SQL Server as WorkOnLine says.
		/// </summary>
		public void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key)
		{
			switch (key)
			{
				case Library.Settings.WorkOnLineKey:
				case Library.Settings.ServerKey:
				case Library.Settings.DatabaseKey:
				case Library.Settings.UserNameKey:
				case Library.Settings.PasswordKey:
					TargetHelper.ResetConnection();
					Helper.dbHelper = null;
					TargetHelper = Helper.dbHelper;
					break;
			}
		}
	}
}
