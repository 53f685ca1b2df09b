/*
 * Converts a two-byte GB2312 code to a char through a shared table keyed by the code minus 0x8080.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal static partial class Gb2312toUnicodeDictinary
{
    public static Dictionary<UInt16, UInt16> gb2312toUnicode;
    public static bool TryGetChar(byte[] b, out char gbchar)
    {
        if (b.Length > 2)
        {            
            throw new ArgumentOutOfRangeException();
        }

        // Swapping in place, which alters the caller's array, lets a little-endian BitConverter
        // read b[0] as the high byte.
        var tem = b[0];
        b[0] = b[1];
        b[1] = tem;

        // For example, bytes B0 A1 read as 0xB0A1, giving key 0x3021.
        var key = (UInt16)(BitConverter.ToUInt16(b,0) - 0x8080);
        UInt16 val;
        if(gb2312toUnicode.TryGetValue(key, out val))
        {            
            // The table value is decoded as a single UTF-16 code unit.
            gbchar = Encoding.Unicode.GetChars(BitConverter.GetBytes(val))[0];
            return true;
        }
        gbchar = 'e';
        return false;
    }
}
