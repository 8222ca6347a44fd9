/*
 * Collectible skull, hidden until ActivateSkull shows it. The local player must stay inside its
 * trigger for timeNeed seconds; collecting it records it in PlayerPrefs, increments a running
 * total, plays the parent's audio, notifies the parent GraveYard and destroys the skull. Server
 * builds and skulls already collected destroy themselves in Awake.
 */
using UnityEngine;
public class SkullHolloween : MonoBehaviour
{
    public int mySkullNumber;
    public bool found;
    public float timeNeed = 3;
    private void Awake()
    {
        if(GameConfig.Get().IsServer())
        {
            Destroy(gameObject);
        }
        GetComponent<BoxCollider>().enabled = false;
        GetComponent<MeshRenderer>().enabled = false;
        if (PlayerPrefs.GetInt("SkullHolloweend"+mySkullNumber.ToString()) == 1)
        {
            Destroy(gameObject);
        }
    }

    public void ActivateSkull()
    {
        GetComponent<BoxCollider>().enabled = true;
        GetComponent<MeshRenderer>().enabled = true;
    }

    private void OnTriggerStay(Collider other)
    {
        if (found)
        {
            return;
        }
        // Only the local player's object counts down the timer.
        if(other.gameObject != ReferenceManager.Instance.playerMovments.gameObject)
        {
            return;
        }
        timeNeed -= Time.deltaTime;
        if (timeNeed <= 0)
        {
            found = true;
            PlayerPrefs.SetInt("SkullHolloweend" + mySkullNumber.ToString(),1);
            PlayerPrefs.SetInt("TotalSkullHolloweend", PlayerPrefs.GetInt("TotalSkullHolloweend") + 1);
            transform.parent.GetComponent<AudioSource>().Play();
            GetComponentInParent<GraveYard>().CheckFoundAllSkulles();
            Destroy(gameObject);
        }
    }
    private void OnTriggerEnter(Collider other)
    {
        // Any collider entering resets the countdown to 3 seconds, so leaving and coming back
        // starts over.
        timeNeed = 3;
    }
}
