/*
 * Client-only trigger that advances the ZombieEvent tutorial when the local player enters, then
 * deactivates its own GameObject so it cannot fire again.
 */
using UnityEngine;

public class ZombieTutorialStarter : MonoBehaviour
{
    public ZombieEvent ZombieEvent;

    private void OnTriggerEnter(Collider other)
    {
        if (GameConfig.Get().IsServer())
            return;

        if (other.gameObject != ReferenceManager.Instance.playerMovments.gameObject)
            return;

        ZombieEvent.ShowNextTutorial();

        gameObject.SetActive(false);
    }
}
