using System;
using System.Collections;

/// <summary>
/// A story played over a page once its steps are done. StartStory preloads the story's assets and
/// then plays ShowAnim; a story with nothing to show completes at once. SpaPageStoryController is
/// level 5's story.
/// </summary>
public class StoryViewController : BaseView
{
    private Action m_OnComplete;

    public void StartStory(Action onComplete)
    {
        m_OnComplete = onComplete;
        StartCoroutine(PlayStory());
    }

    IEnumerator PlayStory()
    {
        StartPreLoad();
        while (!isPreloaded)
        {
            yield return null;
        }
        yield return StartCoroutine(ShowAnim());
    }

    public virtual IEnumerator ShowAnim()
    {
        if (m_OnComplete != null)
        {
            m_OnComplete();
        }
        yield break;
    }
}
