/*
 * Starts the Halloween quest when the local player enters this trigger. It saves
 * HolloweenGameStarted and asks the parent GraveYard to activate the current stage; server
 * instances destroy the object.
 */
using UnityEngine;

public class HalloweenStarter : MonoBehaviour
{

    // Start is called before the first frame update
    void Start()
    {
        if (GameConfig.Get().IsServer())
        {
            Destroy(this.gameObject);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (GameConfig.Get().IsServer())
        {
            return;
        }

        if (other.gameObject != ReferenceManager.Instance.playerMovments.gameObject)
        {
            return;
        }

        PlayerPrefs.SetInt("HolloweenGameStarted", 1);
        GetComponentInParent<GraveYard>().ActivateObjects();
        this.enabled = false;
    }
}
