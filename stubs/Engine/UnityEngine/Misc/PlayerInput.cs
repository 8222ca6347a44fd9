// Stand-in for the Input System package's UnityEngine.InputSystem.PlayerInput (not available here): the game only
// switches it on and off; keys reach the game through the Input stand-in.
namespace UnityEngine.InputSystem
{
    public class PlayerInput : MonoBehaviour { }
}
