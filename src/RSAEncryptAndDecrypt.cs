/*
 * RSA helpers over XML-format keys: chunked encryption and decryption for text of any length,
 * single-block variants, and SHA-256 PKCS#1 v1.5 signing and verification. The chunked pair works
 * together. RsaEncryptSection splits the UTF-8 bytes into pieces small enough for one padded
 * block, then joins the ciphertext blocks before base64 encoding. RsaDecryptSection undoes this
 * block by block. Each method builds a fresh provider from the key string on every call, so no key
 * state carries over between calls.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public class RSAEncryptAndDecrypt
{
    public static string RsaEncryptSection(string publickey, string content)
    {
        string result;
        // Empty content returns an empty string before the key is examined, so this case never
        // throws.
        if (string.IsNullOrEmpty(content))
        {
            result = string.Empty;
        }
        else if (string.IsNullOrWhiteSpace(publickey))
        {
            throw new ArgumentException("Invalid Public Key");
        }
        else
        {
            using (RSACryptoServiceProvider rsac = new RSACryptoServiceProvider())
            {
                byte[] contentbyte = Encoding.UTF8.GetBytes(content);

                rsac.FromXmlString(publickey);
                // PKCS#1 v1.5 padding, selected by the false argument to Encrypt, takes 11 bytes
                // per block: a 2048-bit key gives 256 - 11 = 245 plaintext bytes, and each block
                // encrypts to 256 bytes. For 600 input bytes the chunks are 245, 245 and 110,
                // giving 768 ciphertext bytes.
                int bufferSize = rsac.KeySize / 8 - 11;
                byte[] buffer = new byte[bufferSize];
                using (MemoryStream msInput = new MemoryStream(contentbyte))
                {
                    using (MemoryStream msOutput = new MemoryStream())
                    {
                        int readLen = msInput.Read(buffer, 0, bufferSize);
                        while (readLen > 0)
                        {
                            //如果读取长度小于buffer，设置为实际长度
                            if(readLen < buffer.Length)
                            {
                                // A short final chunk is copied out because encrypting the whole
                                // buffer would include stale or zero bytes beyond readLen.
                                byte[] bufferSub = new byte[readLen];
                                Array.Copy(buffer, 0, bufferSub, 0, readLen);
                                byte[] tmpBytes = rsac.Encrypt(bufferSub, false);
                                msOutput.Write(tmpBytes, 0, tmpBytes.Length);
                            }
                            else
                            {
                                byte[] tmpBytes = rsac.Encrypt(buffer, false);
                                msOutput.Write(tmpBytes, 0, tmpBytes.Length);
                            }
                            readLen = msInput.Read(buffer, 0, bufferSize);
                        }
                        // Blocks are joined with no separator; the decrypting side depends on each
                        // being exactly KeySize/8 bytes.
                        result = Convert.ToBase64String(msOutput.ToArray());
                    }
                    return result;
                }
            }
        }
        return result;
    }
    /// <summary>
    /// 单密钥RSA解密
    /// </summary>
    /// <param name="content"></param>
    /// <returns></returns>
    public static string RsaDecryptSection(string privatekey, string content)
    {
        string result;
        if (string.IsNullOrEmpty(content))
        {
            result = string.Empty;
        }
        else if (string.IsNullOrWhiteSpace(privatekey))
        {
            throw new ArgumentException("Invalid Private Key");
        }
        else
        {
            using (RSACryptoServiceProvider rsac = new RSACryptoServiceProvider())
            {
                // Invalid base64 makes FromBase64String throw a FormatException.
                byte[] contentbyte = Convert.FromBase64String(content);

                rsac.FromXmlString(privatekey);

                // Each ciphertext block is the full modulus size, e.g. 256 bytes for a 2048-bit
                // key, so reads line up with block boundaries.
                int bufferSize = rsac.KeySize / 8;
                byte[] buffer = new byte[bufferSize];
                using (MemoryStream msInput = new MemoryStream(contentbyte))
                {
                    using (MemoryStream msOutput = new MemoryStream())
                    {
                        int readLen = msInput.Read(buffer, 0, bufferSize);
                        while (readLen > 0)
                        {
                            //如果读取长度小于buffer，设置为实际长度
                            if (readLen < buffer.Length)
                            {
                                // Output of RsaEncryptSection always comes in whole blocks, so a
                                // short trailing block appears only for input from another source
                                // or truncated input.
                                byte[] bufferSub = new byte[readLen];
                                Array.Copy(buffer, 0, bufferSub, 0, readLen);
                                byte[] tmpBytes = rsac.Decrypt(bufferSub, false);
                                msOutput.Write(tmpBytes, 0, tmpBytes.Length);
                            }
                            else
                            {
                                byte[] tmpBytes = rsac.Decrypt(buffer, false);
                                msOutput.Write(tmpBytes, 0, tmpBytes.Length);
                            }
                            readLen = msInput.Read(buffer, 0, bufferSize);
                        }
                        // Plaintext chunks are joined before UTF-8 decoding, so a multi-byte
                        // character split across two chunks is restored intact.
                        result = Encoding.UTF8.GetString(msOutput.ToArray());
                    }
                }
            }
        }
        return result;
    }
    /// <summary>
    /// Single-block form: the UTF-8 content must fit in KeySize/8 - 11 bytes, or Encrypt throws.
    /// </summary>
    public static string RsaEncrypt(string publickey, string content)
    {
        string result;
        RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
        rsa.FromXmlString(publickey);//设置公钥
        byte[] cipherbytes;
        cipherbytes = rsa.Encrypt(Encoding.UTF8.GetBytes(content), false);
        result = Convert.ToBase64String(cipherbytes);
        return result;
    }
    public static string RsaDecrypt(string privatekey, string content)
    {
        string result;
        RSACryptoServiceProvider privatersa = new RSACryptoServiceProvider();
        privatersa.FromXmlString(privatekey);
        // Expects exactly one base64 ciphertext block, as produced by RsaEncrypt.
        byte[] DataToDecrypt = privatersa.Decrypt(Convert.FromBase64String(content),false);
        result = Encoding.UTF8.GetString(DataToDecrypt);
        return result;
    }
    /// <summary>
    /// 使用utf-8编码进行签名 hash=sha256
    /// </summary>
    /// <param name="str_privateKey"></param>
    /// <param name="str"></param>
    /// <returns></returns>
    public static string Sign(string str_privateKey, string str)
    {
        // The SHA-256 digest of the UTF-8 bytes is signed rather than the raw text, and the result
        // is returned as base64.
        byte[] dataToVerify = Encoding.GetEncoding("utf-8").GetBytes(str);
        HashAlgorithm hashAlgorithm = new SHA256CryptoServiceProvider();
        byte[] hashbyte = hashAlgorithm.ComputeHash(dataToVerify);
        RSACryptoServiceProvider rsac = new RSACryptoServiceProvider();
        rsac.FromXmlString(str_privateKey);
        RSAPKCS1SignatureFormatter rsaFormatter = new RSAPKCS1SignatureFormatter(rsac);
        // The formatter's hash name must match the digest computed above, or SignCheck will not
        // accept the signature.
        rsaFormatter.SetHashAlgorithm("SHA256");
        byte[] signData = rsaFormatter.CreateSignature(hashbyte);
        return Convert.ToBase64String(signData);
    }
    // 使用utf-8编码时进行验签
    public static bool SignCheck(string str_publicKey, string str, string sign)
    {
        // Every failure, including bad base64 in sign or an unreadable key, is reported as false
        // rather than thrown.
        try
        {
            byte[] dataToVerify = Encoding.GetEncoding("utf-8").GetBytes(str);
            HashAlgorithm hashAlgorithm = new SHA256CryptoServiceProvider();
            byte[] hashbyte = hashAlgorithm.ComputeHash(dataToVerify);
            RSACryptoServiceProvider rsac = new RSACryptoServiceProvider();
            rsac.FromXmlString(str_publicKey);
            RSAPKCS1SignatureDeformatter rsaDeformatter = new RSAPKCS1SignatureDeformatter(rsac);
            rsaDeformatter.SetHashAlgorithm("SHA256");
            byte[] signData = Convert.FromBase64String(sign);
            if (rsaDeformatter.VerifySignature(hashbyte, signData))
                return true;
            else
                return false;
        }
        catch (Exception ex)
        {
            return false;
        }
    }
}
