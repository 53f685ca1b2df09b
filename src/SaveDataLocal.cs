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
                string text = _instance.strSavePath;
                try
                {
                    if (File.Exists(text))
                    {
                        string text2 = File.ReadAllText(text);
                        if (!string.IsNullOrEmpty(text2))
                        {
                            _instance.saveData = JsonMapper.ToObject<SAVE_DATA_LOCAL>(text2);
                        }
                    }
                    else
                    {
                        File.Create(text).Dispose();
                    }
                }
                catch (Exception show)
                {
                    ZENDENIA.zendeniaShow(true, show);
                }
            }
            return _instance;
        }
    }

    public void save()
    {
        try
        {
            string contents = JsonMapper.ToJson(this.saveData);
            File.WriteAllText(this.strSavePath, contents);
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
