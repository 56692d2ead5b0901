/*
 * Drives the level map: nodes under roadLvs are the levels in order, child i being level i + 1,
 * and a sign marks the current level. Awake sets each node's unlocked or gray look, and Init marks
 * the current node and holds back a newly unlocked one. ShowAnim then pops the nodes in and
 * reveals that node. A click on a level node walks the sign along the path node by node, saves the
 * new level and loads its scene.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class MapPageViewController : MonoBehaviour
{
    public Transform container;
    public Transform langan;
    public Transform roadLvs;
    public Sprite mapStatusGray;
    public Sprite mapStatusUnlocked;
    public Sprite mapStatusCurrent;
    public Sprite mapStatusClick;

    public Transform sign;
    public Transform Corner;

    /// <summary>
    /// Set when the previous scene passed a newly unlocked map through shared data;
    /// m_CurrentUnlockMap then holds its 1-based level.
    /// </summary>
    private bool m_HaveUnlockMap;
    private int m_CurrentUnlockMap;

    int m_CurrentLv;
    int m_NextLv;

    List<Transform> m_PathNodes = new List<Transform>();

    private void Awake()
    {
        for (int i = 0; i < roadLvs.childCount; i++)
        {
            Transform t = roadLvs.GetChild(i);
            // All nodes start at scale zero so ShowAnim can pop them in one by one.
            t.localScale = Vector3.zero;
        }

        int count = UnlockManager.instance.GetUnlockMapLevel();

        // The first count nodes are unlocked and get clickable colliders; the rest are only given
        // the gray sprite.
        for (int i = 0; i < count; i++)
        {
            Transform t = roadLvs.GetChild(i);
            t.GetComponent<SpriteRenderer>().sprite = mapStatusUnlocked;
            t.GetComponent<Collider2D>().enabled = true;
        }

        for (int i = count; i < roadLvs.childCount; i++)
        {
            roadLvs.GetChild(i).GetComponent<SpriteRenderer>().sprite = mapStatusGray;
        }

        sign.localScale = Vector3.zero;
        m_CurrentLv = UnlockManager.currentLv;
        // Levels are 1-based, so level 3 uses child 2; the 0.2 x offset puts the sign beside the
        // node, matching the offset used while moving.
        sign.position = roadLvs.GetChild(m_CurrentLv - 1).position + new Vector3(0.2f, 0f, 0);
        StartCoroutine(langanAnim());
    }

    IEnumerator langanAnim()
    {
        while(true)
        {
            yield return new WaitForSeconds(3);
            // Every 3 seconds the object rotates to 30 degrees in 0.5 s, then back to 0 after a 1
            // s delay.
            langan.DOLocalRotate(new Vector3(0,0,30),0.5f).OnComplete(()=>
            {
                langan.DOLocalRotate(new Vector3(0,0,0),0.5f).SetDelay(1);
            });
        }
    }

    public void Init()
    {
        roadLvs.GetChild(UnlockManager.currentLv - 1).GetComponent<SpriteRenderer>().sprite = mapStatusCurrent;
        if (BasePageManager.sharedData.ContainsKey("UnlockedMap"))
        {
            m_CurrentUnlockMap = (int) BasePageManager.sharedData["UnlockedMap"];
            // The key is removed once read, so the unlock effect plays only on this visit to the
            // map.
            BasePageManager.sharedData.Remove("UnlockedMap");
            m_HaveUnlockMap = true;
            Transform t = roadLvs.GetChild(m_CurrentUnlockMap - 1);
            // The new node is shown gray and unclickable until ShowAnim reveals it.
            t.GetComponent<SpriteRenderer>().sprite = mapStatusGray;
            t.GetComponent<Collider2D>().enabled = false;
        }
    }

    public IEnumerator ShowAnim()
    {
        for (int i = 0; i < roadLvs.childCount; i++)
        {
            Transform t = roadLvs.GetChild(i);
            // Each scale tween starts 0.1 s after the previous one, so the pops overlap in a wave.
            t.DOScale(1f, 0.5f).SetEase(Ease.OutBack);            
            yield return new WaitForSeconds(0.1f);
        }

        if (m_HaveUnlockMap)
        {
            Transform t = roadLvs.GetChild(m_CurrentUnlockMap - 1);
            t.GetComponent<SpriteRenderer>().sprite = mapStatusUnlocked;
            t.GetComponent<Collider2D>().enabled = true;

            MapPageManager.Instance.togetherParticle.transform.position = t.GetChild(0).position;
            MapPageManager.Instance.togetherParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
        }

        AudioManager.Instance.PlaySoundEffect("UI/show");
        sign.DOScale(1f, 0.4f).SetEase(Ease.OutBack);
    }

    private void OnClick(SpriteLayerInputManager.TouchEvent evt)
    {
        if (evt.pressObject.name.Equals("Shop"))
        {
            AudioManager.Instance.PlaySoundEffect("UI/button36");
            BasePopUp.Show<IapPopUp>("IapPopUp");
            evt.pressObject.transform.DOShakeScale(1, 0.2f);
            return;
        }
        
        if (evt.pressObject.name.Equals("Cloud"))
        {
            evt.pressObject.GetComponent<MoveObjInScreen>().Tile();
            return;
        }
        
        BlockLayer.Show("BlockLayer2");
        AudioManager.Instance.PlaySoundEffect("UI/hd_fx_sys_itemplus");
        // Level nodes are named with one leading character followed by the level number;
        // everything after the first character is parsed, so a name ending in 12 after that
        // character gives 12.
        m_NextLv = int.Parse(evt.pointerOnObject.name.Substring(1));
        MapPageManager.Instance.togetherParticle.transform.position = evt.pointerOnObject.transform.GetChild(0).position;
        MapPageManager.Instance.togetherParticle.Play();
        Sequence s = DOTween.Sequence();
        Vector3 normalPoint = new Vector3(1, 1, 1);
        float increment = 0.13f;
        float time = 0.5f;
        // Squash and stretch: x 1.13 and y 0.87 for 0.125 s, then x 0.87 and y 1.13 for 0.125 s,
        // then back to 1 over about 0.167 s.
        s.Append(evt.pointerOnObject.transform.DOScale(new Vector3(normalPoint.x + increment, normalPoint.y - increment, 1), time / 4));
        s.Append(evt.pointerOnObject.transform.DOScale(new Vector3(normalPoint.x - increment, normalPoint.y + increment, 1), time / 4));
        s.Append(evt.pointerOnObject.transform.DOScale(new Vector3(normalPoint.x, normalPoint.y, 1), time / 3));
        s.Play();
        if (m_NextLv == m_CurrentLv)
        {
            roadLvs.GetChild(m_NextLv - 1).GetComponent<SpriteRenderer>().sprite = mapStatusClick;
            LoadNextLv();
        }
        else
        {
            m_PathNodes.Clear();
            // The path excludes the current node and includes the target; going from 2 to 5 walks
            // levels 3, 4 and 5, and from 5 to 2 walks 4, 3 and 2.
            if (m_CurrentLv < m_NextLv)
            {
                for (int i = m_CurrentLv + 1; i <= m_NextLv; i++)
                {
                    Transform t = roadLvs.GetChild(i - 1);
                    m_PathNodes.Add(t);
                }
            }
            else
            {
                for(int i=m_CurrentLv-1;i>=m_NextLv;i--)
                {
                    Transform t = roadLvs.GetChild(i - 1);
                    m_PathNodes.Add(t);
                }
            }

            roadLvs.GetChild(m_CurrentLv - 1).GetComponent<SpriteRenderer>().sprite = mapStatusUnlocked;
            StartCoroutine(Move());
        }
    }

    IEnumerator Move()
    {
        if (m_PathNodes.Count > 0)
        {
            Transform node = m_PathNodes[0];
            m_PathNodes.RemoveAt(0);
            // Stops any tween still running on the sign, such as its scale-in, before starting the
            // next hop.
            sign.DOKill();
            // Each hop takes 0.5 s at constant speed; the coroutine starts itself again for the
            // next node once the hop completes.
            yield return sign.DOMove(node.position + new Vector3(0.2f, 0f, 0), 0.5f).SetEase(Ease.Linear).WaitForCompletion();

            StartCoroutine(Move());
        }
        else
        {
            // The current level only changes after the last hop.
            m_CurrentLv = m_NextLv;
            roadLvs.GetChild(m_NextLv - 1).GetComponent<SpriteRenderer>().sprite = mapStatusClick;
            LoadNextLv();
        }
    }

    void LoadNextLv()
    {
        // Levels 2 to 6 load the scene of the same number; any other value loads Level1.
        string levelName = "Level1";

        if (m_NextLv == 2)
        {
            levelName = "Level2";
        }
        else if (m_NextLv == 3)
        {
            levelName = "Level3";
        }
        else if (m_NextLv == 4)
        {
            levelName = "Level4";
        }
        else if (m_NextLv == 5)
        {
            levelName = "Level5";
        }
        else if (m_NextLv == 6)
        {
            levelName = "Level6";
        }
        UnlockManager.currentLv = m_NextLv;
        UnlockManager.instance.SaveCurrentlv();
        // The map zooms to 1.15 over 3 seconds before the loading screen for the chosen level is
        // created.
        container.DOScale(1.15f, 3).OnComplete(() =>
        {
            Loading.isLaunchLoading = false;
            Loading.Create(levelName, 1f);
        });
    }
}
