/*
 * Packs and unpacks 12-digit numeric IDs made of four season digits, three collaborator digits and
 * five item digits. BuildCode and MakeID build such an ID from season and collaborator records
 * found through Helper.dbHelper. SplitCode reverses it by looking up the collaborator digits and
 * picking a season linked to that collaborator. BuildCode and SplitCode show lookup or conversion
 * failures as a short Android toast instead of throwing, so callers must check the returned
 * sentinel or the IsValid flag.
 */
using System;
using System.Linq;
using Android.App;
using Android.Widget;
using Warehouse.Library.Data.Tables;

namespace Warehouse.Library.Data
{
    public class GeneralHelper
    {
        /// <summary>
        /// Result of SplitCode: FullID is the input, Seazon and Collaborator hold record OIDs, and
        /// Code holds the five item digits.
        /// </summary>
        public struct CodeParts
        {
            public Int64 FullID;
            public Guid Seazon;
            public Guid Collaborator;
            public Int32 Code;
            public String SeazonTxt;
            public String CollaboratorTxt;
            public String CodeTxt;
            public Boolean IsValid;
        }

        /// <summary>
        /// Drops carriage returns, line feeds and asterisks, then removes one leading prefix:
        /// chars[0] if present, otherwise chars[1]. So chars needs two entries unless the first one
        /// matches. Example: "*AB12\r\n" with {"AB","A"} gives "12".
        /// </summary>
        private String Striped(String v,String[] chars)
        {
            String condense = v.Replace("\r", "").Replace("\n", "").Replace("*", "");
            if (condense.StartsWith(chars[0]))
            {
                condense = condense.Substring(chars[0].Length, condense.Length - chars[0].Length);
            }
            else
            {
                if (condense.StartsWith(chars[1])) condense = condense.Substring(chars[1].Length, condense.Length - chars[1].Length);
            }
            return condense;
        }

        public static Int64 BuildCode(Guid Seazon, Guid Collaborator, Int64 code)
        {
            // Int64.MinValue is returned when a lookup or the numeric conversion fails.
            Int64 ret = Int64.MinValue;
            try
            {
                TableObject tbSeazon = Helper.dbHelper.FindObject(ScanItemSource.Seazon, Seazon);
                TableObject tbCollaborator = Helper.dbHelper.FindObject(ScanItemSource.Collaborator, Collaborator);
                // The season CODE, the trimmed collaborator CODE and the item number are joined as
                // text and parsed; item 42 becomes 00042.
                ret = Convert.ToInt64(String.Format("{0:0000}{1:000}{2:00000}", tbSeazon.CODE, tbCollaborator.CODE.TrimStart().TrimEnd(), code));
            }
            catch (Exception exc)
            {
                Toast.MakeText(Android.App.Application.Context, exc.Message, ToastLength.Short).Show();
            }
            return ret;
        }

        public static CodeParts SplitCode(Int64 Code)
        {
            CodeParts parts = new CodeParts();

            parts.FullID = Code;
            parts.SeazonTxt = null;
            parts.CollaboratorTxt = null;
            parts.CodeTxt = null;
            parts.Seazon = Guid.Empty;
            parts.Collaborator = Guid.Empty;
            parts.Code = 0;
            parts.IsValid = false;
            try
            {
                // Only 12- or 13-digit values pass; with 13 digits the substrings below never read
                // the last digit.
                if (!Enumerable.Range(12, 2).Contains(Code.ToString().Length))
                {
                    parts.IsValid = false;
                    return parts;
                }

                String scode = Code.ToString().Substring(0, 4);
                String ccode = Code.ToString().Substring(4, 3);
                // Example: 202400712345 splits into 2024, 007 and 12345.
                String gcode = Code.ToString().Substring(7, 5);

                TableObject ct = Helper.dbHelper.FindObject(ScanItemSource.Collaborator, ccode); // Collaborator
                // The first season whose Collaborator equals this collaborator's OID is taken;
                // when ct is null the predicate rejects every season.
                Seazons st = Helper.dbHelper.Seazons.Where(o => !Equals(ct, null) && o.Collaborator == ct.OID).FirstOrDefault();
                if (!Equals(st, null))
                {
                    parts.Seazon = st.OID;
                    parts.IsValid = true;
                }
                else
                {
                    parts.Collaborator = new Guid("99999999-9999-9999-9999-999999999999");
                    parts.IsValid = false;
                }
                // This branch overwrites IsValid, so the final flag depends only on the
                // collaborator lookup.
                if (!Equals(ct, null))
                {
                    parts.Collaborator = ct.OID;
                    parts.IsValid = true;
                }
                else
                {
                    parts.Collaborator = new Guid("99999999-9999-9999-9999-999999999999");
                    parts.IsValid = false;
                }
                parts.Code = Convert.ToInt32(gcode);
                return parts;
            }
            catch (Exception exc)
            {
                parts.IsValid = false;
                Toast.MakeText(Android.App.Application.Context, exc.Message, ToastLength.Short).Show();
            }
            return parts;
        }

        /// <summary>
        /// An id that already has 12 digits is returned unchanged; otherwise season and
        /// collaborator codes are put in front of it.
        /// </summary>
        public long MakeID(Guid Seazon, Guid Collaborator, Int64 id)
        {
            //                ID -> ssss ccc ggggg (Seazon, Collaborator, Good)

            if (id.ToString().Length == 12) return id;

            short ss = 0;
            short cc = 0;

            Seazons stoSeazons = Helper.dbHelper.Seazons.Where(s => s.OID == Seazon).FirstOrDefault();
            // A missing season, or one with an empty OID, falls back to the current year; a season
            // CODE that does not parse as a short leaves ss at 0.
            if (!Equals(stoSeazons, null))
            {
                if (stoSeazons.OID == Guid.Empty)
                {
                    ss = (short)DateTime.Today.Year;
                }
                else
                {
                    short ssp = 0;
                    if (short.TryParse(stoSeazons.CODE, out ssp))
                    {
                        ss = ssp;
                    }
                }
            }
            else
            {
                ss = (short)DateTime.Today.Year;
            }

            Collaborators stoCollab = Helper.dbHelper.Collaborators.Where(c => c.OID == Collaborator).FirstOrDefault();
            // The collaborator digits become 0 when the record is missing or its CODE does not
            // parse as a short.
            if (!Equals(stoCollab, null))
            {
                short ccp = 0;
                if (short.TryParse(stoCollab.CODE, out ccp))
                {
                    cc = ccp;
                }
                else
                {
                    cc = 0;
                }
            }
            else
            {
                cc = 0;
            }

            String sss = ss.ToString("0000");
            String scc = cc.ToString("000");
            // Example: season 2024, collaborator 7 and id 42 give 2024, 007 and 00042, so
            // 202400700042. Wider values are not cut and make the result longer.
            String sid = id.ToString("00000");

            Int64 tsid = 0;
            // Parsing fails and 0 is returned for a negative id, whose minus sign lands
            // mid-string, or for a string too long for Int64.
            if (Int64.TryParse(String.Format("{0}{1}{2}", sss, scc, sid), out tsid))
            {
                return tsid;
            }
            else
            {
                return 0;
            }
        }
    }
}
