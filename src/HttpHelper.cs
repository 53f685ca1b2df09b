/*
 * Wraps JSON payloads in a signed, RSA-encrypted envelope and unwraps incoming ones. The sender
 * serializes an object and signs the plaintext JSON joined with a time value using its own private
 * key. It then encrypts that JSON with the peer's public key. The receiver decrypts with its
 * private key before checking the signature with the peer's public key, because the signature
 * covers the plaintext. Both keys are static fields shared by every call, and login and logout
 * send an Account through ZENDENIAHttp.get and pass the decoded reply to a callback.
 */
using System;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;
using GARRANIA.Models;

/// <summary>
/// Envelope for one request or reply; iErrCode 0 means success, and strJsonContent holds base64
/// ciphertext on the wire and plaintext JSON once decrypted.
/// </summary>
public class CMD_HTTP
{
 
    public int iErrCode;
    /// <summary>
    /// Appended to the signed string as decimal text, so sender and receiver must use the same
    /// value.
    /// </summary>
    public uint dwTime;
    public string strMsg = "";
    public string strSign = "";
    public string strJsonContent = "";

}




public class HttpHelper
{
    /// <summary>
    /// Values placed in CMD_HTTP.iErrCode; every check in this code treats zero as success.
    /// </summary>
    public static int ERR_CODE_CHECK_SIGN_FAIL = 1;
    public static int ERR_CODE_JSON_DESERIAL_FAIL = 2;
    public static int ERR_CODE_FORM_ERR = 3;
    public static int ERR_CODE_DATABASE_ERR = 4;
    public static int ERR_CODE_MSG = 10000;

    /// <summary>
    /// RSA keys in the XML form read by FromXmlString: this side's private key signs and decrypts,
    /// and the peer's public key verifies and encrypts.
    /// </summary>
    private static string PRIVATE_KEY_MY = @"<RSAKeyValue>YOUR_RSA_PRIVATE_KEY_PLACEHOLDER</RSAKeyValue>";
    private static string PUBLIC_KEY_USER = @"<RSAKeyValue><Modulus>szvONm62K963RGhoUHXaZVvLJ3BTNWQzIuPTobR4ePEpJPWKyjNdomtpXi+Mr0USv2ei0s7Wvyrq1xrXsqTRRLt3Jhj4GULXfp7O47KULtpdGvqUt3qlrfmlDwesNZiZK4x5k3qru3g4yjYZGecHlcjT7/MBU3ItgqpaejIEgr0CDdY28N4W1R7qoVYGYYDYoFqdzd7taWMhqpc1qntNm5BTDimvQ+SczfjJCJSTJarB5v+QKdorXFCBM+/b+em8sjb4bBz4pGgBy1S94Nx6cKgJrC5xHGJB6oVG7NAkPLA4DzpIZKCv5xUObkGPyGa/6VqjNyaLR+Eb9By8NmYg2w==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";



    static public string strUrlCompany
    {
        get
        {
            if (ZENDENIA.isEditor())
            {
                return "http://www.company-server.example:10001";
            }
            return "http://www.company-server.example:10001";
        }
    }

    /// <summary>
    /// Static fields are computed once at type initialization, so they keep the strUrlCompany value
    /// read at that moment.
    /// </summary>
    static public string strUrlCompanyLogin = strUrlCompany + "/Index?handler=Login";
    static public string strUrlCompanyLogout = strUrlCompany + "/Index?handler=Logout";

    static public string strWebSocketUrl = "ws://192.168.0.213:10001/ws";



    /// <summary>
    /// Replaces the key used by every later sign, verify, encrypt and decrypt call in the process.
    /// </summary>
    public static void setPrivateKey(string str)
    {
        PRIVATE_KEY_MY = str;
    }
    public static void setPublicKey(string str)
    {
        PUBLIC_KEY_USER = str;
    }

    public static string getStrSign(string str, uint dwTime)
    {
        // The time is appended as decimal text, e.g. content "abc" with time 42 signs the string
        // "abc42".
        var strNeedEncrypt_sign = str + dwTime;
        string strSign = RSAEncryptAndDecrypt.Sign(PRIVATE_KEY_MY, strNeedEncrypt_sign);
        return strSign;
    }
    public static bool checkSign(string strContent, uint dwTime, string strSign)
    {
        var strCheckSign = strContent + dwTime;
        return RSAEncryptAndDecrypt.SignCheck(PUBLIC_KEY_USER, strCheckSign, strSign);
    }





