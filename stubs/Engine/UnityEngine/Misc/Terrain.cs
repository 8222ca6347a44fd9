// Stand-in for Unity's UnityEngine.Terrain (engine not available here): a component the game only finds and
// switches off; nothing is drawn.
namespace UnityEngine
{
    public sealed class Terrain : Behaviour { }
}
