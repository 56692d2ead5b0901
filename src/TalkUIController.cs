using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Dialogue bubbles of the left and right speaker with their voices. A line is text, or a picture
/// from StreamingAssets when it ends in ".png". A line with a voice stops the voice before it; a
/// line without one lets it play on.
/// </summary>
public class TalkUIController : MonoBehaviour
{
    public RectTransform leftBubble;
    public Text leftText;
    public Image leftPicture;
    public RectTransform rightBubble;
    public Text rightText;
    public Image rightPicture;
    public RectTransform btnNext;

    /// <summary>
    /// Run by the next button.
    /// </summary>
    public Action onNext;

    private string m_Voice;

    /// <summary>
    /// Shows content in the left bubble and plays voice (looped when loop is set); every caller
    /// passes null for onShown and onHidden.
    /// </summary>
    public void ShowLeft(string content, string voice = null, Action onShown = null, Action onHidden = null, bool loop = false)
    {
        Show(leftBubble, leftText, leftPicture, rightBubble, content, voice, loop);
    }

    public void ShowRight(string content, string voice = null, Action onShown = null, Action onHidden = null, bool loop = false)
    {
        Show(rightBubble, rightText, rightPicture, leftBubble, content, voice, loop);
    }

    void Show(RectTransform bubble, Text text, Image picture, RectTransform other, string content, string voice, bool loop)
    {
        other.gameObject.SetActive(false);

        if (content.EndsWith(".png"))
        {
            text.gameObject.SetActive(false);
            picture.gameObject.SetActive(true);
            StartCoroutine(PreLoadResourcesManager.Instance.LoadSprite(content, (sp) =>
            {
                picture.sprite = sp;
                picture.SetNativeSize();
            }));
        }
        else
        {
            picture.gameObject.SetActive(false);
            text.gameObject.SetActive(true);
            text.text = content;
        }

        bubble.gameObject.SetActive(true);
        bubble.DOKill();
        bubble.localScale = Vector3.zero;
        bubble.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);

        if (!string.IsNullOrEmpty(voice))
        {
            StopSound();
            m_Voice = voice;
            AudioManager.Instance.PlayMusic(voice, 1, loop);
        }
    }

    public void Hide()
    {
        leftBubble.gameObject.SetActive(false);
        rightBubble.gameObject.SetActive(false);
    }

    public void ShowNextBtn()
    {
        btnNext.gameObject.SetActive(true);
        btnNext.localScale = Vector3.zero;
        btnNext.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
    }

    /// <summary>
    /// The next button: it goes away and onNext runs.
    /// </summary>
    public void OnClickNext()
    {
        btnNext.gameObject.SetActive(false);
        StopSound();
        if (onNext != null)
        {
            onNext();
        }
    }

    /// <summary>
    /// Stops the voice of the line shown last.
    /// </summary>
    public void StopSound()
    {
        if (!string.IsNullOrEmpty(m_Voice))
        {
            AudioManager.Instance.StopMusicByPath(m_Voice);
            m_Voice = null;
        }
    }
}
