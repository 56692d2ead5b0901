/*
 * Shows a single picture, set on the background image at start.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnderBedPopupController : BasePopUp {

    public Image bg;
	
    protected override void OnStart()
    {
        base.OnStart();
        bg.sprite = loadedSprite["Level1/underBedPic.png"];
    }
}
