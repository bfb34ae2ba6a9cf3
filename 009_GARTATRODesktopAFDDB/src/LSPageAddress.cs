/*
 * Converts between dotted page-address text and the packed 64-bit page address used by the AFD
 * calls.
 */
using System;
using System.Text;

namespace GARTATRO.Desktop.AFDDB
{
    public class LSPageAddress
    {
        public static UInt64 ConvertPAtoAddress(string pa)
        {
                string[] addresses = pa.Split('.');
                UInt64 address = 0;

                if (addresses.Length > 5 || addresses.Length < 4)
                {
                    throw new ArgumentException( "Page address can only contain 4 or 5 sections.");
                }

                for (int i = 0; i < addresses.Length; ++i)
                {
                    UInt16 section = 0;
                    // Parse throws on non-numeric text or on values above 65535.
                    section = UInt16.Parse(addresses[i]);
                    address |= section;

                    if (i < (addresses.Length - 1))
                    {
                        if (((i == 2) && (addresses.Length == 5)) || ((i == 1) && (addresses.Length == 4)))
                        {
                            // Shift the PA to the left by 16 bits
                            address <<= 16;
                        }
                        else
                        {
                            address <<= 12;
                        }
                    }
                }
                return address;
        }//public static UInt64 ConvertPAtoAddress(string pa)

        public static string ConvertAddressToPA(UInt64 srcAddress)
        {
            // Builds the text from the lowest field upward, inserting each field at the front.
            // Only four fields, 12, 16, 12 and 12 bits wide, are written, so bits from 52 upward
            // do not appear in the text.
            StringBuilder tmp = new StringBuilder();
            UInt64 address = srcAddress;
            int section = 0;

            section = (UInt16)(address & 0xfff);
            tmp.Insert(0, section.ToString(), 1);
            address >>= 12;

            section = (UInt16)(address & 0xffff);
            tmp.Insert(0, section.ToString() + ".", 1);
            address >>= 16;

            section = (UInt16)(address & 0xfff);
            tmp.Insert(0, section.ToString() + ".", 1);
            address >>= 12;

            section = (UInt16)(address & 0xfff);
            tmp.Insert(0, section.ToString() + ".", 1);
            address >>= 12;
            return tmp.ToString();
        }
    }
}
