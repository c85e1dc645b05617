/*
 * Pages through photos of one carpet in a ViewPager, with one ImageView for each file in
 * DCIM/Carpets whose name starts with the carpet OID and an underscore. The constructor makes sure
 * that folder exists. Assign, Add and Remove each change state and then call NotifyDataSetChanged.
 * Because GetItemPosition returns PositionNone, and Count and Path both rescan the folder through
 * Files, every notification rebuilds all pages from what the folder holds at that moment.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.ViewPager.Widget;
using Bumptech.Glide;
using Bumptech.Glide.Load.Engine;
using Bumptech.Glide.Request;
using Warehouse.Library.Data;
using Xamarin.Essentials;
using Java.IO;

namespace Warehouse.Library.Adapters
{
    public class CarpetImagesAdapter : PagerAdapter
    {
        /// <summary>
        /// Filenames only records names passed to Add and Remove. The page count and the image
        /// paths come from the folder scan in Files, not from this list.
        /// </summary>
        private Java.IO.File _dir; public readonly IList<string> Filenames = new List<string>();
        /// <summary>
        /// The carpet whose photos are shown. It stays 0 until Assign is called, so Files first
        /// matches names starting with "0_".
        /// </summary>
        private long oid;
        private Android.Content.Context context;

        public CarpetImagesAdapter(Android.Content.Context context)
        {
            this.context = context;
            try
            {
                // Mkdirs also creates any missing parent folders. Any exception here is rethrown
                // to the code creating the adapter.
                _dir = new Java.IO.File(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDcim), "Carpets");
                if (!_dir.Exists())
                {
                    _dir.Mkdirs();
                }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Clears Filenames and switches to another carpet. The notification then makes the pager
        /// rescan the folder for the new OID prefix.
        /// </summary>
        public void Assign(long oid)
        {
            this.oid = oid;
            Filenames.Clear();
            NotifyDataSetChanged();
        }

        public void Add(string filename)
        {
            Filenames.Add(filename);
            NotifyDataSetChanged();
        }

        public void Remove(string filename)
        {
            Filenames.Remove(filename);
            NotifyDataSetChanged();
        }

        /// <summary>
        /// PositionNone rebuilds every page on NotifyDataSetChanged. This lets the pager reflect
        /// added or removed files.
        /// </summary>
        public override int GetItemPosition(Java.Lang.Object @object)
        {
            return PositionNone;
        }

        public override Java.Lang.Object InstantiateItem(Android.Views.ViewGroup container, int position)
        {
            var image = new ImageView(context);

            Android.Net.Uri SourceUrl = Path(position);

            // Glide loads the photo only when write-storage permission is granted. Otherwise the
            // page is still added, as an empty ImageView.
            if (ContextCompat.CheckSelfPermission(context, Android.Manifest.Permission.WriteExternalStorage) == Android.Content.PM.Permission.Granted) { 

            // The placeholder shows while the photo loads and the error drawable shows if loading
            // fails. CenterCrop fills the page and crops the edges that overflow it.
            RequestOptions requestOptions = new RequestOptions()
                .SetDiskCacheStrategy(DiskCacheStrategy.All)
                .Placeholder(Resource.Drawable.file_image_96)
                .Error(Resource.Drawable.error_200)
                .CenterCrop();
            Glide.With(context)
                .Load(SourceUrl)
                  .Apply(requestOptions)
                .Into(image);

            }

            container.JavaCast<ViewPager>().AddView(image);
            return image;
        }

        public override void DestroyItem(Android.Views.ViewGroup container, int position, Java.Lang.Object @object)
        {
            container.JavaCast<ViewPager>().RemoveView(@object as Android.Views.View);
        }

        public override int Count
        {
            get
            {
                if (!Equals(Files, null))
                    return Files.Count();
                else
                    return 0;
            }
        }

        /// <summary>
        /// Files are every file in DCIM/Carpets whose name starts with the carpet OID and the "_"
        /// that follows it in a photo's name. The folder is rescanned on every access.
        /// </summary>
        public string[] Files
        {
            get
            {
                if (!Equals(_dir.ListFiles(), null))
                    return _dir.ListFiles().Cast<Java.IO.File>().Where(i => i.Name.StartsWith(oid.ToString() + "_"))
                                                      .Select(i => i.AbsolutePath).ToArray();
                else
                    return null;
            }
        }

        public Android.Net.Uri Path(int Position)
        {
            Android.Net.Uri destinationUri = Android.Net.Uri.Parse(string.Format("file://{0}", Files[Position]));
            return destinationUri;
        }

        public override Java.Lang.ICharSequence GetPageTitleFormatted(int position)
        {
            return null;
        }

        public override bool IsViewFromObject(Android.Views.View view, Java.Lang.Object @object)
        {
            // The key object for each page is the ImageView returned by InstantiateItem, so an
            // identity comparison matches a view to its page.
            return view == @object;
        }
    }
}
