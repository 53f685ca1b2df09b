/*
 * Guesses the text encoding of a byte array. Bytes that form well-formed UTF-8 sequences, or that
 * begin with EF BB BF, give Encoding.UTF8; other bytes give a Gb2312Encoding; any exception gives
 * Encoding.Default.
 */
using System;
using System.Text;

public class EncodingType
{
    /// <summary>
    /// 猜测编码方式
    /// </summary>
    /// <param name="datas">byte数组</param>
    /// <returns><code>Encoding.UTF8</code>或<code>GB2312</code></returns>
    public static Encoding GetType(byte[] datas)
    {
        Encoding codeType = Encoding.Default;
        try
        {
            // An empty or all-ASCII array passes IsUTF8Bytes, so it is reported as UTF-8 before
            // the mark test is reached.
            if (IsUTF8Bytes(datas) || (datas[0] == 0xef && datas[1] == 0xbb && datas[2] == 0xbf))
            {
                codeType = Encoding.UTF8;
            }
            else
            {
                codeType = new Gb2312Encoding();
            }
        }
        catch (Exception e)
        {
            ZENDENIA.zendeniaShow(true, e.ToString());
            return codeType;
        }
        return codeType;
    }

    private static bool IsUTF8Bytes(byte[] data)
    {
        int charByteCounter = 1;//计算当前正分析的字符应还有的字节数
        byte curByte;//当前分析的字节
        for (int i = 0; i < data.Length; i++)
        {
            curByte = data[i];
            if (charByteCounter == 1)
            {
                // The leading 1 bits set the sequence length: 0xE4 shifts to 0xC8, then 0x90, then
                // 0x20, so the counter reaches 3 and two continuation bytes must follow.
                if (curByte >= 0x80)
                {
                    //判断当前
                    while (((curByte <<= 1) & 0x80) != 0)
                    {
                        charByteCounter++;//标记这是一个byte数据的高位1
                    }
                    //标记这是一个byte数据的高位链接1
                    if (charByteCounter == 1 || charByteCounter > 6)
                    {
                        return false;
                    }
                }
            }
            else
            {
                //若是UTF-8 此时第一位必须为1
                if ((curByte & 0xC0) != 0x80)
                {
                    return false;
                }
                charByteCounter--;
            }
        }
        // A sequence cut short at the end throws here; GetType catches it and returns
        // Encoding.Default.
        if (charByteCounter > 1)
        {
            throw new Exception("非预期的byte格式");
        }
        return true;
    }
}
