/*
 * Displays one scan field as a caption and a value, inflated from a layout into this
 * RelativeLayout. Tag holds the ScanItemSource of the field as an integer string. Source, Name,
 * FeatureType, isLocked and ApplyFormat all read Tag, so it must be set before any of them is
 * used. Every constructor runs Initialize, which finds the two TextViews and applies the
 * placeholder texts and the font size from Settings. isLocked combines a local lock flag with the
 * Enable flags in Settings.
 */
using Android.Content;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using System;
using Warehouse.Library.Bluetooth;
using Warehouse.Library.Data;

namespace Warehouse.Library.Views
{
    /// <summary>
    /// Gives the Java peer the class name Warehouse.CarpetFeature, the name that layout XML refers
    /// to.
    /// </summary>
    [Register("Warehouse.CarpetFeature")]
    [System.ComponentModel.DesignTimeVisible(true)]
    class CarpetFeature : RelativeLayout
    {
        /// <summary>
        /// Found in the inflated layout by Initialize; null if the layout lacks the id.
        /// </summary>
        TextView _description;
        TextView _caption;

        /// <summary>
        /// Goes through Source, so it throws while Tag is null or not numeric.
        /// </summary>
        public string Name => Source.ToString();

        public CarpetFeature(Context context): base(context)
        {
            Initialize();
        }

        public CarpetFeature(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public CarpetFeature(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        protected void Initialize()
        {
            // Inflates with this view as root, so the children of the layout are added here and
            // the FindViewById calls below can find them.
            Inflate(this.Context, Resource.Layout.CarpetDetails_Inner, this);

            HapticFeedbackEnabled = true;

            _description = FindViewById<TextView>(Resource.Id.carpet_value);
            _caption = FindViewById<TextView>(Resource.Id.carpet_caption);
            // ApplyFormat returns early if either TextView or the Tag is missing. The font size
            // from Settings is applied afterwards, in sp units.
            ApplyFormat();
            if (!object.Equals(Description, null))
                Description.SetTextSize(ComplexUnitType.Sp, Settings.fontsize);

        }

        public override void OnViewAdded(View child)
        {
            base.OnViewAdded(child);
        }

        /// <summary>
        /// Resets the caption and placeholder text for Source. Length, Width and Quantity get
        /// "0.00", Pieces and Total get "0", and the rest get "--". An unlisted source, or no Tag
        /// yet, leaves both texts unchanged.
        /// </summary>
        public void ApplyFormat()
        {
            // Returning before Source is read matters, because Source throws on a null Tag.
            if (object.Equals(Description, null)) return;
            if (object.Equals(Caption, null)) return;
            if (object.Equals(Tag, null)) return;

            switch (Source)
            {
                case ScanItemSource.Collaborator:
                    Description.Text = "--";
                    Caption.SetText(Resource.String.CarpetFeature_Caption_Collaborator);
                    break;
                case ScanItemSource.Seazon:
                    Description.Text = "--";
                    Caption.SetText(Resource.String.CarpetFeature_Caption_Seazon);
                    break;
                case ScanItemSource.Code:
                    Description.Text = "--";
                    Caption.SetText(Resource.String.CarpetFeature_Caption_Code);
                    break;
                case ScanItemSource.Category:
                    Description.Text = "--";
                    Caption.SetText(Resource.String.CarpetFeature_Caption_Category);
                    break;
                case ScanItemSource.Quality:
                    Description.Text = "--";
                    Caption.SetText(Resource.String.CarpetFeature_Caption_Quality);
                    break;
                case ScanItemSource.Color:
                    Description.Text = "--";
                    Caption.SetText(Resource.String.CarpetFeature_Caption_Color);
                    break;
                case ScanItemSource.Size:
                    Description.Text = "--";
                    Caption.SetText(Resource.String.CarpetFeature_Caption_Size);
                    break;
                case ScanItemSource.Length:
                    Description.Text = "0.00";
                    Caption.SetText(Resource.String.CarpetFeature_Caption_Length);
                    break;
                case ScanItemSource.Width:
                    Description.Text = "0.00";
                    Caption.SetText(Resource.String.CarpetFeature_Caption_Width);
                    break;
                case ScanItemSource.Shelf:
                    Description.Text = "--";
                    Caption.SetText(Resource.String.CarpetFeature_Caption_Shelf);
                    break;
                case ScanItemSource.DocuNum:
                    Description.Text = "--";
                    Caption.SetText(Resource.String.CarpetFeature_Caption_DocuNum);
                    break;
                case ScanItemSource.Quantity:
                    Description.Text = "0.00";
                    Caption.SetText(Resource.String.CarpetFeature_Caption_Quantity);
                    break;
                case ScanItemSource.Pieces:
                    Description.Text = "0";
                    Caption.SetText(Resource.String.CarpetFeature_Caption_Pieces);
                    break;
                case ScanItemSource.Total:
                    Description.Text = "0";
                    Caption.SetText(Resource.String.CarpetFeature_Caption_Total);
                    break;
                default:
                    break;
            }


        }

        /// <summary>
        /// Tag is read as text and parsed with Convert.ToInt32 on every access. A Tag of "3" gives
        /// the ScanItemSource whose value is 3. A null Tag throws NullReferenceException, and
        /// non-numeric text throws FormatException.
        /// </summary>
        public ScanItemSource Source => (ScanItemSource)Convert.ToInt32(Tag.ToString());


        bool _islocked;
        public void LockThis(bool value)
        {
            _islocked = !value;
        }

        /// <summary>
        /// A list field is locked when the lock flag is set or Settings disables its source, such
        /// as Quality while EnableQuality is false. A dimension field is locked exactly when
        /// EnableDimensions is false.
        /// </summary>
        public bool isLocked
        {
            get
            {
                switch (FeatureType)
                {
                    case FeatureType.list:
                        return _islocked || !Settings.IsFieldEnabled(Source);
                    case FeatureType.Dimension:
                        return !Settings.EnableDimensions;
                    default:
                        return true;
                }
            }
        }
        /// <summary>
        /// Only Length and Width count as dimensions. Every other source, Code included, is a list
        /// field.
        /// </summary>
        public FeatureType FeatureType
        {
            get
            {
                if (Source == (ScanItemSource.Length) || Source == (ScanItemSource.Width))
                    return FeatureType.Dimension;
                else
                    return FeatureType.list;
            }
        }

        /// <summary>
        /// Returns the TextView found in Initialize. ApplyFormat and Initialize test it for null
        /// before using it.
        /// </summary>
        public TextView Description { get { return _description; } }
        public TextView Caption { get { return _caption; } }


    }
}
