using System;

/// <summary>
/// The reward after a level. When it closes it runs callBack when one is set, else it returns to
/// the map.
/// </summary>
public class PresentPopupController : BasePopUp
{
    public Action callBack;

    protected override void OnClose()
    {
        base.OnClose();
        if (callBack != null)
        {
            callBack();
        }
        else
        {
            Loading.Create("MapPage");
        }
    }
}
