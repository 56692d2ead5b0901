using UnityEngine;

/// <summary>The builders of scene Level2 and the popups it opens.</summary>
public static class Level2Scene
{
    public static void Register()
    {
    }
}
