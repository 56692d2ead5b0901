using System;
using UnityEngine.UI;

/// <summary>
/// Yes/no question: Show sets the message; yes answers true, no answers false, then it closes.
/// </summary>
public class ConfirmPopUpController : BasePopUp
{
    /// <summary>
    /// The one made last by CreateAlert; it reads null once that popup is gone.
    /// </summary>
    public static ConfirmPopUpController instance;

    public Text txtInfo;

    private Action<bool> m_OnResult;

    public static ConfirmPopUpController CreateAlert()
    {
        instance = Show<ConfirmPopUpController>("ConfirmPopUp");
        return instance;
    }

    public void Show(string message, Action<bool> onResult)
    {
        txtInfo.text = message;
        m_OnResult = onResult;
    }

    public void OnClickYes()
    {
        Answer(true);
    }

    public void OnClickNo()
    {
        Answer(false);
    }

    void Answer(bool result)
    {
        if (m_OnResult != null)
        {
            m_OnResult(result);
        }
        Close();
    }
}
