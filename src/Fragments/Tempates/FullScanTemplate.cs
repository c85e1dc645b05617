/*
 * Gives the scan screens a shared base that manages seven carpet attribute views: category,
 * quality, colour, size, length, width and shelf. A tap hands a feature to scan. A long press
 * opens either a list picker or a numeric-entry dialog. Scanned or picked values flow into
 * QueryOtherCodes, which looks up list codes or checks dimensions, writes the value onto
 * CurrentItem by reflection and timestamps it. It then either passes the result to a NewInventory
 * fragment or saves the carpet and advances CurrentFeature to the next feature. Assign refreshes
 * or clears the shown descriptions from the current item, skipping any excluded sources.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Android.Media;
using AndroidX.Fragment.App;
using Android.OS;
using Android.Views;
using Warehouse.Library.Views;
using Android.Widget;
using Android.App;
using Android.Text;
using Warehouse.Library.Data;
using Warehouse.Library;
using Xamarin.Essentials;
using System.Reflection;
using Android.Content;

namespace Warehouse.Fragments.Tempates
{
    /// <summary>
    /// Subclasses pass a layout resource id. That layout must contain all seven frm_ views, because
    /// OnCreateView dereferences each lookup at once.
    /// </summary>
    public abstract class FullScanTemplate : ScanTemplate
    {
        internal CarpetFeature Categorie;
        internal CarpetFeature Quality;
        internal CarpetFeature Color;
        internal CarpetFeature Size;
        internal CarpetFeature Length;
        internal CarpetFeature Width;
        internal CarpetFeature Shelf;

        public FullScanTemplate(int Layout) : base(Layout)
        { }
        /// <summary>
        /// The views are found and wired only after the base class has inflated the layout.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = base.OnCreateView(inflater, container, savedInstanceState);
            #region Initialize fragment's controls
            Categorie = view.FindViewById<CarpetFeature>(Resource.Id.frm_categorie);
            Quality = view.FindViewById<CarpetFeature>(Resource.Id.frm_quality);
            Color = view.FindViewById<CarpetFeature>(Resource.Id.frm_color);
            Size = view.FindViewById<CarpetFeature>(Resource.Id.frm_size);
            Length = view.FindViewById<CarpetFeature>(Resource.Id.frm_length);
            Width = view.FindViewById<CarpetFeature>(Resource.Id.frm_width);
            Shelf = view.FindViewById<CarpetFeature>(Resource.Id.frm_shelf);

            Categorie.Click += (a, b) => scan(Categorie);
            Quality.Click += (a, b) => scan(Quality);
            Color.Click += (a, b) => scan(Color);
            Size.Click += (a, b) => scan(Size);
            Length.Click += (a, b) => scan(Length);
            Width.Click += (a, b) => scan(Width);
            Shelf.Click += (a, b) => scan(Shelf);

            // List-backed features open a picker dialog on long press.
            Categorie.LongClick += ListItems_LongClick;
            Quality.LongClick += ListItems_LongClick;
            Color.LongClick += ListItems_LongClick;
            Size.LongClick += ListItems_LongClick;
            Shelf.LongClick += ListItems_LongClick;

            // Length and width open a numeric-entry dialog instead of a list.
            Length.LongClick += DimensionItem_LongClick;
            Width.LongClick += DimensionItem_LongClick;
            #endregion
            // The features are registered in tab order, the order in which NextFeature walks
            // CarpetFeatures.
            CarpetFeatures.AddRange(new CarpetFeature[] {Categorie, Quality, Color, Size, Length, Width, Shelf});
            return view;
        }


        #region Long Press Events - Context Menus
        /// <summary>
        /// Opens a picker for a list feature and makes the pressed view the CurrentFeature, so the
        /// OK handler and QueryOtherCodes act on it.
        /// </summary>
        internal void ListItems_LongClick(object sender, View.LongClickEventArgs e)
        {
            #region Create a Dialog to add extra info for each object
            CarpetFeature feature = (CarpetFeature)sender;
            CurrentFeature = feature;
            // Season and collaborator pickers open even with no carpet loaded. Every other list
            // feature needs CurrentItem and does nothing without it.
            if(!(Equals(feature, Seazon) || Equals(feature, Collaborator)))
            {
                if(Equals(CurrentItem, null))
                {
                    return;
                }
            }

            // The checked row position is used as an index into the dbHelper collection matching
            // the feature's Source, so the dialog must list rows in that collection's order. The
            // handler reads CurrentFeature when OK is pressed, not the feature captured here.
            EventHandler<DialogClickEventArgs> PositiveClick = (s, args) =>
            {
                CarpetFeature cFeature = CurrentFeature;
                AlertDialog dl = (AlertDialog)s;
                int position = dl.ListView.CheckedItemPosition;
                // With nothing checked, OK keeps the value as it was.
                if (position < 0)
                {
                    return;
                }
                Library.Result result = new Library.Result(" ",BarcodeFormat.Code39);

                // Each matching case wraps the chosen row's CODE as a Code39 result, so the pick
                // goes through the same path as a scanned barcode. Sources with no case change
                // nothing.
                switch (cFeature.Source)
                {
                    case ScanItemSource.Category:
                        result = new Library.Result(Helper.dbHelper.Categories[position].CODE, BarcodeFormat.Code39);
                        QueryOtherCodes(result);
                        break;
                    case ScanItemSource.Quality:
                        result = new Library.Result(Helper.dbHelper.Qualities[position].CODE, BarcodeFormat.Code39);
                        QueryOtherCodes(result);
                        break;
                    case ScanItemSource.Color:
                        result = new Library.Result(Helper.dbHelper.Colors[position].CODE, BarcodeFormat.Code39);
                        QueryOtherCodes(result);
                        break;
                    case ScanItemSource.Size:
                        result = new Library.Result(Helper.dbHelper.Sizes[position].CODE, BarcodeFormat.Code39);
                        QueryOtherCodes(result);
                        break;
                    case ScanItemSource.Shelf:
                        result = new Library.Result(Helper.dbHelper.Shelves[position].CODE, BarcodeFormat.Code39);
                        QueryOtherCodes(result);
                        break;
                    case ScanItemSource.Seazon:
                        result = new Library.Result(Helper.dbHelper.Seazons[position].CODE, BarcodeFormat.Code39);
                        QueryOtherCodes(result);
                        break;
                    case ScanItemSource.Collaborator:
                        result = new Library.Result(Helper.dbHelper.Collaborators[position].CODE, BarcodeFormat.Code39);
                        QueryOtherCodes(result);
                        break;
                    default:
                        break;
                }
                dl.Hide();
            };

            //Select Seazon or Collaborator from previous Scanning.
            if (Equals(CurrentFeature, Seazon))
            {
                // The preselected value for season comes from CurrentSeazon rather than from the
                // carpet.
                Helper.CarpetFeatureDialog(Context,feature, PositiveClick,CurrentSeazon).Show();
                return;
            }
            if (Equals(CurrentFeature, Collaborator))
            {
                Helper.CarpetFeatureDialog(Context,feature, PositiveClick,CurrentCollaborator).Show();
                return;
            }

            //Select List Item from received CurrentItem class;
            Guid objectID = (Guid)CurrentItem.GetType().GetProperties().Where(p => p.Name == feature.Source.ToString()).FirstOrDefault().GetValue(CurrentItem);
            Helper.CarpetFeatureDialog(Context, feature, PositiveClick, objectID).Show();
            #endregion
        }
        /// <summary>
        /// Asks for a length or width by keyboard. The entry is then fed to QueryOtherCodes with
        /// its default unit of centimetres.
        /// </summary>
        private void DimensionItem_LongClick(object sender, View.LongClickEventArgs e)
        {
            CarpetFeature feature = (CarpetFeature)sender;
            CurrentFeature = feature;
            if (Equals(CurrentItem, null))
            {
                return;
            }
            AlertDialog.Builder builder = new AlertDialog.Builder(Context);
            if (feature.Source == Library.ScanItemSource.Length)
            {
                builder.SetTitle("Μήκος σε εκατοστά");
            }
            else if (feature.Source == Library.ScanItemSource.Width)
            {
                builder.SetTitle("Πλάτος σε εκατοστά");
            }
            // This is declared before the button handler so the lambda can capture it. It is
            // assigned by builder.Create before any click can happen.
            AlertDialog dialog = null;

            builder.SetPositiveButton(Resource.String.Save, (s, z) =>
            {
                decimal value;
                // The EditText is found by the Id 100 given to it below. Text that is not a
                // decimal is ignored.
                if (decimal.TryParse(dialog.FindViewById<EditText>(100).Text, out value))
                {
                    Library.Result result = new Library.Result(value.ToString(), BarcodeFormat.Code39);
                    QueryOtherCodes(result);
                    dialog.Hide();
                }
            });
            builder.SetNeutralButton(Resource.String.Cancel, (s, z) =>
            {
                return;
                
            });
            dialog = builder.Create();
            // The input view is built after Create because it needs the dialog's context.
            EditText input = new EditText(dialog.Context)
            {
                InputType = InputTypes.ClassNumber,
                Id = 100
            };
            dialog.SetView(input);
            // Asks for the soft keyboard to show as soon as the dialog opens.
            dialog.Window.SetSoftInputMode(SoftInput.StateVisible);
            dialog.Show();
        }

        #endregion

        #region Query barcode scanning
        /// <summary>
        /// Routes a scan by the current target. The Code feature goes to QueryItemCode. An exact
        /// CarpetFeature goes to QueryOtherCodes, with dimensions read in the unit set in
        /// Settings.UnitType.
        /// </summary>
        public override void QueryScanResult(Library.Result result)
        {
            if (CurrentFeature == Code)
            {
                QueryItemCode(result);
                return;
            }
            // An exact type comparison, so a subclass of CarpetFeature takes neither branch.
            if (CurrentFeature.GetType() == typeof(Library.Views.CarpetFeature))
            {
                switch (CurrentFeature.FeatureType)
                {
                    case Library.FeatureType.list:
                        QueryOtherCodes(result);
                        break;
                    case Library.FeatureType.Dimension:
                        QueryOtherCodes(result, (Library.DimensionIn)Library.Settings.UnitType);
                        break;
                    default:
                        break;
                }
            }
            #endregion
        }

        /// <summary>
        /// Runs on the UI thread and calls base.Assign first. A null item clears each non-excluded
        /// feature with ApplyFormat. Otherwise each non-excluded feature shows data read from
        /// CurrentItem, not from the item argument.
        /// </summary>
        public override void Assign(Library.Data.Tables.ScannedCarpets item, Library.ScanItemSource[] Excluded)
        {
            Activity.RunOnUiThread(() =>
            {
                base.Assign(item,Excluded);

                if (Equals(item, null))
                {
                    //Erase shown data
                    if(!Excluded.Contains(Categorie.Source))
                    {
                        Categorie.ApplyFormat();
                    }
                    if (!Excluded.Contains(Quality.Source))
                    {
                        Quality.ApplyFormat();
                    }

                    if (!Excluded.Contains(Color.Source))
                    {
                        Color.ApplyFormat();
                    }

                    if (!Excluded.Contains(Size.Source))
                    {
                        Size.ApplyFormat();
                    }

                    if (!Excluded.Contains(Length.Source))
                    {
                        Length.ApplyFormat();
                    }

                    if (!Excluded.Contains(Width.Source))
                    {
                        Width.ApplyFormat();
                    }
                    if (!Excluded.Contains(Shelf.Source)) 
                    {
                        Shelf.ApplyFormat();
                    }
                    return;
                }
                #region Assing values to controls
                if (!Excluded.Contains(Categorie.Source))
                {
                    // List features show the database description looked up from the Guid stored
                    // on the carpet.
                    Categorie.Description.Text = Library.Helper.dbHelper.FindObjectDescription(Categorie.Source, CurrentItem.Category);
                }
                if (!Excluded.Contains(Quality.Source))
                {
                    Quality.Description.Text = Library.Helper.dbHelper.FindObjectDescription(Quality.Source, CurrentItem.Quality);
                }

                if (!Excluded.Contains(Color.Source))
                {
                    Color.Description.Text = Library.Helper.dbHelper.FindObjectDescription(Color.Source, CurrentItem.Color);
                }
                if (!Excluded.Contains(Size.Source))
                {
                    Size.Description.Text = Library.Helper.dbHelper.FindObjectDescription(Size.Source, CurrentItem.Size);
                }

                if (!Excluded.Contains(Length.Source))
                {
                    // Dimensions show the carpet's own meter-formatted text rather than a database
                    // lookup.
                    Length.Description.Text = CurrentItem.LengthToMeters;
                }
                if (!Excluded.Contains(Width.Source))
                {
                    Width.Description.Text = CurrentItem.WidthToMeters;
                }

                if (!Excluded.Contains(Shelf.Source))
                {
                    Shelf.Description.Text = Library.Helper.dbHelper.FindObjectDescription(Shelf.Source, CurrentItem.Shelf);
                }
                #endregion
            }); 
        }
        /// <summary>
        /// Sources without a case, such as season or collaborator, get the generic error text.
        /// </summary>
        public void ShowError(Library.ScanItemSource itemSource)
        {
            string message = "Σφάλμα" ;
            switch (itemSource)
            {
                case ScanItemSource.Category:
                    message = "Δεν βρέθηκε η κατηγορία";
                    break;
                case ScanItemSource.Quality:
                    message = "Δεν βρέθηκε η ποιότητα";
                    break;
                case ScanItemSource.Color:
                    message = "Δεν βρέθηκε το χρώμα";
                    break;
                case ScanItemSource.Size:
                    message = "Δεν βρέθηκε το μέγεθος";
                    break;
                case ScanItemSource.Shelf:
                    message = "Δεν βρέθηκε η Θέση";
                    break;
                default:
                    break;
            }
            Library.Helper.ErrorMessage("Αναζήτηση είδους", message, false);

        }
        /// <summary>
        /// Applies a scanned or picked value to CurrentFeature. Anything other than Code39 is
        /// rejected, and season, collaborator and code go to the base class. A list code is
        /// resolved with FindObject, and its OID is written to the CurrentItem property named after
        /// the source. A dimension is range-checked and stored. The result then goes to
        /// NewInventory.QueryShelf if that is the current fragment; otherwise the carpet is saved,
        /// and on success the view is updated, a tone plays and the next feature becomes current.
        /// </summary>
        public override void QueryOtherCodes(Library.Result result, Library.DimensionIn Unit = Library.DimensionIn.Centimeters)
        {
            CarpetFeature feature = CurrentFeature; Library.ScanItemSource source = feature.Source; Library.FeatureType featureType = feature.FeatureType;
            if (result.BarcodeFormat != BarcodeFormat.Code39)
            {
                Library.Helper.ErrorMessage("", "Λανθασμένη μορφή barcode", false);
                return;
            }

            Library.Data.Tables.TableObject itemData = null;

            
            if (source == Library.ScanItemSource.Seazon|| source == Library.ScanItemSource.Collaborator || source == Library.ScanItemSource.Code)
            {
                base.QueryOtherCodes(result);
                return;
            }

             // Without a loaded carpet, properties and property stay null, so lookups and checks
             // still run but nothing is written to an item.
             System.Reflection.PropertyInfo[] properties = null;
            if(!Equals(CurrentItem, null))
            {  properties = CurrentItem.GetType().GetProperties(); }
             
            PropertyInfo property = null;
            if (!Equals(properties, null))
            { property = properties.Where(p => p.Name == feature.Source.ToString()).FirstOrDefault();}

            switch (featureType)
            {
                case Library.FeatureType.list:
                    // A code not found in the source's table shows a source-specific error, and
                    // the method returns before any save.
                    itemData = Library.Helper.dbHelper.FindObject(source, result.Text);
                    if (Equals(itemData, null))
                    {
                        ShowError(source);
                        return;
                    }

                    if(!Equals(property, null))
                    {
                        property.SetValue(CurrentItem, itemData.OID);

                        //update CurrentItem parameters
                        if (Equals(CurrentFeature, Shelf))
                        {
                            // A shelf scan stamps when the carpet was placed; any other list
                            // feature stamps when it was packed.
                            CurrentItem.Placed = DateTime.Now;
                        }
                        else
                        {
                            CurrentItem.Packed = DateTime.Now;
                        }
                        // Spoken feedback needs both the general TTS setting and the scanner-data
                        // setting.
                        if (Library.Settings.tts_Enabled && Library.Settings.tts_ScannerData)
                        {
                            TextToSpeech.SpeakAsync(itemData.DESCRIPTION);
                        }
                    }

                    break;
                case Library.FeatureType.Dimension:
                    // With no carpet loaded the save below fails and says so, as for a list feature.
                    if (Equals(property, null))
                    {
                        break;
                    }
                    //Convert to meters
                    decimal v;
                    if (!decimal.TryParse(result.Text, out v))
                    {
                        Library.Helper.ErrorMessage("", "Λανθασμένη διάσταση", false);
                        return;
                    }
                    // The value is converted to meters only to check the limit. For example, 250
                    // in centimetres is 2.5 and passes, while 150000 in millimetres is 150 and is
                    // rejected. Other units are compared unscaled.
                    switch (Unit)
                    {
                        case Library.DimensionIn.Milimeters:
                            v = v / 1000;
                            break;
                        case Library.DimensionIn.Centimeters:
                            v = v / 100;
                            break;
                    }
                    if (v <= 100)
                    {
                        // The stored value is the entered number in its original unit, not meters.
                        // InputUnit records which unit that was.
                        property.SetValue(CurrentItem, Convert.ToDecimal(result.Text));
                        CurrentItem.InputUnit = Convert.ToInt16(Unit);
                        //update Carpet packed date
                        CurrentItem.Packed = DateTime.Now;
                        if (Library.Settings.tts_Enabled && Library.Settings.tts_ScannerData)
                        {
                            TextToSpeech.SpeakAsync(Convert.ToDecimal(result.Text).ToString());
                        }
                    }
                    else
                    {
                        Library.Helper.ErrorMessage("", "Λανθασμένη διάσταση", false);
                        return;
                    }
                    break;
                default:
                    break;
            }

            // An exact type match on the host's current fragment. In that case the result is
            // passed on and the carpet is not saved here.
            if (((Root)Activity).mCurrentFragment.GetType() == typeof(NewInventory))
            {
                ((NewInventory)((Root)Activity).mCurrentFragment).QueryShelf(result);
                return;
            }
            //Update database only
            if (Library.Helper.dbHelper.InsertOrUpdateCarpet(CurrentItem))
            {
                // For a list feature, itemData is known non-null here because a failed lookup has
                // already returned.
                Activity.RunOnUiThread(() =>
                {
                    switch (featureType)
                    {
                        case Library.FeatureType.list:
                            feature.Description.Text = itemData.DESCRIPTION;
                            break;
                        case Library.FeatureType.Dimension:
                            // Both dimensions are refreshed, and ItemChanged is raised only for
                            // dimension changes.
                            Length.Description.Text = CurrentItem.LengthToMeters;
                            Width.Description.Text = CurrentItem.WidthToMeters;
                            ItemChanged(new OnItemChangedEventArgs() { });
                            break;
                        default:
                            break;
                    }

                    Library.Helper.PlaySound(Tone.CdmaHighL);
                    // The next feature is made current only after a successful save.
                    CurrentFeature = NextFeature();
                });
            }
            else
            {
                Library.Helper.ErrorMessage("Αποθήκευση μεταβολών", "Η εγγραφή δεν τροποποιήθηκε !", false);

            }
        }
    }
}
