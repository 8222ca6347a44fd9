using StarterAssets;
using UnityEngine;

/// <summary>
/// Draws the path from the local player to the destination with its line while a destination is set;
/// PlayerMovments.ShowPathToLocation and ShowPathToLand set it, pathDisable clears it.
/// </summary>
public class NavmeshPathDraw : MonoBehaviour
{
    public Transform destination;
    public LineRenderer line;

    private void Update()
    {
        PlayerMovments player = ReferenceManager.Instance != null ? ReferenceManager.Instance.playerMovments : null;
        if (destination == null || player == null)
        {
            line.positionCount = 0;
            return;
        }

        line.positionCount = 2;
        line.SetPosition(0, player.transform.position);
        line.SetPosition(1, destination.position);
    }
}
