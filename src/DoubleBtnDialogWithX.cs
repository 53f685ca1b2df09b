/*
 * Declares a subclass that adds nothing, so it behaves as DoubleBtnDialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class DoubleBtnDialogWithX : DoubleBtnDialog
{
}
