using UnityEngine;

/// <summary>The builders of scene Level5 and the popups it opens.</summary>
public static class Level5Scene
{
    public static void Register()
    {
    }
}
