/*
 * A UI row with texts, a toggle and a history button. After the base handling, clicking btnHistory
 * opens DialogHistoryDay with this row's bAddress as its only argument.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemKaiGuanData : PPPUIBase
{
    public Text             txtCengShu;
    public Text             txtDianLiang;
    public Text             txtGuZhang;
    public Toggle           togZiKaiGuan;

    public Button           btnHistory;

    public byte             bAddress;

    public override void OnClick(Button btn)
    {
        base.OnClick(btn);
        if (btn.Equals(btnHistory))
        {
            DialogMgr.instance.PushDialogImmediately("Prefabs/DialogHistoryDay", new object[] { bAddress });
        }
    }
}
