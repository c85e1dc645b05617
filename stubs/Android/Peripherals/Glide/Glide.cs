// Stand-in for Glide (Bumptech.Glide): loads a file Uri into an ImageView, which keeps the Uri.
using Bumptech.Glide.Request;

namespace Bumptech.Glide
{
    public partial class Glide
    {
        public static RequestManager With(Android.Content.Context context)
        {
            return new RequestManager();
        }
    }

    public partial class RequestManager
    {
        public RequestBuilder Load(Android.Net.Uri uri)
        {
            return new RequestBuilder(uri);
        }
    }

    public partial class RequestBuilder
    {
        readonly Android.Net.Uri uri;
        RequestOptions options = new RequestOptions();

        internal RequestBuilder(Android.Net.Uri uri)
        {
            this.uri = uri;
        }

        public RequestBuilder Apply(RequestOptions options)
        {
            this.options = options;
            return this;
        }

        /// <summary>Shows the placeholder, then the file when it exists, else the error drawable.</summary>
        public void Into(Android.Widget.ImageView view)
        {
            if (options.PlaceholderId != 0)
                view.SetImageResource(options.PlaceholderId);
            bool found = uri != null && uri.Scheme == "file" && System.IO.File.Exists(uri.Path);
            if (found)
                view.SetImageURI(uri);
            else if (options.ErrorId != 0)
                view.SetImageResource(options.ErrorId);
        }
    }
}

namespace Bumptech.Glide.Request
{
    public partial class RequestOptions
    {
        internal int PlaceholderId { get; private set; }

        internal int ErrorId { get; private set; }

        /// <summary>
        /// Ignored here: the strategy is dropped and nothing is cached.
        /// </summary>
        public RequestOptions SetDiskCacheStrategy(Bumptech.Glide.Load.Engine.DiskCacheStrategy strategy)
        {
            return this;
        }

        public RequestOptions Placeholder(int resourceId)
        {
            PlaceholderId = resourceId;
            return this;
        }

        public RequestOptions Error(int resourceId)
        {
            ErrorId = resourceId;
            return this;
        }

        /// <summary>
        /// Ignored here, while Glide scales and crops the image to fill the view.
        /// </summary>
        public RequestOptions CenterCrop()
        {
            return this;
        }
    }
}

namespace Bumptech.Glide.Load.Engine
{
    public partial class DiskCacheStrategy
    {
        public static DiskCacheStrategy All { get; } = new DiskCacheStrategy();
    }
}
