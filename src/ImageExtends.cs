/*
 * SetSprite puts a remote image on an Image. If the cache file for that user ID and URL exists,
 * its bytes are decoded at once. Otherwise a coroutine downloads the image, writes the bytes to
 * that path and then decodes them. Each of these paths ends in onComplete, which records the
 * outcome in isSpriteSet and runs callbackComplete.
 */
using System;
using System.IO;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

/// <summary>
/// 网络图片：第一次下载后存到IconManager.getStrHeadSavaPath，以后读本地文件；设置好图片后回调
/// </summary>
public class ImageExtends : MonoBehaviour
{
    public Action callbackComplete;
    // 最近一次是否设置好了图片(下载失败为false)
    public bool isSpriteSet;

    public void SetSprite(Image image, string url, uint userID)
    {
        string strPath = IconManager.getStrHeadSavaPath(userID, url);
        if (File.Exists(strPath))
        {
            setSpriteWithBytes(image, File.ReadAllBytes(strPath), strPath);
            return;
        }
        // The coroutine belongs to this component, so it stops if the component's GameObject is
        // deactivated or destroyed before the download finishes.
        StartCoroutine(download(image, url, strPath));
    }

    IEnumerator download(Image image, string url, string strPath)
    {
        UnityWebRequest request = UnityWebRequest.Get(url);
        yield return request.SendWebRequest();

        if (request.isHttpError || request.isNetworkError)
        {
            // 下载失败保留原来的图片(默认头像)
            ZENDENIA.zendeniaShow(false, "download fail " + url + " " + request.error);
            onComplete(false);
            yield break;
        }
        byte[] data = request.downloadHandler.data;
        Directory.CreateDirectory(Path.GetDirectoryName(strPath));
        File.WriteAllBytes(strPath, data);
        setSpriteWithBytes(image, data, strPath);
    }

    private void setSpriteWithBytes(Image image, byte[] data, string strPath)
    {
        // LoadImage replaces the 2×2 size with the decoded image's size, so the sprite rect built
        // next covers the whole image.
        Texture2D tex = new Texture2D(2, 2, TextureFormat.RGB24, false);
        tex.LoadImage(data);
        Sprite spr = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        spr.name = Path.GetFileNameWithoutExtension(strPath);
        image.sprite = spr;
        onComplete(true);
    }

    private void onComplete(bool isOk)
    {
        isSpriteSet = isOk;
        if (callbackComplete != null)
        {
            callbackComplete();
        }
    }
}
