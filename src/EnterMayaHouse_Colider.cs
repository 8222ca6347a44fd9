using UnityEngine;

/// <summary>
/// Activates the exit detector when the local player steps on the plane; server instances ignore
/// it.
/// </summary>
public class EnterMayaHouse_Colider : MonoBehaviour
{
    public GameObject ExitDetector;

    // Trigger that is on small plane besice teleport button which allows to check if player wants to teleport or walk inside
    private void OnTriggerEnter(Collider other)
    {
        if (GameConfig.Get() == null)
            return;

        if (GameConfig.Get().IsServer() == false)
        {
            // No local player yet means there is nothing to compare against.
            if (!ReferenceManager.Instance.playerMovments)
                return;

            if (other.gameObject == ReferenceManager.Instance.playerMovments.gameObject)
            {
                ExitDetector.SetActive(true);
            }
        }
    }
}
