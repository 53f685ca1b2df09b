using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The host's part of the Unity player: reads the settings, registers the scenes (text views in
/// Scenes/) and runs the stand-in player from SceneLogin, the build's first scene.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        ApplySettings();
        RegisterScenes();
        Player.Run("SceneLogin", Console.In, Console.Out);
    }

    /// <summary>
    /// CAMPUS_PRIVATE_KEY / CAMPUS_PUBLIC_KEY: key files handed to HttpHelper;
    /// CAMPUS_OUTSIDE_HOST: the websocket goes to ws://(same host:port)/ws.
    /// </summary>
    public static void ApplySettings()
    {
        string strPrivateKey = Environment.GetEnvironmentVariable("CAMPUS_PRIVATE_KEY");
        if (!string.IsNullOrEmpty(strPrivateKey))
        {
            HttpHelper.setPrivateKey(File.ReadAllText(strPrivateKey));
        }
        string strPublicKey = Environment.GetEnvironmentVariable("CAMPUS_PUBLIC_KEY");
        if (!string.IsNullOrEmpty(strPublicKey))
        {
            HttpHelper.setPublicKey(File.ReadAllText(strPublicKey));
        }
        string strOutsideHost = Environment.GetEnvironmentVariable("CAMPUS_OUTSIDE_HOST");
        if (!string.IsNullOrEmpty(strOutsideHost))
        {
            HttpHelper.strWebSocketUrl = "ws://" + new Uri(strOutsideHost).Authority + "/ws";
        }
    }

    /// <summary>
    /// Registers every scene the code loads. SceneMain and SceneDianBiao also get what Unity's
    /// inspector would hold and a view can't express.
    /// </summary>
    public static void RegisterScenes()
    {
        Player.RegisterSceneView("SceneLogin", readScene("SceneLogin"));
        Player.RegisterSceneView("SceneSerialNumber", readScene("SceneSerialNumber"));
        Player.RegisterSceneView("SceneLoading", readScene("SceneLoading"));

        string strMain = readScene("SceneMain");
        Player.RegisterScene("SceneMain", () =>
        {
            // The view's first root is the UI root.
            GameObject objUIRoot = View.Parse(strMain);
            // Unity's serializer makes empty lists for these fields.
            UIRootMain uiRootMain = objUIRoot.GetComponent<UIRootMain>();
            uiRootMain.listZHLAddrss = new List<byte>();
            uiRootMain.listJXLAddrss = new List<byte>();
            uiRootMain.listSTAddrss = new List<byte>();
            // The drill video's close button is the player's own close button.
            GameObject objYanLian = objUIRoot.transform.Find("objYanLian").gameObject;
            wire(objYanLian.GetComponent<YanLianInit>(), objYanLian.transform);
        });

        string strDianBiao = readScene("SceneDianBiao");
        Player.RegisterScene("SceneDianBiao", () =>
        {
            Transform traUIRoot = View.Parse(strDianBiao).transform;
            wire(traUIRoot.Find("objdianbiaoPage").GetComponent<DianBiaoPage>(), traUIRoot);
            wire(traUIRoot.Find("objTongjiPage").GetComponent<DianBiaoTongJiPage>(), traUIRoot);
        });
    }

    static string readScene(string strName)
    {
        return File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Scenes", strName + ".scene"));
    }

    /// <summary>
    /// Sets each empty public object field of a script (one that is not a PPPUIBase, so nothing
    /// binds it) to the same-named object under root, as Unity's serialized references would.
    /// </summary>
    static void wire(Component script, Transform root)
    {
        foreach (FieldInfo field in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (!typeof(UnityEngine.Object).IsAssignableFrom(field.FieldType) || (field.GetValue(script) as UnityEngine.Object) != null)
            {
                continue;
            }
            Transform trans = findDescendant(root, field.Name);
            if (trans != null)
            {
                field.SetValue(script, field.FieldType == typeof(GameObject) ? trans.gameObject : (object)trans.GetComponent(field.FieldType));
            }
        }
    }

    static Transform findDescendant(Transform root, string strName)
    {
        Queue<Transform> queue = new Queue<Transform>();
        queue.Enqueue(root);
        while (queue.Count > 0)
        {
            Transform trans = queue.Dequeue();
            if (trans != root && trans.name == strName)
            {
                return trans;
            }
            for (int i = 0; i < trans.childCount; i++)
            {
                queue.Enqueue(trans.GetChild(i));
            }
        }
        return null;
    }
}
