/*
 * Plain data record that SaveDataLocal reads from and writes to its save file as JSON through
 * LitJson.
 */
using System.Collections.Generic;

public class SAVE_DATA_LOCAL {
    public int ID;

    public string strAccount = "";

    public string strPassword = "";

    public bool isSaveLocal = true;

    public List<string> listCameraIDYuShe = new List<string>();

    public string strSerialNumber = "";
}
