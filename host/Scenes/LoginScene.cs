// Scene "0-Login", composed from the game's classes with the objects and references its jobs read.
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static void BuildLogin()
        {
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        }
    }
}
