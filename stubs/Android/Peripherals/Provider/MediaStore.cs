// Stand-in for Android's MediaStore (Mono.Android) and the device's camera app that answers its image-capture action.
#pragma warning disable CA2255
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace Android.Provider
{
    public partial class MediaStore : Java.Lang.Object
    {
        public const string ActionImageCapture = "android.media.action.IMAGE_CAPTURE";

        public const string ExtraOutput = "output";

        [ModuleInitializer]
        internal static void RegisterCamera()
        {
            StandIn.Phone.RegisterExternalAction(ActionImageCapture, TakePicture);
        }

        // The camera app: writes a blank picture to the intent's "output" Uri and answers Ok.
        static (Android.App.Result, Android.Content.Intent) TakePicture(Android.Content.Intent intent)
        {
            var output = intent.GetParcelableExtra(ExtraOutput) as Android.Net.Uri;
            if (output == null || output.Path == null || !Directory.Exists(Path.GetDirectoryName(output.Path)))
            {
                StandIn.Phone.Current?.Log("[camera] no place to save the picture");
                return (Android.App.Result.Canceled, null);
            }
            File.WriteAllBytes(output.Path, BlankJpeg());
            string folder = StandIn.Phone.Current?.DeviceFolder;
            string shown = folder == null ? output.Path : Path.GetRelativePath(folder, output.Path);
            StandIn.Phone.Current?.Log("[camera] picture " + shown);
            return (Android.App.Result.Ok, null);
        }

        // A valid 1x1 grey baseline JPEG: one 8x8 block whose coefficients are all zero.
        static byte[] BlankJpeg()
        {
            var jpeg = new MemoryStream();
            void Put(params byte[] bytes) => jpeg.Write(bytes, 0, bytes.Length);
            Put(0xFF, 0xD8);                                                             // start of image
            Put(0xFF, 0xE0, 0x00, 0x10, (byte)'J', (byte)'F', (byte)'I', (byte)'F', 0x00, 0x01, 0x01, 0x00, 0x00, 0x01, 0x00, 0x01, 0x00, 0x00);
            Put(0xFF, 0xDB, 0x00, 0x43, 0x00);                                           // quantisation table 0, all ones
            for (int i = 0; i < 64; i++)
                Put(0x01);
            Put(0xFF, 0xC0, 0x00, 0x0B, 0x08, 0x00, 0x01, 0x00, 0x01, 0x01, 0x01, 0x11, 0x00); // 1x1, one component
            foreach (byte tableClass in new byte[] { 0x00, 0x10 })                       // DC and AC tables: one 1-bit code for symbol 0
            {
                Put(0xFF, 0xC4, 0x00, 0x14, tableClass, 0x01);
                Put(new byte[15]);
                Put(0x00);
            }
            Put(0xFF, 0xDA, 0x00, 0x08, 0x01, 0x01, 0x00, 0x00, 0x3F, 0x00);             // start of scan
            Put(0x3F);                                                                   // DC difference 0, end of block, padding ones
            Put(0xFF, 0xD9);                                                             // end of image
            return jpeg.ToArray();
        }
    }
}
