/*
 * Encodes and decodes GB2312 text for the string helpers in ZENDENIA. Characters below 0x80 become
 * one byte. Other characters are looked up in a char-to-code dictionary that is built lazily from
 * the gb2312toUnicode table, and unlisted ones become a single '?'. Decoding pairs each byte at or
 * above 0x80 with the next byte and looks the pair up through Gb2312toUnicodeDictinary.TryGetChar.
 * Both count methods run the same loops with a null buffer, so a count always equals what the
 * write would produce.
 */
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// GB2312编码：单字节ASCII，双字节查Gb2312toUnicodeDictinary表；表里没有的字符编码为'?'
/// </summary>
public class Gb2312Encoding : Encoding
{
    private static Dictionary<char, UInt16> _dicUnicode_Gb2312;

    public override string WebName
    {
        get { return "gb2312"; }
    }

    private static Dictionary<char, UInt16> getDicUnicode_Gb2312()
    {
        if (_dicUnicode_Gb2312 == null)
        {
            Dictionary<char, UInt16> dic = new Dictionary<char, UInt16>();
            foreach (var item in Gb2312toUnicodeDictinary.gb2312toUnicode)
            {
                // Table keys are the byte pair minus 0x8080, so adding 0x8080 rebuilds the pair:
                // key 0x3021 gives 0xB0A1, written as 0xB0 then 0xA1. When two keys map to one
                // char, the later one overwrites the earlier.
                dic[(char)item.Value] = (UInt16)(item.Key + 0x8080);
            }
            _dicUnicode_Gb2312 = dic;
        }
        return _dicUnicode_Gb2312;
    }

    public override int GetByteCount(char[] chars, int index, int count)
    {
        return GetBytes(chars, index, count, null, 0);
    }

    /// <summary>
    /// bytes为null时只计数
    /// </summary>
    public override int GetBytes(char[] chars, int charIndex, int charCount, byte[] bytes, int byteIndex)
    {
        Dictionary<char, UInt16> dic = getDicUnicode_Gb2312();
        int len = 0;
        for (int i = charIndex; i < charIndex + charCount; i++)
        {
            char c = chars[i];
            UInt16 code;
            if (c < 0x80)
            {
                if (bytes != null)
                {
                    bytes[byteIndex + len] = (byte)c;
                }
                len++;
            }
            else if (dic.TryGetValue(c, out code))
            {
                if (bytes != null)
                {
                    bytes[byteIndex + len] = (byte)(code >> 8);
                    bytes[byteIndex + len + 1] = (byte)code;
                }
                len += 2;
            }
            else
            {
                if (bytes != null)
                {
                    bytes[byteIndex + len] = (byte)'?';
                }
                len++;
            }
        }
        return len;
    }

    public override int GetCharCount(byte[] bytes, int index, int count)
    {
        return GetChars(bytes, index, count, null, 0);
    }

    /// <summary>
    /// chars为null时只计数；查不到的双字节得到'?'
    /// </summary>
    public override int GetChars(byte[] bytes, int byteIndex, int byteCount, char[] chars, int charIndex)
    {
        int len = 0;
        int end = byteIndex + byteCount;
        for (int i = byteIndex; i < end; i++)
        {
            char c;
            // A lead byte whose trail byte would fall outside the range decodes alone to '?'
            // instead of reading past end.
            if (bytes[i] < 0x80 || i + 1 >= end)
            {
                c = bytes[i] < 0x80 ? (char)bytes[i] : '?';
            }
            else
            {
                if (!Gb2312toUnicodeDictinary.TryGetChar(new byte[] { bytes[i], bytes[i + 1] }, out c))
                {
                    c = '?';
                }
                // Skips the trail byte, so each double-byte pair yields one char.
                i++;
            }
            if (chars != null)
            {
                chars[charIndex + len] = c;
            }
            len++;
        }
        return len;
    }

    public override int GetMaxByteCount(int charCount)
    {
        return charCount * 2;
    }

    public override int GetMaxCharCount(int byteCount)
    {
        // Every char uses at least one byte, so the byte count bounds the char count.
        return byteCount;
    }
}
