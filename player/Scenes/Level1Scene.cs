using UnityEngine;

/// <summary>The builders of scene Level1 and the popups it opens.</summary>
public static class Level1Scene
{
    public static void Register()
    {
    }
}
