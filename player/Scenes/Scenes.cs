/// <summary>Registers every scene and popup prefab builder with the engine stand-in.</summary>
public static class Scenes
{
    public static void RegisterAll()
    {
        MainScenes.Register();
        Prefabs.Register();
        Level1Scene.Register();
        Level2Scene.Register();
        Level3Scene.Register();
        Level4Scene.Register();
        Level5Scene.Register();
    }
}
