/*
 * A two-choice popup. Each button records its choice in currentClickItem and closes the popup, and
 * the caller reads the choice afterwards. If the popup closes by any other path, the value stays
 * at its default, Close, the first enum member.
 */
using UnityEngine;
using UnityEngine.UI;

public class RingSelectPopupController : BasePopUp
{

    public enum ClickItem
    {
        Close,
        OnTable,
        UnderBed
    }
    public Image bg;
    public Image txt;
    public Button onTable;
    public Button underBed;
    ClickItem m_ClickItem;
    public ClickItem currentClickItem
    {
        get
        {
            return m_ClickItem;
        }
    }
    protected override void OnStart()
    {
        base.OnStart();
        bg.sprite = loadedSprite["comm/box/bg.png"];
        txt.sprite = loadedSprite["Level1/ringpopup/text.png"];
        onTable.GetComponent<Image>().sprite = loadedSprite["Level1/ringpopup/ontableBtn.png"];
        underBed.GetComponent<Image>().sprite = loadedSprite["Level1/ringpopup/underBed.png"];
    }
    protected override void OnShow()
    {
        base.OnShow();

    }

    public void OnClickOnTable()
    {
        // Clicks are ignored while the component is disabled. Making the button non-interactable
        // stops a second click from calling Close again during the close animation.
        if (enabled)
        {
            m_ClickItem = ClickItem.OnTable;
            onTable.interactable = false;
            Close();
        }
    }

    public void OnClickUnderBed()
    {
        if (enabled)
        {
            m_ClickItem = ClickItem.UnderBed;
            underBed.interactable = false;
            Close();
        }
    }
}
