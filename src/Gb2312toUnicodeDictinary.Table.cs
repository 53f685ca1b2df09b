/*
 * The static constructor fills gb2312toUnicode once, before the class is first used. It decodes
 * every lead/trail pair in 0xA1–0xF7 by 0xA1–0xFE with the code page 936 encoding, which .NET only
 * provides after CodePagesEncodingProvider is registered.
 */
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// gb2312toUnicode表：由.NET的代码页提供程序(936)生成，键为(区字节&lt;&lt;8|位字节)-0x8080
/// </summary>
internal static partial class Gb2312toUnicodeDictinary
{
    static Gb2312toUnicodeDictinary()
    {
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        Encoding gbk = Encoding.GetEncoding(936);
        gb2312toUnicode = new Dictionary<UInt16, UInt16>();
        // GB2312的双字节区：区0xA1-0xF7，位0xA1-0xFE；GBK的自定义区(私用区字符)不算
        for (int hi = 0xA1; hi <= 0xF7; hi++)
        {
            for (int lo = 0xA1; lo <= 0xFE; lo++)
            {
                char[] arrChar = gbk.GetChars(new byte[] { (byte)hi, (byte)lo });
                // Skipped pairs get no entry, so Gb2312Encoding encodes those chars as '?' and
                // decodes those pairs as '?'.
                if (arrChar.Length != 1 || arrChar[0] == '?' || arrChar[0] == '\uFFFD' ||
                    (arrChar[0] >= '\uE000' && arrChar[0] <= '\uF8FF'))
                {
                    continue;
                }
                gb2312toUnicode[(UInt16)(((hi << 8) | lo) - 0x8080)] = arrChar[0];
            }
        }
    }
}
