/*
 * Makes a draggable tool that spawns foam sprites wherever its drag point passes near the preset
 * grid points of a ScribbleCheckData, and can later wipe them away. Start hooks the SpriteDrag
 * events and caches the renderer whose sprite is swapped to used during a drag. Init must run
 * before any drag, because it creates the foam dictionary; Start calls it when checkData is
 * assigned. Foams are keyed by their point's coordinates, so each point holds at most one. Once
 * the covered share reaches addFoamCompleteRate, dragging stops, the tool is sent back, and
 * onComplete fires when the return tween reports. RemoveFoam and IsCleanOver read the same
 * dictionary for a cleaning step.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;
public class SpriteFoamTool : MonoBehaviour
{
    public Sprite used;
    public Transform foamPrefab;
    public Transform foamAddContainer;
    public float randomOffset = 0.25f;
    public float randomScale = 0.5f;
    public ScribbleCheckData checkData;
    public System.Action onComplete;
    public System.Action<float> onProgress;
    [Range(0, 1)]
    public float addFoamCompleteRate = 0.9f;
    public GameObject tip;
    public GameObject draggingTip;
    [Header("Sound Effect")]
    public string addFoamSoundPath;
    public string removeFoamSoundPath;
    public string startDragSoundPath;
    public string dragingToolSoundPath;
    public string startDragSoundTipPath;

    /// <summary>
    /// Grid points in foamAddContainer local space, compared against the drag point after
    /// InverseTransformPoint.
    /// </summary>
    private List<Vector2> foamZonePoints;
    /// <summary>
    /// Maps an "x-y" key built from a grid point's coordinates to the foam spawned there.
    /// </summary>
    private Dictionary<string, Transform> foamsDictionary;
    private bool m_isOver;
    private ScribbleCheckData m_checkData;
    private SpriteDrag m_Drager;
    private Sprite m_default;
    private SpriteRenderer m_render;
    private void Start()
    {
        m_Drager = GetComponent<SpriteDrag>();
        m_Drager.OnBeginDragAction += OnBeginDragAction;
        m_Drager.OnDragAction += OnDragAction;
        m_Drager.OnEndDragAction += OnEndDragAction;
        m_Drager.OnTweenBackAction += OnTweenBackAction;

        // The sprite swapped during drags is the one on dragTarget if that is set, otherwise the
        // one on this object.
        if (m_Drager.dragTarget)
        {
            m_render = m_Drager.dragTarget.GetComponent<SpriteRenderer>();
        }
        else
        {
            m_render = transform.GetComponent<SpriteRenderer>();
        }

        m_default = m_render.sprite;
        if (checkData)
        {
            Init(checkData);
        }
    }

    /// <summary>
    /// onComplete is raised only after AddFoam has set m_isOver, so it waits for the tool to finish
    /// returning; the sprite is reset on every return.
    /// </summary>
    private void OnTweenBackAction(SpriteDrag obj)
    {
        if (m_isOver && onComplete != null)
        {
            onComplete();
        }
        m_render.sprite = m_default;
    }

    /// <summary>
    /// Starts a fresh dictionary and re-enables dragging, so a new ScribbleCheckData can be covered
    /// from zero.
    /// </summary>
    public void Init(ScribbleCheckData data)
    {
        m_checkData = data;
        foamZonePoints = m_checkData.checkPoints;
        foamsDictionary = new Dictionary<string, Transform>();
        m_isOver = false;
        m_Drager.canDrag = true;
    }


    private void OnBeginDragAction(SpriteDrag obj)
    {
        if (!string.IsNullOrEmpty(startDragSoundPath))
        {
            AudioManager.Instance.PlaySoundEffect(startDragSoundPath);
        }
        if (!string.IsNullOrEmpty(dragingToolSoundPath))
        {
            // The drag loop sound is stopped again in OnEndDragAction and on completion in
            // AddFoam.
            AudioManager.Instance.PlayMusic(dragingToolSoundPath, 1, true, true);
        }
        if (!string.IsNullOrEmpty(startDragSoundTipPath))
        {
            AudioManager.Instance.PlayMusic(startDragSoundTipPath, 1, false, false);
        }

        if (used)
        {
            m_render.sprite = used;
        }
        if (tip)
        {
            tip.SetActive(false);
        }
        if (draggingTip)
        {
            draggingTip.SetActive(true);
        }
    }
    private void OnDragAction(SpriteDrag obj)
    {
        if (m_isOver == false)
        {
            // An explicit triggerPos takes precedence over the dragged object as the point that
            // lays foam.
            Transform trigger = obj.triggerPos ? obj.triggerPos : obj.dragTarget;
            AddFoam(trigger.position);
        }
    }
    private void OnEndDragAction(SpriteDrag obj)
    {
        if (!string.IsNullOrEmpty(dragingToolSoundPath))
        {
            AudioManager.Instance.StopMusicByPath(dragingToolSoundPath);
        }
        m_render.sprite = m_default;
        if (draggingTip)
        {
            draggingTip.SetActive(false);
        }
    }

    private void AddFoam(Vector3 worldPos)
    {
        // Without a container, nothing is added and no progress is reported.
        if (foamAddContainer == null)
        {
            return;
        }
        Vector2 point = foamAddContainer.InverseTransformPoint(worldPos);
        if (!m_isOver)
        {
            for (int i = 0; i < foamZonePoints.Count; i++)
            {
                Vector2 foam = foamZonePoints[i];
                string key = foam.x + "-" + foam.y;
                // The hit radius is gridSize.x * 0.01 local units; for example, gridSize.x = 50
                // gives 0.5.
                if (!foamsDictionary.ContainsKey(key) && Vector2.Distance(point, foam) < m_checkData.gridSize.x * 0.01f)
                {
                    Transform f = Instantiate(foamPrefab);
                    f.parent = foamAddContainer;
                    f.localScale = Vector3.zero;
                    // Each new foam gets a z 0.01 more negative per existing child than the ones
                    // before, and a random jitter of up to randomOffset on x and y.
                    f.localPosition = new Vector3(
                        foam.x + Random.Range(-randomOffset, randomOffset),
                        foam.y + Random.Range(-randomOffset, randomOffset),
                        -foamAddContainer.childCount * 0.01f);
                    // Grows from zero to the prefab's x scale plus or minus up to randomScale,
                    // applied uniformly over 0.3 s.
                    f.DOScale(foamPrefab.localScale.x + Random.Range(-randomScale, randomScale), 0.3f);
                    foamsDictionary[key] = f;

                    if (!string.IsNullOrEmpty(addFoamSoundPath))
                    {
                        AudioManager.Instance.PlaySoundEffect(addFoamSoundPath);
                    }
                    // For example, with 20 points and a rate of 0.9, the 18th foam gives 18/20 =
                    // 0.9 and ends the tool.
                    var pro = foamsDictionary.Count / (float)m_checkData.checkPoints.Count;
                    if (pro >= addFoamCompleteRate)
                    {
                        if (!string.IsNullOrEmpty(dragingToolSoundPath))
                        {
                            AudioManager.Instance.StopMusicByPath(dragingToolSoundPath);
                        }
                        m_Drager.canDrag = false;
                        m_Drager.transform.localScale = Vector3.one;
                        m_isOver = true;
                        m_render.sprite = m_default;
                        if (draggingTip)
                        {
                            draggingTip.SetActive(false);
                        }
                        m_Drager.BackPosition();
                        // Returning here skips the progress report for the frame that completes.
                        return;
                    }
                }
            }
        }

        if (onProgress != null)
        {
            // Shifting by (1 - rate) makes the threshold read as 1.0: 18/20 + 0.1 = 1.0, while
            // 10/20 + 0.1 = 0.6.
            onProgress(foamsDictionary.Count / (float)m_checkData.checkPoints.Count + (1 - addFoamCompleteRate));
        }
    }

    /// <summary>
    /// Removes every existing foam within radius (local units) of the point and reports cleaning
    /// progress as the share of points without foam. For example, 9 foams left of 20 reports 1 -
    /// 9/20 = 0.55. Requires Init and a container.
    /// </summary>
    public void RemoveFoam(Vector3 worldPos, float radius)
    {
        Vector2 point = foamAddContainer.InverseTransformPoint(worldPos);
        for (int i = 0; i < foamZonePoints.Count; i++)
        {
            Vector2 foam = foamZonePoints[i];
            string key = foam.x + "-" + foam.y;
            if (foamsDictionary.ContainsKey(key) && Vector2.Distance(point, foam) < radius)
            {
                RemoveFoarmAnim(foamsDictionary[key]);
                foamsDictionary.Remove(key);
            }
        }
        if (onProgress != null)
        {
            onProgress(1 - (float)foamsDictionary.Count / foamZonePoints.Count);
        }
    }
    private void RemoveFoarmAnim(Transform foam)
    {
        if (!string.IsNullOrEmpty(removeFoamSoundPath))
        {
            AudioManager.Instance.PlaySoundEffect(removeFoamSoundPath);
        }
        // The foam shrinks over 0.25 s before it is destroyed; its dictionary entry is removed at
        // once by the caller.
        foam.DOScale(0, 0.25f).OnComplete(delegate
        {
            Destroy(foam.gameObject);
        });
    }

    /// <summary>
    /// True when no foam remains, including before any foam has been added.
    /// </summary>
    public bool IsCleanOver()
    {
        return foamsDictionary.Count == 0;
    }

}
