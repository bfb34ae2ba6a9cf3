/*
 * Reads typed values from XML attributes and writes dates back, extending BaseXMLDAL so derived
 * data-access classes get these helpers alongside its load and save logic. Each getter returns
 * null (default(T) for enums) when the node or the named attribute is absent. The numeric, date
 * and time getters also return null when the text fails to parse, while the bool and enum getters
 * throw instead. Three date formats appear: seconds since 1970 (written by the DateTime
 * ModifyAttribute overload and read by GetAttribute1970Time), round-trip "o" strings (StoredDate
 * and ParseStoredDate), and file-time integers read by GetAttributeUTCTime.
 */
using System;
using System.Xml;
using System.Threading;
using System.Globalization;

namespace com.Quabenor.LDSlim.DAL
{
    public abstract class FieldParsingBaseDAL : BaseXMLDAL
    {
        public DateTime? GetAttributeDateTime(string AttributeName, XmlNode xmlNode)
        {
            if (xmlNode == null || xmlNode.Attributes[AttributeName] == null)
                return null;

            DateTime dt;
            // Parses in the current thread's culture, so text written under a culture with a
            // different date order may fail to parse and come back as null.
            if (DateTime.TryParse(xmlNode.Attributes[AttributeName].Value, Thread.CurrentThread.CurrentCulture, System.Globalization.DateTimeStyles.None, out dt))
                return dt;
            else
                return null;
        }

        public UInt64? GetAttributeULong(string AttributeName, XmlNode xmlNode)
        {
            if (xmlNode == null || xmlNode.Attributes[AttributeName] == null)
                return null;

            UInt64 ul;
            // Unsigned parsing rejects a minus sign, so "-1" gives null rather than a wrapped
            // value.
            if (UInt64.TryParse(xmlNode.Attributes[AttributeName].Value, out ul))
                return ul;
            else
                return null;
        }

        public Int64? GetAttributeLong(string AttributeName, XmlNode xmlNode)
        {
            if (xmlNode == null || xmlNode.Attributes[AttributeName] == null)
                return null;

            long il;
            if (Int64.TryParse(xmlNode.Attributes[AttributeName].Value, out il))
                return il;
            else
                return null;

        }
        public long? GetAttributeInt64(string AttributeName, XmlNode xmlNode)
        {
            if (xmlNode == null || xmlNode.Attributes[AttributeName] == null)
                return null;

            long il;
            if (Int64.TryParse(xmlNode.Attributes[AttributeName].Value, out il))
                return il;
            else
                return null;
        }
        public int? GetAttributeInt(string AttributeName, XmlNode xmlNode)
        {
            if (xmlNode == null || xmlNode.Attributes[AttributeName] == null)
                return null;

            int k32;
            // Text outside the Int32 range, e.g. "3000000000", yields null instead of an overflow
            // exception.
            if (Int32.TryParse(xmlNode.Attributes[AttributeName].Value, out k32))
                return k32;
            else
                return null;
        }


        public string GetAttributeString(string AttributeName, XmlNode xmlNode)
        {
            if (xmlNode == null || xmlNode.Attributes[AttributeName] == null)
                return null;
            return xmlNode.Attributes[AttributeName].Value;
        }


        public DateTime? GetAttribute1970Time(string AttributeName, XmlNode xmlNode)
        {
            if (xmlNode == null || xmlNode.Attributes[AttributeName] == null)
                return null;


            double seconds;
            try
            {
                // Tries the invariant form first so files read the same on any machine; with
                // NumberStyles.Float a comma is not allowed, so "1,5" fails here and is then read
                // by the current culture (1.5 under a comma-decimal culture); a failure there is
                // caught below.
                if (!double.TryParse(xmlNode.Attributes[AttributeName].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                    seconds = double.Parse(xmlNode.Attributes[AttributeName].Value, Thread.CurrentThread.CurrentCulture);
            }
            catch (Exception)
            {
                return null;
            }

            // The result has Kind Unspecified; e.g. "86400" gives midnight one day after the 1970
            // base.
            return new DateTime(1970, 1, 1).AddSeconds(seconds);
        }
        public DateTime? GetAttributeUTCTime(string AttributeName, XmlNode xmlNode)
        {
            if (xmlNode == null || xmlNode.Attributes[AttributeName] == null)
                return null;

            long fileTime;
            try
            {
                // A value that is not a whole number, or is too large for a long, is caught and
                // returns null.
                fileTime = long.Parse(xmlNode.Attributes[AttributeName].Value);
            }
            catch (Exception)
            {
                return null;
            }

            // The number counts 100-nanosecond ticks from the file-time epoch, and the result has
            // Kind Utc.
            return DateTime.FromFileTimeUtc(fileTime);
        }

        ///<summary>
        /// Returns an enumeration which matches the attribute value.
        /// throws ArgumentException if T is not of type System.Enum.
        ///</summary>
        public T GetAttibuteEnum<T>(string AttributeName, XmlNode xmlNode)
        {
            Type enumType = typeof(T);
            // Every enum type derives directly from System.Enum. The check runs before the
            // attribute lookup, so a wrong T fails even when the attribute is missing.
            if (enumType.BaseType != typeof(Enum))
            {
                throw new ArgumentException("T must be of type System.Enum");
            }

            if (xmlNode == null || xmlNode.Attributes[AttributeName] == null)
            {
                return default(T);
            }
            else
            {
                // Accepts a member name or a numeric string; matching is case-sensitive and an
                // unknown name throws ArgumentException.
                return (T)Enum.Parse(enumType, xmlNode.Attributes[AttributeName].Value);
            }
        }

        public bool? GetAttributeBool(string AttributeName, XmlNode xmlNode)
        {
            if (xmlNode == null || xmlNode.Attributes[AttributeName] == null)
                return null;
            // Accepts "true" or "false" in any letter case; any other text throws FormatException.
            return bool.Parse(xmlNode.Attributes[AttributeName].Value);
        }


        protected static void ModifyAttribute(XmlNode node, string attribute, DateTime value, bool create)
        {
            // The offset is taken without regard to Kind, and the invariant format keeps the dot
            // decimal that GetAttribute1970Time tries first; e.g. one day after the base becomes
            // "86400".
            string v = value.Subtract(new DateTime(1970, 1, 1)).TotalSeconds.ToString(CultureInfo.InvariantCulture);
            ModifyAttribute(node, attribute, v, create);
        }

        /// <summary>
        /// Dates are stored culture-invariantly (round-trip form); a date stored earlier
        /// in the current culture's form still reads.
        /// </summary>
        protected static string StoredDate(DateTime value)
        {
            return value.ToString("o", CultureInfo.InvariantCulture);
        }

        protected static DateTime ParseStoredDate(string value)
        {
            DateTime dt;
            // RoundtripKind keeps the Kind carried by the text; text not in "o" form falls through
            // to current-culture parsing, which throws FormatException if that also fails.
            if (DateTime.TryParseExact(value, "o", CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out dt))
                return dt;
            return DateTime.Parse(value, Thread.CurrentThread.CurrentCulture);
        }
    }
}
