/*
 * Sends HTTP requests from coroutines hosted on the singleton Instance and routes the replies to
 * callbacks. get packs an object into HttpHelper's signed, encrypted envelope as query parameters.
 * doGet parses the CMD_HTTP reply, then decrypts and verifies it before the callback sees it. post
 * and getNoEncrypt skip the envelope, and failures are shown through DialogMgr dialogs instead of
 * being passed to the caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using LitJson;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Plain data holder; LitJson maps its public fields by name.
/// </summary>
public class SerialNumberLoginRequest
{
    public string strNum;
    public string strProductName;
    public string strVersion;
    public string strDownloadUrl;
    public string strMsg;
}
public class ZENDENIAHttp: SingletonBase<ZENDENIAHttp>
{


    public static void get(string url, object objJson, System.Action<CMD_HTTP> act)
    {
        string strUrl = url;
        // Ensures a query separator: a URL without '?' gains one, and a URL such as
        // /Index?handler=Login gains '&' before time=, sign= and content= are appended.
        if(!strUrl.Contains("?"))
        {
            strUrl += "?";
        }
        if(!strUrl.EndsWith("?") && !strUrl.EndsWith("&"))
        {
            strUrl += "&";
        }
        if (objJson == null)
            objJson = new object();
        string strJson = JsonMapper.ToJson(objJson);
        // The cast keeps the low 32 bits of the tick count; the same value is both sent and
        // signed.
        uint dwTime = (uint)DateTime.Now.Ticks;
        strUrl += "time=" + WebUtility.UrlEncode(dwTime.ToString());
        string sign = HttpHelper.getStrSign(strJson, dwTime);
        // Base64 characters such as '+', '/' and '=' must be URL-encoded to survive in the query
        // string.
        strUrl += "&" + "sign=" + WebUtility.UrlEncode(sign);
        string content = HttpHelper.getStrEncrypt(strJson);
        strUrl += "&" + "content=" + WebUtility.UrlEncode(content);
        // Returns immediately; the coroutine handles the reply later.
        Instance.StartCoroutine(Instance.doGet(strUrl, act));
    }
    public static void post<T>(string url, string strPost, System.Action<T> act)
    {
        Instance.StartCoroutine(Instance.doPost<T>(url,strPost, act));
    }
    IEnumerator doGet(string url, System.Action<CMD_HTTP> act)
    {
        using UnityWebRequest request = UnityWebRequest.Get(url);
        yield return request.SendWebRequest();

        try
        {
            if (request.isHttpError || request.isNetworkError)
            {
                DialogMgr.instance.PushDialogImmediately(UIDialog.SingleBtnDialog, request.error); 
            }
            else
            {
                CMD_HTTP info = null;
                try
                {
                    // A parse failure leaves info null, so after the dialog neither branch below
                    // runs.
                    info = LitJson.JsonMapper.ToObject<CMD_HTTP>(request.downloadHandler.text);
                } catch (System.Exception ex)
                {
                    DialogMgr.instance.PushDialogImmediately(UIDialog.SingleBtnDialog, "CMD_HTTP json解析失败\n");
                }
                if (info != null && info.iErrCode != 0)
                {
                    if (!string.IsNullOrEmpty(info.strMsg))
                        DialogMgr.instance.PushDialogImmediately(UIDialog.SingleBtnDialog, info.strMsg);
                }
                if (info != null && info.iErrCode == 0)
                {

                    // The reply's strSign covers the plaintext, so decryption must come before
                    // verification against the reply's own time value.
                    info.strJsonContent = HttpHelper.getStrDecrypt(info.strJsonContent);

                    if (!HttpHelper.checkSign(info.strJsonContent, info.dwTime, info.strSign))
                    {
                        DialogMgr.instance.PushDialogImmediately(UIDialog.SingleBtnDialog, "验签失败");
                        // On a bad signature the callback is skipped entirely.
                        yield break;
                    }

                    act?.Invoke(info);
                }
            }
        }catch(System.Exception ex)
        {
            // This also catches exceptions thrown by the callback, which then appear as dialogs.
            DialogMgr.instance.PushDialogImmediately(UIDialog.SingleBtnDialog, $"{ex}");
        }
        
    }
    IEnumerator doPost<T>(string url, string strPost, System.Action<T> act)
    {
        using UnityWebRequest request = UnityWebRequest.Post(url,strPost);
        // Marks the request body as UTF-8 JSON.
        request.uploadHandler.contentType = "application/json;charset=UTF-8";

        yield return request.SendWebRequest();

        try
        {
            if (request.isHttpError || request.isNetworkError)
            {
                DialogMgr.instance.PushDialogImmediately(UIDialog.SingleBtnDialog, request.error);
            }
            else
            {
                if(act != null)
                {
                    // The body is deserialized only when a callback is given; parse errors reach
                    // the catch below.
                    T obj = LitJson.JsonMapper.ToObject<T>(request.downloadHandler.text);
                    act.Invoke(obj);
                }
            }
        }
        catch (System.Exception ex)
        {
            DialogMgr.instance.PushDialogImmediately(UIDialog.SingleBtnDialog, $"{ex}");
        }
    }
    /// <summary>
    /// 发送不加密的Get请求
    /// </summary>
    /// <param name="url"></param>
    /// <param name="act"></param>
    public static void getNoEncrypt(string url, System.Action<string> act)
    {
        Instance.StartCoroutine(Instance.doGetNoEncrypt(url, act));
    }
    IEnumerator doGetNoEncrypt(string url, System.Action<string> act)
    {
        using UnityWebRequest request = UnityWebRequest.Get(url);
        yield return request.SendWebRequest();

        try
        {
            if (request.isHttpError || request.isNetworkError)
            {
                DialogMgr.instance.PushDialogImmediately(UIDialog.SingleBtnDialog, request.error);
            }
            else
            {
                string strPanel = "";
                // A missing handler or text gives the callback an empty string.
                if(request.downloadHandler != null && request.downloadHandler.text != null)
                    strPanel = request.downloadHandler.text;
                act?.Invoke(strPanel);
            }
        }
        catch (System.Exception ex)
        {
            DialogMgr.instance.PushDialogImmediately(UIDialog.SingleBtnDialog, $"{ex}");
        }

    }

}
