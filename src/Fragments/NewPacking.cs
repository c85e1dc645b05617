/*
 * Builds the packing screen on top of the scan template: it shows the current carpet's quantity
 * and six service captions, and it prints labels on a label printer. Long-pressing a caption opens
 * a service dialog. The dialog's handler writes the chosen service ID into CurrentItem, stamps
 * Packed, saves the item through Helper.dbHelper and redraws the captions with ApplyServices.
 * Printing takes two steps: while _connectionInfo is null, the print menu item runs a printer
 * search that keeps the first device found. After that, the same item runs PrintLabel, which opens
 * a fresh device through OpenPrinterService and sends each label's fields. One static semaphore,
 * shared by every instance, keeps the service-open step and a whole print job from overlapping.
 */
using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using Android.Views;
using Android.Widget;
using Plugin.BxlMpXamarinSDK;
using Plugin.BxlMpXamarinSDK.Abstractions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Warehouse.Fragments.Tempates;
using Warehouse.Library;
using Warehouse.Library.Data.Tables;
using Warehouse.Library.Views;
using Result = Warehouse.Library.Result;

namespace Warehouse.Fragments
{
    public class NewPacking : FullScanTemplate
    {
        /// <summary>
        /// Its Description text mirrors CurrentItem.Quantity, and Assign calls ApplyFormat on it
        /// when the item is cleared.
        /// </summary>
        private CarpetFeature Quantity;
        private TextView TopBorderCaption;
        private TextView BottomBorderCaption;
        private TextView LeftBorderCaption;
        private TextView RightBorderCaption;
        /// <summary>
        /// It has one slot and is static, so all NewPacking instances share it. OpenPrinterService
        /// holds it only around openService. PrintLabel holds it from its first command until
        /// closeService, so a second job cannot open the printer while a first job is still
        /// printing.
        /// </summary>
        private static SemaphoreSlim _printSemaphore = new SemaphoreSlim(1, 1);

        private TextView MainServiceCaption;
        private TextView OtherServicesCaption;
        /// <summary>
        /// It stays null until GetConnectionInfo finds a device, and nothing here sets it back to
        /// null. While it is null, the print menu item searches instead of printing.
        /// </summary>
        private MposConnectionInformation _connectionInfo;

        public NewPacking(int Layout) : base(Layout)
        {
            this.Name = "Packing";
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The base template inflates the layout, and every lookup below depends on these ids
            // being in it. A missing id gives null, and the event subscription that follows would
            // throw.
            View view = base.OnCreateView(inflater, container, savedInstanceState);
            this.Quantity = view.FindViewById<CarpetFeature>(Resource.Id.New_Packing_Quantity);
            this.TopBorderCaption = view.FindViewById<TextView>(Resource.Id.New_Packing_TopBorderTitle);
            this.BottomBorderCaption = view.FindViewById<TextView>(Resource.Id.New_Packing_BottomBorderTitle);
            this.LeftBorderCaption = view.FindViewById<TextView>(Resource.Id.New_Packing_LeftBorderTitle);
            this.RightBorderCaption = view.FindViewById<TextView>(Resource.Id.New_Packing_RightBorderTitle);
            this.MainServiceCaption = view.FindViewById<TextView>(Resource.Id.New_Packing_ServiceTitle);
            this.OtherServicesCaption = view.FindViewById<TextView>(Resource.Id.New_Packing_OtherServicesTitle);

            // All four border captions share one handler, which uses the sender's Id to work out
            // which border to change.
            this.TopBorderCaption.LongClick += BorderCaption_LongClick;
            this.BottomBorderCaption.LongClick += BorderCaption_LongClick;
            this.LeftBorderCaption.LongClick += BorderCaption_LongClick;
            this.RightBorderCaption.LongClick += BorderCaption_LongClick;
            this.MainServiceCaption.LongClick += MainServiceCaption_LongClick;
            this.OtherServicesCaption.LongClick += OtherServicesCaption_LongClick;
            // The base template raises this event when its current item changes, and the handler
            // keeps the quantity text in step.
            OnItemChanged += NewPacking_OnItemChanged;
            view.SetBackgroundResource(Resource.Color.primary_material_light);
            return view;
        }

