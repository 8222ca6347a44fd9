using UnityEngine;

namespace UIs
{
    /// <summary>
    /// Animation holder of a screen. Referenced by MainMenuScreenView.ScreenAnimator; nothing calls it yet.
    /// </summary>
    public class ScreenAnimation : MonoBehaviour
    {
    }
}
