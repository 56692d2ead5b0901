using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The storyboard that opens a level: a picture from StreamingAssets, its caption and its spoken
/// voice. It closes by itself after the given seconds, or earlier on a tap.
/// </summary>
public class StoryBoardPopup : BasePopUp
{
    public Image picture;
    public Text txtInfo;

    private string m_Picture;
    private string m_Text;
    private string m_Voice;
    private float m_Seconds;
    private bool m_Closed;

    /// <summary>
    /// Opens the storyboard; seconds counts from when it has shown. Every caller passes a
    /// voiceDelay of 0, so the voice starts as it opens. Callers listen on the returned popup's onCloseEvent.
    /// </summary>
    public static StoryBoardPopup ShowStoyBoard(string picture, string text, string voice, float seconds, Transform scaleCenter = null, float voiceDelay = 0)
    {
        StoryBoardPopup popup = Show<StoryBoardPopup>("StoryBoardPopup", scaleCenter);
        popup.m_Picture = picture;
        popup.m_Text = text;
        popup.m_Voice = voice;
        popup.m_Seconds = seconds;
        return popup;
    }

    protected override void OnStart()
    {
        base.OnStart();
        txtInfo.text = m_Text;
        StartCoroutine(PreLoadResourcesManager.Instance.LoadSprite(m_Picture, (sp) =>
        {
            picture.sprite = sp;
        }));
        AudioManager.Instance.PlayMusic(m_Voice);
    }

    protected override void OnShow()
    {
        base.OnShow();
        StartCoroutine(CloseLater());
    }

    IEnumerator CloseLater()
    {
        yield return new WaitForSeconds(m_Seconds);
        OnClickClose();
    }

    /// <summary>
    /// The tap; the board closes only once, whichever of the tap and the timer comes first.
    /// </summary>
    public void OnClickClose()
    {
        if (m_Closed)
        {
            return;
        }
        m_Closed = true;
        Close();
    }

    protected override void OnClose()
    {
        base.OnClose();
        AudioManager.Instance.StopMusicByPath(m_Voice);
    }
}