        private void NewPacking_OnItemChanged(object sender, OnItemChangedEventArgs e)
        {
            // The event can arrive off the UI thread, and Android view properties may only be
            // changed on the UI thread.
            Activity.RunOnUiThread(() =>
            {
                Quantity.Description.Text = CurrentItem.Quantity;
            });
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            // The sync item appears only for a file connection and the print item only for a SQL
            // Server connection, while daily production is always present. The ids 9997, 9998 and
            // 10000 must match the cases in OnOptionsItemSelected.
            if (Helper.dbHelper.ConnectionType == ConnectionType.File)
            {
                var synch = menu.Add(0, 9998, 0, Resource.String.SYNC);
                synch.SetIcon(Resource.Mipmap.ic_autorenew_white_24dp);
                synch.SetShowAsAction(ShowAsAction.WithText);
            }

            if (Helper.dbHelper.ConnectionType == ConnectionType.SqlServer)
            {
                var printer = menu.Add(0, 10000, 0, Resource.String.Print);
                printer.SetIcon(Resource.Mipmap.ic_print_white_24dp);
                printer.SetShowAsAction(ShowAsAction.Always);
            }

            var calendar = menu.Add(0, 9997, 0, Resource.String.DailyProduction);
            calendar.SetIcon(Resource.Mipmap.ic_view_agenda_white_24dp);
            calendar.SetShowAsAction(ShowAsAction.Always);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // This replaces the packing screen with the daily production fragment through the
                // hosting Root activity.
                case 9997:
                    ((Root)this.Activity).LoadFragment(new DailyProduction(), Resource.Id.menu_packing, "Calendar", FragmentDirection.Exit, false);
                    break;
                case 9998:
                    // The sync activity is started for a result with request code 0.
                    Intent intent = new Intent(this.Activity, typeof(Activities.dbSynch));
                    StartActivityForResult(intent, 0);
                    break;
                case 10000:
                    // When a printer is already known, the tap prints, but only if an item is
                    // loaded; with no item it does nothing. When no printer is known, the tap only
                    // searches, so the user has to tap again to print.
                    if (_connectionInfo != null)
                    {
                        if (CurrentItem != null)
                        {
                            try
                            {
                                PrintLabel();

                            }
                            catch (Exception ex)
                            {
                                Helper.ErrorMessage("Εκτύπωση ετικέτας", ex.Message);
                            }

                        }
                    }
                    else
                    {
                        try
                        {
                            GetConnectionInfo();
                        }
                        catch (Exception ex)
                        {
                            Helper.ErrorMessage("Αναζήτηση εκτυπωτή", ex.Message);
                        }
                    }

                break;
                default:
                    break;
            }
            // This returns true for every id, including unknown ones, so the base class never
            // handles a menu item from this screen.
            return true;
        }

