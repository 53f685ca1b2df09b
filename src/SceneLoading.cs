/*
 * Switches scenes through an intermediate scene named SceneLoading that shows a fill-image
 * progress bar. OpenScene pushes the active scene onto a static history list, stores the target in
 * strCurrentSceneName and loads SceneLoading. Start in that scene reads the static target and
 * loads it, first downloading or locating its AssetBundle if the name is registered in
 * dicSceneName_AssetBundleUrl. backScene pops the history, and failed loads or downloads call it.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.Networking;

public class Loading : MonoBehaviour
{
    public float speed = 180;
    void Update()
    {
        // Turns the transform about the Z axis at speed degrees per second, so 180 gives one turn
        // every two seconds.
        this.transform.Rotate(Vector3.forward * Time.deltaTime * speed);
    }
}

public class SceneLoading : UIRootBase
{
    public Slider SliderProgress;
    public Image imgJindu;
    public Button btnBack;
    public Button btnQuit;

    public static string strCurrentSceneName;
    public static SceneLoading instance;

    public static List<string> listLastSceneName = new List<string>();
    public static void OpenScene(string name)
    {
        if (SceneManager.GetActiveScene().name.Equals(name))
            return;

        strCurrentSceneName = SceneManager.GetActiveScene().name;

        if (name.Equals(strCurrentSceneName))
            return;

        try
        {
            //前进
            if (strCurrentSceneName != null)
                listLastSceneName.Add(strCurrentSceneName);
            else
            {
                listLastSceneName.Add(SceneManager.GetActiveScene().name);
            }
            // Stored statically because it is the only way Start in the loading scene learns the
            // target.
            strCurrentSceneName = name;
            loadSceneLoading();
        }
        catch (System.Exception ex)
        {
            // On failure the entry just pushed is popped and the name reset to the active scene,
            // keeping history in step with the scene actually shown.
            ZENDENIA.zendeniaShow(true);
            //后退
            if (listLastSceneName.Count > 0)
                listLastSceneName.RemoveAt(listLastSceneName.Count - 1);

            strCurrentSceneName = SceneManager.GetActiveScene().name;
        }
    }

    public static string getLocalPath(string strSceneName)
    {
        string strPath = Application.persistentDataPath + "/Scene/" + strSceneName;
        Debug.Log(strPath);
        return strPath;
    }

    public static Dictionary<string, string> dicSceneName_AssetBundleUrl = new Dictionary<string, string>();
    public static void loadSceneLoading()
    {
        // Already in SceneLoading with a live instance, Start is called again by hand instead of
        // reloading the scene; otherwise the new scene's Start picks up the target.
        if (SceneManager.GetActiveScene().name.Equals("SceneLoading") &&
            instance != null)
        {
            instance.Start();
        }
        else
        {
            SceneManager.LoadSceneAsync("SceneLoading");
        }
    }

    void Start()
    {
        instance = this;
        imgJindu.fillAmount = 0;

        // When the target comes from a bundle, all loaded bundles and their objects are unloaded
        // so an earlier copy cannot block loading it again.
        if (strCurrentSceneName != null && dicSceneName_AssetBundleUrl.ContainsKey(strCurrentSceneName))
            AssetBundle.UnloadAllAssetBundles(true);

        imgJindu.fillAmount = 0;
        string strSceneName = strCurrentSceneName;
        if (dicSceneName_AssetBundleUrl.ContainsKey(strSceneName))
        {
            StartCoroutine(UseUnityWebRequest(dicSceneName_AssetBundleUrl[strSceneName], strSceneName));
        }
        else
        {
            StartCoroutine(Load(strSceneName));
        }
    }

    IEnumerator Load(string strSceneName)
    {
        AsyncOperation ao = SceneManager.LoadSceneAsync(strSceneName);
        if (ao != null)
        {

            // Unity holds progress at 0.9 while activation is off, so the loop turns activation on
            // once that point is reached.
            ao.allowSceneActivation = false;

            while (!ao.isDone)
            {
                // The bar only moves forward: after a download filled it to 0.5, load progress
                // below 0.5 leaves it unchanged.
                if (ao.progress > imgJindu.fillAmount)
                {
                    imgJindu.fillAmount = ao.progress;
                }

                if (!ao.allowSceneActivation && ao.progress >= 0.9f)
                {

                    ao.allowSceneActivation = true;
                }

                yield return null;
            }
        }
        else
        {
            // A null operation means the scene could not be started; its cached bundle file is
            // deleted so the next attempt downloads again, then history is popped.
            if (File.Exists(getLocalPath(strSceneName)))
            {
                File.Delete(getLocalPath(strSceneName));
            }
            SceneLoading.backScene();
        }
    }

    /// <summary>
    /// 后退
    /// </summary>
    public static void backScene()
    {
        try
        {
            //后退
            if (listLastSceneName.Count > 0)
            {
                // Example: history [A, B] sets the target to B, leaves [A] and reloads
                // SceneLoading; the scene being left is not pushed.
                strCurrentSceneName = listLastSceneName[listLastSceneName.Count - 1];

                listLastSceneName.RemoveAt(listLastSceneName.Count - 1);
                loadSceneLoading();
            }
        }
        catch (Exception ex)
        {
            ZENDENIA.zendeniaShow(true);
            //后退
            if (listLastSceneName.Count > 0)
                listLastSceneName.RemoveAt(listLastSceneName.Count - 1);

            strCurrentSceneName = SceneManager.GetActiveScene().name;
        }
    }

    IEnumerator UseUnityWebRequest(string path, string strSceneName)
    {
        bool isDownload = false;
        string strLocalFilePath = getLocalPath(strSceneName);
        if (File.Exists(strLocalFilePath))
            isDownload = true;
        else
        {
            // 检查网络路径是否正确
            if (path.StartsWith("http"))
            {
                //网络下载
                using (UnityWebRequest request = new UnityWebRequest(path))
                {
                    // The body is written straight to the cache path, so a failed request can
                    // leave a file there, which is deleted below.
                    request.downloadHandler = new DownloadHandlerFile(strLocalFilePath);
                    request.SendWebRequest();

                    // 显示下载进度
                    while (!request.isDone)
                    {
                        // Halved so the download fills the first half of the bar and Load fills
                        // the rest.
                        imgJindu.fillAmount = request.downloadProgress / 2;

                        yield return 1;
                    }
                    // 检查下载是否有错误
                    if (!string.IsNullOrEmpty(request.error))
                    {
                        Debug.Log("[ABDownLoad.download]文件下载失败:" + request.error);
                        if (File.Exists(strLocalFilePath))
                        {
                            File.Delete(strLocalFilePath);
                        }
                        SceneLoading.backScene();
                    }
                    else
                    {
                        isDownload = true;
                    }
                }
            }
            else
            {
                //本地路径(默认在Application.dataPath下)直接加载
                strLocalFilePath = path;
                isDownload = true;
            }
        }

        if (isDownload)
        {
            // The returned bundle is not kept; loading it makes its scenes loadable by name in
            // Load.
            AssetBundle.LoadFromFile(strLocalFilePath);
            StartCoroutine(Load(strSceneName));
        }
    }

    public static void setAssetBundleSceneNames(string[] arrSceneName, string strUrl = "")
    {
        if (string.IsNullOrEmpty(strUrl))
            strUrl = Application.dataPath;

        foreach (var item in arrSceneName)
        {
            // Example: SceneMain with the default base maps to
            // <dataPath>/AssetBundles/scenemain.unity3d; a repeated name overwrites its entry.
            dicSceneName_AssetBundleUrl[item] = strUrl + "/AssetBundles/" + item.ToLower() + ".unity3d";
        }
    }

    public override void OnClick(Button btn)
    {
        base.OnClick(btn);
        if (btn.Equals(btnBack))
        {
            backScene();
        }
        else if (btn.Equals(btnQuit))
        {
            Application.Quit();
        }
    }
}
