using UnityEngine;

/// <summary>The builders of scene Level3 and the popups it opens.</summary>
public static class Level3Scene
{
    public static void Register()
    {
    }
}
