/*
 * Puts avatar sprites on UI Images. A cached default head sprite is shown first. Strings starting
 * with http go to an ImageExtends component on the same GameObject, added if missing, which sets
 * the remote sprite and runs the caller's callback. Static helpers build a per-user cache path
 * keyed by the MD5 hex of the URL.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.UI;

public class IconManager : SingletonBase<IconManager>
{
    public static Sprite headIconDefault;
    public static Sprite GetFaceDefault()
    {
        // The cache fills only once Resources.Load returns a sprite; if the asset is missing,
        // every call tries the load again.
        if (headIconDefault == null)
        {
            headIconDefault = getSprite("MainPage/Sprites/head_default_man");
        }
        return headIconDefault;
    }

    public static Sprite getSprite(string strPath)
    {
        return Resources.Load<Sprite>(strPath);
    }

    public void SetFace(Image image, string playerHeadImg, uint userID = 0, System.Action callbackComplete = null)
    {
        // The default is shown first so the Image has a sprite while ImageExtends works on the
        // remote one.
        image.sprite = GetFaceDefault();
        // The check is case-sensitive, so a string starting with "HTTP" takes the default branch.
        if (playerHeadImg.StartsWith("http"))
        {
            ImageExtends imageEx = image.GetComponent<ImageExtends>();
            if (null == imageEx)
                imageEx = image.gameObject.AddComponent<ImageExtends>();
            imageEx.callbackComplete = callbackComplete;
            imageEx.SetSprite(image, playerHeadImg, userID);
            return;
        }
        else
        {
            image.sprite = GetFaceDefault();
            if (callbackComplete != null)
                callbackComplete();
        }
    }

    public void setImageWithURL(Image image, string playerHeadImg, Action<bool> actionComplete)
    {
        if (playerHeadImg.StartsWith("http"))
        {
            ImageExtends imageEx = image.GetComponent<ImageExtends>();
            if (null == imageEx)
                imageEx = image.gameObject.AddComponent<ImageExtends>();
            // The closure reads isSpriteSet when ImageExtends fires the callback, not now.
            imageEx.callbackComplete = () => actionComplete(imageEx.isSpriteSet);
            imageEx.SetSprite(image, playerHeadImg, 0);
            return;
        }
        else
        {
            actionComplete(false);
        }
    }

    public static string getStrHeadSavaPath(uint dwUserID, string strUrl)
    {
        string strDir = getMD5StrOrignal(strUrl);
        // Example: user 42 gives <persistentDataPath>/HEAD_IMG/42_<32 hex chars>.png, and the same
        // URL always maps to the same name.
        return Application.persistentDataPath + "/HEAD_IMG/" + dwUserID + "_" + strDir + ".png";
    }

    public static string getMD5StrOrignal(string txt)
    {
        using (MD5 md5 = MD5.Create())
        {
            byte[] b = Encoding.Default.GetBytes(txt);
            byte[] md5Data = md5.ComputeHash(b);

            // 把哈希值转换为字符串
            StringBuilder stringBuilder = new StringBuilder();
            for (int i = 0; i < md5Data.Length; i++)
            {
                // Each of the 16 hash bytes becomes two lowercase hex digits, so the result has 32
                // characters.
                stringBuilder.Append(md5Data[i].ToString("x2"));
            }
            return stringBuilder.ToString();
        }
    }
}
