using UnityEngine;

/// <summary>
/// SpriteFrameAnim for a SpriteRenderer: loops Frames on MainSprite while CanPlay is set.
/// </summary>
public class SpriteRenderFrameAnim : MonoBehaviour
{
    [Header("帧图片")]
    public Sprite[] Frames;

    [Header("每帧持续的时间")]
    public float FrameTime = 0.5f;

    public SpriteRenderer MainSprite;

    public bool CanPlay;//是否可以播放

    int CurrentFrameIndex;//当前帧的ID

    float PastTime = 0; //过去的时间

    void Start ()
    {
        if (!MainSprite)
        {
            MainSprite = GetComponent<SpriteRenderer>();
        }
    }

    void Update ()
    {
        if (CanPlay)
        {
            PastTime += Time.deltaTime;
            // Leftover time past FrameTime is dropped on reset, as in SpriteFrameAnim.
            if (PastTime > FrameTime)
            {
                // After the last frame it wraps to the first, looping.
                if (CurrentFrameIndex >= Frames.Length - 1)
                {
                    CurrentFrameIndex = 0;
                }
                else
                {
                    CurrentFrameIndex++;
                }
                PastTime = 0;
            }
            MainSprite.sprite = Frames[CurrentFrameIndex];
        }
        else
        {
            // Stopping rewinds, so the next play starts at frame 0.
            PastTime = 0;
            CurrentFrameIndex = 0;
        }
    }
}
