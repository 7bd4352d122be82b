using UnityEngine;

namespace Host
{
    /// <summary>Registers every scene and Resources prefab of the game with the engine.</summary>
    public static class World
    {
        static bool _registered;

        public static void Register()
        {
            if (_registered) return;
            _registered = true;
            Layers.Configure();
            Engine.AddScene("Main", MainScene.Build);
            Engine.AddScene("Debug", MainScene.BuildDebug);
            Dialogs.Register();
            Shop.Register();
            GameScenes.Register();
            Units.Register();
            Assets.Register();
        }
    }
}
