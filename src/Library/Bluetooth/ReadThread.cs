/*
 * Reads text from a scanner stream on a Java thread and raises StreamRead with a
 * StreamReadEventArgs for each chunk received. Run decodes each read as UTF-8, skips one-letter
 * chunks and hands the rest, with Parent, to the event-args constructor. That constructor sets
 * Format, CodeID and CleanData from a known prefix or, failing that, from the cleaned length. For
 * unprefixed scans it also builds FullID from the current fragment of Parent through Target,
 * Seazon and Collaborator. GetScanResult is a separate mapping of an all-digit scan to a Result by
 * its length.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Java.IO;
using Java.Lang;
using Plugin.BxlMpXamarinSDK;
using Warehouse.Fragments;
using Warehouse.Fragments.Tempates;
using Warehouse.Library.Data;
using Warehouse.Library.Data.Tables;
using Warehouse.Library.Views;

namespace Warehouse.Library.Bluetooth
{
    /// <summary>
    /// Once started, Run and every StreamRead handler execute on this thread, not on the thread
    /// that started it.
    /// </summary>
    public class ReadThread : Thread
    {
        Stream input;
        /// <summary>
        /// Passed unchanged to each StreamReadEventArgs, which casts it to Root for unprefixed
        /// scans. Anything that isn't a Root, or a Root whose mCurrentFragment is null, makes that
        /// constructor throw.
        /// </summary>
        Java.Lang.Object Parent;
        public ReadThread(Java.Lang.Object Parent, Stream input)
        {
            this.input = input;
            this.Parent = Parent;
        }
        /// <summary>
        /// Handlers run synchronously inside the try block of Run, so an IO exception thrown by a
        /// handler also stops the reading loop.
        /// </summary>
        public event StreamReadEventHandler StreamRead;

        public delegate void StreamReadEventHandler(object sender, StreamReadEventArgs e);

        protected void OnStreamRead(StreamReadEventArgs e)
        {
            if (StreamRead != null)
                StreamRead(this, e);
        }

        public override void Run()
        {
            base.Run();
            // Each Read returns whatever has arrived, up to 1024 bytes. A scan delivered across
            // several reads raises several events. Zero bytes means the stream has ended.
            byte[] data = new byte[1024];
            while (true)
            {
                try
                {
                    int length = input.Read(data, 0, data.Length);
                    if (length == 0)
                        break;
                    // Only the bytes of this read are decoded, so a multi-byte character split
                    // across two reads becomes replacement characters.
                    string value = Encoding.UTF8.GetString(data, 0, length);
                    // A chunk of exactly one ASCII letter, such as "a", is dropped. "a1", "ab" or
                    // a lone digit still raise an event.
                    if (value.Length == 1 && Regex.IsMatch(value, "^[a-zA-Z]+$"))
                        continue;

                    OnStreamRead(new StreamReadEventArgs(Parent, value));

                }
                catch (System.Exception e) when (e is Java.IO.IOException || e is System.IO.IOException)
                {
                    // An IO exception ends the loop, whether Java's or the managed one the stream
                    // wrapper throws for it. Any other exception escapes Run.
                    System.Console.WriteLine(string.Format("ΣΦΑΛΜΑ :{0}", e.Message));
                    break;
                }
            }
        }

        /// <summary>
        /// Removes every \r, \n and *, then at most one prefix: chars[0] if the value starts with
        /// it, else chars[1]. With chars {"FF", "F"}, "FF12*" gives "12". chars[1] is read whenever
        /// chars[0] doesn't match.
        /// </summary>
        string Striped(string v, string[] chars)
        {
            var value = v.Replace("\r", "").Replace("\n", "").Replace("*", "");

            if (value.StartsWith(chars[0]))
                value = value.Substring(chars[0].Length, value.Length - chars[0].Length);
            else if (value.StartsWith(chars[1]))
                value = value.Substring(chars[1].Length, value.Length - chars[1].Length);
            return value;
        }


        /// <summary>
        /// Returns null unless the value, stripped of \r, \n and *, parses as a long. The stripped
        /// length then picks how many leading characters are kept and which format is reported.
        /// </summary>
        public Result GetScanResult(string value)
        {
            Result data = null;
            string Value = value.Replace("\r", "").Replace("\n", "").Replace("*", "");

            // Default long parsing also allows surrounding whitespace and a leading sign, which
            // count toward Length. It fails past the range of long, so a 20-digit scan gives null.
            if (long.TryParse(Value, out _))
            {
                switch (Value.Length)
                {
                    // Fixed lengths keep fixed prefixes: 7 keeps 5 as Code39, 15 keeps 7 as Ean8,
                    // 11 keeps 9 as Code128, and 13 keeps 12 as Ean13. For example "1234567" gives
                    // "12345".
                    case 7:
                        data = new Result(Value.Substring(0, 5), Warehouse.Library.BarcodeFormat.Code39);
                        break;
                    case 15:
                        data = new Result(Value.Substring(0, 7), Warehouse.Library.BarcodeFormat.Ean8);
                        break;
                    case 11:
                        data = new Result(Value.Substring(0, 9), Warehouse.Library.BarcodeFormat.Code128);
                        break;
                    case 13:
                        data = new Result(Value.Substring(0, 12), Warehouse.Library.BarcodeFormat.Ean13);
                        break;
                    // Any other length, 12 and 14 included, keeps the whole value as Code39.
                    case 12:
                    case 14:
                    default:
                        data = new Result(Value, Warehouse.Library.BarcodeFormat.Code39);
                        break;
                }
            }
            return data;
        }

        /// <summary>
        /// FullData always holds the raw chunk. Format, CodeID and CleanData come from a prefix or
        /// else from the cleaned length, and FullID is assigned only on the unprefixed path.
        /// </summary>
        public class StreamReadEventArgs : EventArgs
        {
            public string FullData { get; private set; }
            public BarcodeFormat Format { get; private set; }
            public string CodeID { get; private set; }
            public string CleanData { get; private set; }
            /// <summary>
            /// A field, not a property. It stays null for one-letter chunks, for prefixed scans and
            /// for the Code128 and Ean8 cases noted in the switch.
            /// </summary>
            public string FullID;

            /// <summary>
            /// Checks only the immediate base class of the fragment. A fragment derived from a
            /// template through another class, or any other fragment, yields null.
            /// </summary>
            CarpetFeature Target(Java.Lang.Object Parent)
            {
                AndroidX.Fragment.App.Fragment o = ((Root)Parent).mCurrentFragment;

                if (o.GetType().BaseType == typeof(ScanTemplate))
                    return ((ScanTemplate)o).CurrentFeature;
                else
                if (o.GetType().BaseType == typeof(FullScanTemplate))
                    return ((FullScanTemplate)o).CurrentFeature;

                return null;
            }
            /// <summary>
            /// Same fragment test as Target, returning Guid.Empty when nothing matches;
            /// Collaborator below repeats it.
            /// </summary>
            Guid Seazon(Java.Lang.Object Parent)
            {
                AndroidX.Fragment.App.Fragment o = ((Root)Parent).mCurrentFragment;

                if (o.GetType().BaseType == typeof(ScanTemplate))
                    return ((ScanTemplate)o).CurrentSeazon;
                else
                if (o.GetType().BaseType == typeof(FullScanTemplate))
                    return ((FullScanTemplate)o).CurrentSeazon;

                return Guid.Empty;
            }
            Guid Collaborator(Java.Lang.Object Parent)
            {
                AndroidX.Fragment.App.Fragment o = ((Root)Parent).mCurrentFragment;

                if (o.GetType().BaseType == typeof(ScanTemplate))
                    return ((ScanTemplate)o).CurrentCollaborator;
                else
                if (o.GetType().BaseType == typeof(FullScanTemplate))
                    return ((FullScanTemplate)o).CurrentCollaborator;

                return Guid.Empty;
            }



            /// <summary>
            /// Index-aligned with each CodeIDs row: 0 is Ean8, 1 is Ean13, 2 is Code128 and 3 is
            /// Code39. So "g" and "FF" both mean Ean8.
            /// </summary>
            BarcodeFormat[] CodeFormats = { BarcodeFormat.Ean8, BarcodeFormat.Ean13, BarcodeFormat.Code128, BarcodeFormat.Code39 };

            /// <summary>
            /// Tried row by row, left to right, with a case-sensitive StartsWith, so "FF" must stay
            /// ahead of "F": "FF123" then gives Ean8 with CleanData "123". An unprefixed scan that
            /// begins with one of these letters, such as "K77", is read as prefixed.
            /// </summary>
            string[][] CodeIDs =
            {
                //charid
                new string[] {"g", "d", "j", "b"},
                //dataid
                new string[] {"FF", "F", "M", "K"}
            };

            public StreamReadEventArgs(Java.Lang.Object Parent, string Data)
            {

                // A lone letter sets only FullData; CodeID, CleanData and FullID stay null.
                if (Data.Length == 1 && Regex.IsMatch(Data, "^[a-zA-Z]+$"))
                {
                    FullData = Data;
                    return;
                }

                FullData = Data;
                Format = BarcodeFormat.Unknown;

                foreach (string[] k in CodeIDs)
                {
                    foreach (string j in k)
                    {
                        if (Data.StartsWith(j))
                        {
                            Format = CodeFormats[Array.IndexOf(k, j)];
                            CodeID = j;
                            // Prefixes are tested on the raw chunk, so a leading "*" hides one:
                            // "*K12*" matches none and falls to the length rules.
                            CleanData = Data.Substring(CodeID.Length).Replace("\r", "").Replace("\n", "").Replace("*", "");
                            break;
                        }
                    }
                    if (Format != BarcodeFormat.Unknown) break;
                }

                // The cleaned length decides here: "12345\r\n" counts as 5 and gives Code39.
                // Lengths 0, 1, 11, and 14 or more stay Unknown.
                if (Format == BarcodeFormat.Unknown)
                {
                    CleanData = Data.Replace("\r", "").Replace("\n", "").Replace("*", "");
                    switch (CleanData.Length)
                    {
                        case 2:
                        case 3:
                        case 4:
                        case 5:
                        case 6:
                            Format = BarcodeFormat.Code39;
                            break;
                        case 7:
                        case 8:
                            // The stored number is cast as is. A value that maps outside the four
                            // handled formats lands in the default branch below.
                            Format = (BarcodeFormat)Settings.barcode;
                            break;
                        case 9:
                        case 10:
                            Format = BarcodeFormat.Code128;
                            break;
                        case 12:
                        case 13:
                            Format = BarcodeFormat.Ean13;
                            break;
                        default:
                            Format = BarcodeFormat.Unknown;
                            break;
                    }
                    CarpetFeature Feature = Target(Parent);
                    if (!object.Equals(Feature, null))
                    {
                        // Only a Code feature builds an ID from the scan. Other sources, and the
                        // case with no template fragment at all, take CleanData unchanged.
                        if (Feature.Source == ScanItemSource.Code)
                        {
                            switch (Format)
                            {
                                case BarcodeFormat.Code39:
                                    Guid seaz = Seazon(Parent);
                                    Guid coll = Collaborator(Parent);
                                    long seq = 0;
                                    // seq stays 0 unless the cleaned text parses as an int.
                                    // Otherwise it is the first 5 characters as a number: "123456"
                                    // gives 12345 and "12AB" gives 0.
                                    if (int.TryParse(Data.Replace("\r", "").Replace("\n", "").Replace("*", ""), out _))
                                        seq = (CleanData.Length <= 5) ? Convert.ToInt64(CleanData) : Convert.ToInt64(CleanData.Substring(0, 5));

                                    FullID = GeneralHelper.BuildCode(seaz, coll, seq).ToString();
                                    break;
                                case BarcodeFormat.Code128:
                                    // Only digits are converted; with any other character FullID
                                    // stays null. For 7 characters, "1234567" gives the
                                    // current year + "012" + "34567". For 9 characters,
                                    // "123456789" gives "201203456789". For 10 characters, FullID
                                    // stays null.
                                    if (!Regex.IsMatch(CleanData, "^[0-9]+$"))
                                        break;
                                    if (CleanData.Length == 7)
                                        FullID = string.Format("{0:0000}{1:000}{2:00000}", DateTime.Today.Year, Convert.ToInt32(CleanData.Substring(0, 2)), Convert.ToInt32(CleanData.Substring(2, 5)));
                                    else
                                   if (CleanData.Length == 9)
                                        FullID = string.Format("20{0:00}{1:000}{2:00000}", Convert.ToInt32(CleanData.Substring(0, 2)), Convert.ToInt32(CleanData.Substring(2, 2)), Convert.ToInt32(CleanData.Substring(4, 5)));
                                    break;
                                case BarcodeFormat.Ean8:
                                    // Reached only for 7 or 8 characters when Settings.barcode
                                    // maps to Ean8. "1234567" gives "201200034567". With any
                                    // character other than a digit FullID stays null.
                                    if (!Regex.IsMatch(CleanData, "^[0-9]+$"))
                                        break;
                                    FullID = string.Format("20{0:00}{1:000}{2:00000}", Convert.ToInt32(CleanData.Substring(0, 2)), 0, Convert.ToInt32(CleanData.Substring(2, 5)));
                                    break;
                                case BarcodeFormat.Ean13:
                                    // Keeps the first 12 characters, so a 12-character scan passes
                                    // through whole and "1234567890123" gives "123456789012". A 7-
                                    // or 8-character scan, when Settings.barcode maps to Ean13,
                                    // passes through whole.
                                    FullID = CleanData.Substring(0, System.Math.Min(12, CleanData.Length));
                                    break;
                                // Unknown lengths, such as an 11-character scan, and any other
                                // format taken from Settings.barcode get this fixed string
                                // whatever was scanned.
                                default:
                                    FullID = string.Format("201800000000");
                                    break;
                            }
                        }
                        else
                            FullID = CleanData;
                    }
                    else
                        FullID = CleanData;
                }

            }
        }
    }
}
