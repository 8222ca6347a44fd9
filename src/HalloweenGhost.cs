/*
 * Makes a ghost that keeps turning toward the local player and blinks in and out at random
 * intervals; a server instance destroys the whole object.
 */
using System.Collections;
using UnityEngine;

public class HalloweenGhost : MonoBehaviour
{
    public Transform Player;
    public float speedRotation;
    public Vector2 fadeRange;
    public Vector2 fadeLenght;
    public Vector2 onTimeLenght;

    // Start is called before the first frame update

    void Start()
    {
        if (GameConfig.Get().IsServer())
        {
            Destroy(this.gameObject);
            return;
        }

        Player = ReferenceManager.Instance.playerMovments.transform;

        StartCoroutine(Fade());
    }

    IEnumerator Fade()
    {
        while(true)
        {
            // Each cycle: visible for a random time from fadeRange, hidden for one from
            // fadeLenght, then visible for one from onTimeLenght, followed by the next fadeRange
            // wait. Only the renderer on the first child is toggled.
            float timetosleep = Random.Range(fadeRange.x, fadeRange.y);
            yield return new WaitForSeconds(timetosleep);
            transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().enabled = false;

            float timetosleepFade = Random.Range(fadeLenght.x, fadeLenght.y);
            yield return new WaitForSeconds(timetosleepFade);
            transform.GetChild(0).GetComponent<SkinnedMeshRenderer>().enabled = true;

            float timetosleepOn = Random.Range(onTimeLenght.x, onTimeLenght.y);
            yield return new WaitForSeconds(timetosleepOn);
        }
    }

    // Update is called once per frame
    void Update()
    {
        var targetRotation = Quaternion.LookRotation(
           (Player.position - transform.position).normalized
       );

        // Turns at most speedRotation degrees per second; for example, 90 at 50 frames per second
        // is 1.8 degrees per frame. Only the rotation changes and the ghost does not move.
        transform.rotation = Quaternion.RotateTowards(
            transform.rotation,
            targetRotation,
            Time.deltaTime * speedRotation
        );
    }
}
