// The scenes Unity would load from files, composed in code from the game's real classes (see each builder).
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        public const string Login = "0-Login";
        public const string Game = "1-Game";

        /// <summary>Registers the scenes under their names and build indexes, and the prefabs the game loads by path.</summary>
        public static void Register()
        {
            Engine.RegisterScene(Login, 0, BuildLogin);
            Engine.RegisterScene(Game, 1, BuildGame);
            RegisterGameHub();
            RegisterTowerDefence();
            RegisterPlayerPrefabs();
            RegisterPlaces();
            RegisterWorldPrefabs();
            RegisterBuilderPrefabs();
            RegisterBuilderPanelPrefabs();
            RegisterComponentsLogicA();
            RegisterLogicBPrefabs();
            RegisterComponentsMedia();
            RegisterContentPrefabs();
        }
    }
}
