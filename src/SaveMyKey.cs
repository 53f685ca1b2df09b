/*
 * Generates a new RSA key pair and writes each half to its own file as XML.
 */
using System;
using System.IO;
using System.Security.Cryptography;

public class SaveMyKey
{
    /// <summary>
    /// RSA密钥对的生成与保存
    /// </summary>
    /// <param name="PrivateKeyPath"></param>
    /// <param name="PublicKeyPath"></param>
    public static void RSAKey(string PrivateKeyPath, string PublicKeyPath)
    {
        // ToXmlString(false) exports only the modulus and exponent, while true adds the private
        // parameters; FileMode.Create overwrites existing files.
        RSACryptoServiceProvider oRSA = new RSACryptoServiceProvider(2048);
        String publickey = oRSA.ToXmlString(false);
        String privatekey = oRSA.ToXmlString(true);
        
        SaveKey(PublicKeyPath, publickey);
        SaveKey(PrivateKeyPath, privatekey);
    }

    private static void SaveKey(string path, string key)
    {
        
        Stream file = new FileStream(path, FileMode.Create);
        StreamWriter write = new StreamWriter(file);
        write.WriteLine(key);
        write.Close();
        file.Close();
    }

}