    public static string getStrEncrypt(string str)
    {
        // Empty input returns an empty string without touching the key.
        if (string.IsNullOrEmpty(str))
            return "";
        string strRet = RSAEncryptAndDecrypt.RsaEncryptSection(PUBLIC_KEY_USER, str);
        return strRet;
    }
    public static string getStrDecrypt(string str)
    {
        if (string.IsNullOrEmpty(str))
            return "";
        string strRet = RSAEncryptAndDecrypt.RsaDecryptSection(PRIVATE_KEY_MY, str);
        return strRet;
    }


    /// <summary>
    /// time sign content
    /// </summary>
    /// <param name="time"></param>
    /// <param name="sign"></param>
    /// <param name="content"></param>
    /// <returns></returns>
    public static CMD_HTTP getCMD_HTTP(string time, string sign, string content)
    {
        // A missing field yields ERR_CODE_FORM_ERR and a bad signature yields
        // ERR_CODE_CHECK_SIGN_FAIL; otherwise iErrCode stays 0 and strJsonContent holds the
        // decrypted JSON.
        CMD_HTTP info = new CMD_HTTP();
        if (time == null || sign == null || content == null)
        {
            info.iErrCode = ERR_CODE_FORM_ERR;
            info.strMsg = "表单格式错误";
            return info;
        }

        info.dwTime = ZENDENIA.parseUint(time);
        // Decryption must come first because the signature was made over the plaintext JSON.
        info.strJsonContent = getStrDecrypt(content);

        if (!checkSign(info.strJsonContent, info.dwTime, sign))
        {
            info.iErrCode = ERR_CODE_CHECK_SIGN_FAIL;
            info.strMsg = "验签失败";
            return info;
        }

        return info;

    }

    public static bool encryptAndSign(CMD_HTTP info, object obj)
    {
        // A null payload serializes as an empty JSON object.
        if (obj == null)
            obj = new object();
        if (info.dwTime == 0)
            info.dwTime = (uint)DateTime.Now.Ticks;
        info.strJsonContent = JsonMapper.ToJson(obj);
        // Signing happens before encryption so that the signature matches the plaintext the
        // receiver recovers.
        info.strSign = getStrSign(info.strJsonContent, info.dwTime);
        info.strJsonContent = getStrEncrypt(info.strJsonContent);
        return true;
    }

    public static T getObjWithBytes<T>(byte[] arrBData)
    {
        T objRet = default(T);
        try
        {
            // A decoding or parse failure is passed to ZENDENIA.zendeniaShow, and the method then
            // returns default(T), which is null for reference types.
            string json = ZENDENIA.getStringWithByte(arrBData, false);
            objRet = JsonMapper.ToObject<T>(json);
        }
        catch (System.Exception ex)
        {
            ZENDENIA.zendeniaShow(true, ex);
        }
        return objRet;
    }


    public static void accountLogin(string _strAccount, string _strPassword, bool isSaveLocal, System.Action<Account> actionOnSuccess)
    {
        Account account = new Account
        {
            strAccount = _strAccount,
            strPassword = _strPassword
        };
        ZENDENIAHttp.get(strUrlCompanyLogin, account, (CMD_HTTP info) =>
        {
            if (info.iErrCode == 0)
            {
                // By the time this callback runs, doGet has already decrypted strJsonContent and
                // checked its signature.
                Account accountRec = JsonMapper.ToObject<Account>(info.strJsonContent);
                if (isSaveLocal)
                {
                    // The stored values come from the server reply, not from the arguments.
                    SaveDataLocal.Instance.saveData.strAccount = accountRec.strAccount;
                    SaveDataLocal.Instance.saveData.ID = accountRec.ID;
                    SaveDataLocal.Instance.saveData.strPassword = accountRec.strPassword;
                    SaveDataLocal.Instance.save();
                }
                actionOnSuccess?.Invoke(accountRec);
            }
        });
    }
    public static void accountLogout(string _strAccount, string _strPassword, System.Action<Account> actionOnSuccess)
    {
        Account account = new Account
        {
            strAccount = _strAccount,
            strPassword = _strPassword
        };
        // In the editor the request carries fixed test credentials instead of the arguments.
        if (ZENDENIA.isEditor())
        {
            account = new Account { strAccount="test", strPassword="abcdef"};
        }
        ZENDENIAHttp.get(strUrlCompanyLogout, account, (CMD_HTTP info) =>
        {
            if (info.iErrCode == 0)
            {
                Account accountRec = JsonMapper.ToObject<Account>(info.strJsonContent);
                actionOnSuccess?.Invoke(accountRec);
            }
            else
            {
                DialogMgr.instance.PushDialogImmediately(UIDialog.SingleBtnDialog, info.strMsg);
            }
        });
    }


}
