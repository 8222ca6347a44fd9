// Scene "1-Game", composed from the game's classes with the objects and references its jobs read.
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static void BuildGame()
        {
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        }
    }
}
