/*
 * Declares a popup type with no members beyond what BasePopUp provides.
 */
using UnityEngine;
using UnityEngine.UI;

public class Level5FacePopup : BasePopUp {
}
