/*
 * Keeps one lazily created SaveDataLocal whose saveData mirrors a JSON file at
 * Application.persistentDataPath + "/SaveDataLocal". The first Instance access loads that file
 * with LitJson, or creates it empty when it is missing. An empty file or a read error leaves the
 * default SAVE_DATA_LOCAL in place. Changes live only in memory until save() rewrites the whole
 * file.
 */
using System;
using System.IO;
using LitJson;
using UnityEngine;

public class SaveDataLocal
{
    public static SaveDataLocal Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new SaveDataLocal();
                string strPath = _instance.strSavePath;
                try
                {
                    if (File.Exists(strPath))
                    {
                        string str = File.ReadAllText(strPath);
                        if (!string.IsNullOrEmpty(str))
                        {
                            _instance.saveData = JsonMapper.ToObject<SAVE_DATA_LOCAL>(str);
                        }
                    }
                    else
                    {
                        // File.Create returns an open stream; disposing it releases the file so
                        // that save() can later open it for writing.
                        File.Create(strPath).Dispose();
                    }
                }
                catch (Exception e)
                {
                    // Errors are only reported here; the instance is still returned with default
                    // data, so Instance never yields null.
                    ZENDENIA.zendeniaShow(true, e);
                }
            }
            return _instance;
        }
    }

    public void save()
    {
        try
        {
            string contents = JsonMapper.ToJson(saveData);
            File.WriteAllText(strSavePath, contents);
        }
        catch (Exception e)
        {
            ZENDENIA.zendeniaShow(true, e);
        }
    }

    private static SaveDataLocal _instance;

    public SAVE_DATA_LOCAL saveData = new SAVE_DATA_LOCAL();

    private string strSavePath = Application.persistentDataPath + "/SaveDataLocal";
}
