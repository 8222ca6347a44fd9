/*
 * Starts a wheel spin request when the local player's own character enters this trigger on a
 * client; server instances and other players are ignored.
 */
using StarterAssets;
using UnityEngine;

public class spinnerGameHubStarter : MonoBehaviour
{
    public SpinnerGameCenter master;

    private void OnTriggerEnter(Collider other)
    {
        if(GameConfig.Get().IsServer())
            return;
        if (other.GetComponent<PlayerMovments>()==null)
        {
            return;
        }

        if(other.gameObject!=ReferenceManager.Instance.playerMovments.gameObject)
            return;
        
        master.SendPrizeWheelSpinToServer();


    }
}