        /// <summary>
        /// Label strings come from Helper.dbHelper.Label for the item's OID, one string per label.
        /// Each label is split on ';' into fields and each field on ':', and the number before the
        /// first ':' picks a drawing command. The printer is put into transaction mode for the job,
        /// and the finally block ends that mode, closes the service and then releases the
        /// semaphore, even after a failure.
        /// </summary>
        private async void PrintLabel()
        {
            // The wait message is shown before the printer is opened, because opening and the
            // lookup can take a while.
            Helper.ErrorMessage("Εκτύπωση ετικέτας", "Παρακαλώ περιμένετε");

            // OpenPrinterService takes and releases the semaphore itself, so it must finish before
            // the WaitAsync below. Otherwise the single slot would deadlock. The printer is a local,
            // so a second print started before this one ends opens, uses and closes its own.
            MPosControllerLabelPrinter _printer = await OpenPrinterService(_connectionInfo) as MPosControllerLabelPrinter;

            // This is null when the connection info is null, the interface type is not supported,
            // or openService failed.
            if (_printer == null)
                return;

            // Taken before the try, so the finally block releases only a slot this job holds.
            await _printSemaphore.WaitAsync();
            try
            {
                // The item is captured before the first await, so the labels belong to the item
                // that was current when printing started.
                ScannedCarpets current = CurrentItem;
                List<string> labels = Helper.dbHelper.Label(current.OID);

                await _printer.setTransaction(1);
                // The character set and the text encoding are both set to the same code once per
                // job, before anything is drawn.
                await _printer.setCharacterset(737);
                _printer.setTextEncoding(737);
                foreach (string label in labels)
                {
                    string[] commands = label.Split(';');
                    // Density, margin and orientation are sent again for each label, ahead of that
                    // label's drawing commands.
                    await _printer.setDensity(14);
                    await _printer.setMargin(0, 0);
                    await _printer.setOrientation('T');
                    
                    int position = 0;
                    foreach (string command in commands)
                    {
                        // The first field is skipped by its position, so a later field with the
                        // same text as the first one is still drawn.
                        if (position++ > 0)
                        {
                            // Example: the label "H;1:ABC:10:20:3;2:0:0:100:5" skips "H". It then
                            // draws the text ABC at x 10, y 20 with font value 3, and a block from
                            // (0,0) to (100,5). Codes 0 and 3, and any other code, draw nothing.
                            string[] elements = command.Split(':');
                            // A code or coordinate that is not numeric throws here. The catch
                            // below then ends the job, so labels already sent stay printed and the
                            // rest are skipped.
                            Int16 item = Convert.ToInt16(elements[0]);
                            switch (item)
                            {
                                case 0:
                                    break;
                                case 1:
                                    string cont = elements[1];
                                    int x = Convert.ToInt32(elements[2]);
                                    int y = Convert.ToInt32(elements[3]);
                                    int size = Convert.ToInt32(elements[4]);
                                    // The size number is cast to a char for the font parameter, so
                                    // 3 is passed as the character with code 3, not as the digit
                                    // '3'.
                                    await _printer.drawTextDeviceFont(cont, x, y, (char)size, 1, 1, 0, 0, false, false, false, 0);
                                    break;
                                case 2:
                                    int x1 = Convert.ToInt32(elements[1]);
                                    int y1 = Convert.ToInt32(elements[2]);
                                    int x2 = Convert.ToInt32(elements[3]);
                                    int y2 = Convert.ToInt32(elements[4]);
                                    await _printer.drawBlock(x1, y1, x2, y2, 'B', 2);
                                    break;
                                case 3:
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    // Each label is printed once, after all of its fields have been buffered.
                    await _printer.printBuffer(1);
                }

            }

            catch (Exception ex)
            {
                Helper.ErrorMessage("Εκτύπωση ετικέτας", ex.Message);
            }

            finally
            {
                await _printer.setTransaction(0);

                // The service is closed before the semaphore is released, so a job waiting in
                // OpenPrinterService opens the printer only after this one has let go of it.
                await _printer.closeService(5);

                _printSemaphore.Release();
            }

        }

        /// <summary>
        /// The search is limited to the interface type stored in settings, with 1 as the second
        /// argument of refreshDeivcesList. A successful search that returns an empty list shows no
        /// further message after the wait message. This runs as async void, so the menu handler
        /// returns before the search ends.
        /// </summary>
        public async void GetConnectionInfo()
        {
            Helper.ErrorMessage("Αναζήτηση εκτυπωτή", "Παρακαλώ περιμένετε !");
            try
            {
                var mPosLookup = Plugin.BxlMpXamarinSDK.MPosLookupUtil.Current;
                MPosInterfaceType searchInterface = (MPosInterfaceType)Library.Settings.PrinterInterfaceType;
                int status = await mPosLookup.refreshDeivcesList((int)searchInterface, 1);

                if (status == (int)MPosResult.Success)
                {
                    ObservableCollection<MposConnectionInformation> deviceList = mPosLookup.getDeviceList((int)searchInterface);
                    if (deviceList.Count > 0)
                    {
                        // The first device in the list is kept for every later print; which device
                        // that is depends on the order of the lookup's list.
                        _connectionInfo = deviceList[0];
                        Helper.ErrorMessage("Αναζήτηση εκτυπωτή", $"Επιτυχής εντοπισμός εκτυπωτή");

                    }
                }
                else
                {
                    Helper.ErrorMessage("Αναζήτηση εκτυπωτή", "Δεν βρέθηκε εκτυπωτής !");

                }
            }
            catch (Exception ex)
            {
                Helper.ErrorMessage("Αναζήτηση εκτυπωτή", ex.Message);
            }
        }

        /// <summary>
        /// A new label printer device is created on every call. Only Bluetooth, USB and Ethernet
        /// Bonjour connections reach openService, and any other interface type returns null without
        /// opening. The interface and command mode are selected only for Bluetooth. An openService
        /// result other than Success returns null, so the caller skips printing.
        /// </summary>
        private async Task<MPosControllerDevices> OpenPrinterService(Plugin.BxlMpXamarinSDK.Abstractions.MposConnectionInformation connectionInfo)
        {
            // This local starts as null, so the reuse check below never returns early. A new
            // device is created on every print.
            MPosControllerLabelPrinter _printer = null;

            if (connectionInfo == null)
                return null;

            if (_printer != null)
                return _printer;

            _printer = MPosDeviceFactory.Current.createDevice(MPosDeviceType.LabelPrinter) as MPosControllerLabelPrinter;
            switch (connectionInfo.IntefaceType)
            {
                case MPosInterfaceType.Bluetooth:
                case MPosInterfaceType.Usb:
                case MPosInterfaceType.EthernetBonjour:
                    if (connectionInfo.IntefaceType == MPosInterfaceType.Bluetooth)
                    {
                        _printer.selectInterface((int)connectionInfo.IntefaceType, connectionInfo.Address);
                        _printer.selectCommandMode(1);
                    }

                    // Waiting here makes the open step wait for any running print job, because
                    // PrintLabel holds this same slot until it closes its own device.
                    await _printSemaphore.WaitAsync();

                    try
                    {
                        if (await _printer.openService(3) != (int)MPosResult.Success)
                        {
                            _printer = null;
                        }
                    }
                    finally
                    {
                        _printSemaphore.Release();
                    }
                    break;
                default:
                    return null;

            }

            return _printer;
        }

        /// <summary>
        /// The service is looked up by OID in Helper.dbHelper.Services. Its description is returned
        /// as is, or one character per line when Vertical is true. An ID that matches no service
        /// gives an empty string, and an exception is logged and returns whatever text was built so
        /// far.
        /// </summary>
        private string ServiceDescription(Guid ID, bool Vertical = false)
        {
            string text = "-";
            try
            {
                text = "";
                Services service = Helper.dbHelper.Services.Where(s => s.OID.Equals(ID)).FirstOrDefault();
                if (service != null)
                {
                    string description = service.DESCRIPTION;
                    if (Vertical)
                    {
                        // Each character is preceded by a newline, so "ABC" becomes "\nA\nB\nC",
                        // with the first line left blank.
                        foreach (char ch in description.ToCharArray())
                            text = string.Format("{0}\n{1}", text, ch);
                    }
                    else
                        text = description;
                }
            }
            catch (Exception ex)
            {
                Android.Util.Log.WriteLine(Android.Util.LogPriority.Error, "Warehouse", ex.Message);
            }
            return text;
        }

        /// <summary>
        /// The side borders are drawn vertically to fit the left and right captions. Nothing
        /// changes when no item is loaded.
        /// </summary>
        private void ApplyServices()
        {
            if (CurrentItem != null)
            {
                TopBorderCaption.Text = ServiceDescription(CurrentItem.TopBorderService);
                BottomBorderCaption.Text = ServiceDescription(CurrentItem.BottomBorderService);
                LeftBorderCaption.Text = ServiceDescription(CurrentItem.LeftBorderService, true);
                RightBorderCaption.Text = ServiceDescription(CurrentItem.RightBorderService, true);
                MainServiceCaption.Text = ServiceDescription(CurrentItem.MainService);
                OtherServicesCaption.Text = ServiceDescription(CurrentItem.OtherServices);
            }
        }

        /// <summary>
        /// The dialog comes from Helper.CarpetServiceDialog for border services, with the caption's
        /// current service ID passed in. The handler turns the checked list position back into a
        /// service by filtering Services the same way, taking border services plus the entry with
        /// an empty OID. This only finds the right service if the dialog lists the same services in
        /// the same order.
        /// </summary>
        private void BorderCaption_LongClick(object sender, View.LongClickEventArgs e)
        {
            if (CurrentItem == null)
                return;

            EventHandler<Android.Content.DialogClickEventArgs> Process = new EventHandler<Android.Content.DialogClickEventArgs>((object s, DialogClickEventArgs args) =>
            {
                // The long-clicked caption, captured from the outer handler, decides which border
                // property gets the chosen ID.
                TextView t = (TextView)sender;
                AlertDialog d = (AlertDialog)s;
                int p = d.ListView.CheckedItemPosition;
                Guid ID = Helper.dbHelper.Services.Where(srv => srv.ServiceType.Equals(ServiceType.Border) | srv.OID.Equals(Guid.Empty)).ToList()[p].OID;

                switch (t.Id)
                {
                    case Resource.Id.New_Packing_TopBorderTitle:
                        CurrentItem.TopBorderService = ID;
                        break;

                    case Resource.Id.New_Packing_BottomBorderTitle:
                        CurrentItem.BottomBorderService = ID;
                        break;

                    case Resource.Id.New_Packing_LeftBorderTitle:
                        CurrentItem.LeftBorderService = ID;
                        break;

                    case Resource.Id.New_Packing_RightBorderTitle:
                        CurrentItem.RightBorderService = ID;
                        break;

                    default:
                        break;
                }
                // Every change of service also sets Packed to the current time before the save. A
                // successful save plays a confirmation tone and redraws the captions; a failed
                // save plays an error tone and shows an alert.
                CurrentItem.Packed = DateTime.Now;
                if (Helper.dbHelper.InsertOrUpdateCarpet(CurrentItem))
                {
                    Helper.PlaySound(Tone.CdmaHighL);
                    this.ApplyServices();
                }
                else
                {
                    Helper.PlaySound(Tone.SupError);
                    new AlertDialog.Builder(this.Context)
                        .SetIconAttribute(Android.Resource.Attribute.AlertDialogIcon)
                        .SetTitle("Αποθήκευση μεταβολών")
                        .SetMessage("Η εγγραφή δεν τροποποιήθηκε")
                        .SetPositiveButton(Resource.String.OK, delegate (object ss, DialogClickEventArgs sev) { })
                        .Show();

                }

                d.Hide();
            });

            TextView tv = (TextView)sender;
            // It stays Guid.Empty if the sender is not one of the four border captions.
            Guid current = System.Guid.Empty;
            switch (tv.Id)
            {
                case Resource.Id.New_Packing_TopBorderTitle:
                    current = CurrentItem.TopBorderService;
                    break;

                case Resource.Id.New_Packing_BottomBorderTitle:
                    current = CurrentItem.BottomBorderService;
                    break;

                case Resource.Id.New_Packing_LeftBorderTitle:
                    current = CurrentItem.LeftBorderService;
                    break;

                case Resource.Id.New_Packing_RightBorderTitle:
                    current = CurrentItem.RightBorderService;
                    break;

                default:
                    break;
            }

            Helper.CarpetServiceDialog(this.Context, ServiceType.Border, Process, current).Show();
        }

        private void MainServiceCaption_LongClick(object sender, View.LongClickEventArgs e)
        {
            if (CurrentItem == null)
                return;

            EventHandler<Android.Content.DialogClickEventArgs> Process = new EventHandler<Android.Content.DialogClickEventArgs>((object s, DialogClickEventArgs args) =>
            {
                AlertDialog d = (AlertDialog)s;
                int p = d.ListView.CheckedItemPosition;
                // The filter keeps basic services plus the empty-OID entry, in the order the
                // dialog is expected to list them.
                Guid ID = Helper.dbHelper.Services.Where(srv => srv.ServiceType.Equals(ServiceType.Basic) | srv.OID.Equals(Guid.Empty)).ToList()[p].OID;

                CurrentItem.MainService = ID;
                CurrentItem.Packed = DateTime.Now;
                if (Helper.dbHelper.InsertOrUpdateCarpet(CurrentItem))
                {
                    Helper.PlaySound(Tone.CdmaHighL);
                    this.ApplyServices();
                }
                else
                {
                    Helper.PlaySound(Tone.SupError);

                    AlertDialog.Builder alert = new AlertDialog.Builder(this.Context);
                    alert.SetIconAttribute(Android.Resource.Attribute.AlertDialogIcon);
                    alert.SetTitle("Αποθήκευση μεταβολών");
                    alert.SetMessage("Η εγγραφή δεν τροποποιήθηκε");
                    alert.SetPositiveButton(Resource.String.OK, delegate (object ss, DialogClickEventArgs sev) { return; });
                    alert.Show();
                }
                // The captions are redrawn after both outcomes, so they always show the values now
                // held in CurrentItem.
                this.ApplyServices();
                d.Hide();
            });

            Guid current = CurrentItem.MainService;
            Helper.CarpetServiceDialog(this.Context, ServiceType.Basic, Process, current).Show();

        }

        private void OtherServicesCaption_LongClick(object sender, View.LongClickEventArgs e)
        {
            if (CurrentItem == null)
                return;

            EventHandler<Android.Content.DialogClickEventArgs> Process = new EventHandler<Android.Content.DialogClickEventArgs>((object s, DialogClickEventArgs args) =>
            {
                AlertDialog d = (AlertDialog)s;
                int p = d.ListView.CheckedItemPosition;
                // The filter keeps extra services plus the empty-OID entry, mirroring the dialog
                // opened with ServiceType.Extra.
                Guid ID = Helper.dbHelper.Services.Where(srv => srv.ServiceType.Equals(ServiceType.Extra) | srv.OID.Equals(Guid.Empty)).ToList()[p].OID;

                CurrentItem.OtherServices = ID;
                CurrentItem.Packed = DateTime.Now;
                if (Helper.dbHelper.InsertOrUpdateCarpet(CurrentItem))
                {
                    Helper.PlaySound(Tone.CdmaHighL);
                    this.ApplyServices();
                }
                else
                {
                    Helper.PlaySound(Tone.SupError);
                    AlertDialog.Builder alert = new AlertDialog.Builder(this.Context);
                    alert.SetIconAttribute(Android.Resource.Attribute.AlertDialogIcon);
                    alert.SetTitle("Αποθήκευση μεταβολών");
                    alert.SetMessage("Η εγγραφή δεν τροποποιήθηκε");
                    alert.SetPositiveButton(Resource.String.OK, delegate (object ss, DialogClickEventArgs sev) { return; });
                    alert.Show();
                }
                this.ApplyServices();
                d.Hide();
            });

            Guid current = CurrentItem.OtherServices;
            Helper.CarpetServiceDialog(this.Context, ServiceType.Extra, Process, current).Show();

        }

        /// <summary>
        /// Everything runs on the UI thread. The base Assign runs first so that CurrentItem is the
        /// new item before its quantity and services are read. A null item only resets the quantity
        /// format and leaves the service captions as they were.
        /// </summary>
        public override void Assign(ScannedCarpets item, ScanItemSource[] Excluded)
        {
            this.Activity.RunOnUiThread(() =>
            {
                base.Assign(item, Excluded);
                if (item == null)
                {
                    this.Quantity.ApplyFormat();
                    return;
                }
                this.Quantity.Description.Text = CurrentItem.Quantity;
                this.ApplyServices();
            });
        }
    }
}
