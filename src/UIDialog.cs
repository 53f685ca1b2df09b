using System;
using UnityEngine;
using UnityEngine.UI;

public class UIDialog
{
    /// <summary>
    /// Paths are relative to a Resources folder and omit the file extension.
    /// </summary>
    public static String Null = "Prefabs2D/UI/Null";
    /// <summary>
    /// Each path is read from ZENDENIAGameConfig once, when this class is first used; a null config
    /// value falls back to the built-in Resources path.
    /// </summary>
    public static String SingleBtnDialog = (ZENDENIAGameConfig.SingleBtnDialog == null ? "Prefabs2D/SingleBtnDialog" : ZENDENIAGameConfig.SingleBtnDialog);
    public static String DoubleBtnDialog = (ZENDENIAGameConfig.DoubleBtnDialog == null ? "Prefabs2D/DoubleBtnDialog" : ZENDENIAGameConfig.DoubleBtnDialog);

    public static String InputDialog = (ZENDENIAGameConfig.InputDialog == null ? "Prefabs2D/InputDialog" : ZENDENIAGameConfig.InputDialog);
    public static String SliderDialog = "Prefabs2D/SliderDialog";
    public static String DoubleBtnDialogWithX = "Prefabs2D/DoubleBtnDialogWithX";
    public static String DoubleBtnDialogWithUserInfoQueRen = "Prefabs2D/DoubleBtnDialogWithUserInfoQueRen";
}
