using UnityEngine;

/// <summary>
/// Publishes the most recently awakened instance statically and plays its fade-in or fade-out clip
/// on the attached Animation.
/// </summary>
public class ScenesBlackBlock : MonoBehaviour {

    public static ScenesBlackBlock Instance;

    void Awake()
    {
        Instance = this;
    }

    public void BalckIn()
    {
        GetComponent<Animation>().Play("ScenesBlackBlockIn");
    }
    public void BalckOut()
    {
        GetComponent<Animation>().Play("ScenesBlackBlockOut");
    }

}
