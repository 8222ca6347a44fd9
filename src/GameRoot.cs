using UnityEngine;

/// <summary>
/// Marks the root object of a running mini-game; objects the game creates at run time are parented
/// under it (Parent), so removing the game removes them too. Parent is null when no game runs.
/// </summary>
public class GameRoot : MonoBehaviour
{
    private static GameRoot current;

    public static Transform Parent => current != null ? current.transform : null;

    private void Awake()
    {
        current = this;
    }

    private void OnDestroy()
    {
        if (current == this)
        {
            current = null;
        }
    }
}
