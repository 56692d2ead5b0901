using UnityEngine;

/// <summary>The builders of scene Level4 and the popups it opens.</summary>
public static class Level4Scene
{
    public static void Register()
    {
    }
}
