/*
 * Counts down while the player stands in the soup trigger, spawning short-lived skull copies. When
 * the countdown ends, it saves holloweenallSoupCreated and starts the ghost stage in the parent
 * GraveYard.
 */
using UnityEngine;

public class HalloweenSoupCreator : MonoBehaviour
{
    public float timeNeed;
    public bool found = true;
    float skullTimer = 0.5f;
    public GameObject smokeObject;
    public GameObject sampleSkull;

    // Start is called before the first frame update
    void Start()
    {
        if(GameConfig.Get().IsServer())
        {
            Destroy(this.gameObject);
        }
        GetComponent<AudioSource>().Play();
    }

    private void OnTriggerStay(Collider other)
    {
        // Unity also sends trigger callbacks to disabled components, so this check makes enabled
        // the switch that GraveYard turns on for the soup stage.
        if (!this.enabled)
        {
            return;
        }

        if (other.gameObject != ReferenceManager.Instance.playerMovments.gameObject)
        {
            return;
        }

        // found starts true, so no countdown runs while it stays true.
        if (found)
        {
            return;
        }

        timeNeed -= Time.deltaTime;
        skullTimer -= Time.deltaTime;

        // Every 0.5 s spent inside, a copy of sampleSkull appears under the same parent for 2 s; a
        // timeNeed of 3 spawns about six copies.
        if (skullTimer <= 0)
        {
            skullTimer = 0.5f;
            GameObject sample = Instantiate(sampleSkull, sampleSkull.transform.parent);
            sample.SetActive(true);
            Destroy(sample, 2);
        }

        if (timeNeed <= 0)
        {
            found = true;
            smokeObject.SetActive(true);
            PlayerPrefs.SetInt("holloweenallSoupCreated", 1);
            GetComponentInParent<GraveYard>().ActiveGhost();
            // Destroy is deferred to the end of the frame, so the lookup on the next line still
            // works.
            Destroy(this);
            GetComponent<AudioSource>().Play();
        }
    }
}
