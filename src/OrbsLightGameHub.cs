/*
 * Periodically shuffles a set of scene objects by rotating their positions and randomly switches
 * some on or off, moving the number of active objects toward a random target. Update drives both
 * steps on a timer: Shuffle first permutes the list and moves each object to the next one's
 * position, then the active count is compared with a target drawn from randomNumber. On mobile
 * platforms the whole GameObject is destroyed at start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Newtonsoft.Json;

public class OrbsLightGameHub : MonoBehaviour
{
    public List<GameObject> gameObjects;
    /// <summary>
    /// Seconds between shuffles; the timer resets to zero, so any overshoot past the interval is
    /// dropped.
    /// </summary>
    public float shuffleInterval = 1f; 
    private float shuffleTimer;

    /// <summary>
    /// x is the inclusive lower bound and y the exclusive upper bound of the target active count.
    /// </summary>
    public Vector2 randomNumber;

    void Start()
    {
        if (GameConfig.Get().IsMobilePlatform())
        {
            Destroy(gameObject);
        }
    }

    void Update()
    {

        shuffleTimer += Time.deltaTime;
        if (shuffleTimer >= shuffleInterval)
        {
           
            Shuffle();
            shuffleTimer = 0f;
            int cc = 0;
            for (int i = 0; i < gameObjects.Count; i++)
            {
                if (gameObjects[i].activeSelf)
                {
                    cc++;
                }
            }

            // The int overload of Random.Range excludes the upper bound, so (2, 5) yields 2, 3 or
            // 4.
            int ff = UnityEngine.Random.Range((int)randomNumber.x,(int) randomNumber.y);

            if (cc > ff)
            {
                int dd = cc - ff;
                // Each pass picks a random index and deactivates it only if it is active; picks
                // that land on inactive objects or repeat an index change nothing, so the count
                // can stay above the target. With cc = 5 and ff = 3, at most 2 objects are turned
                // off.
                for (int i = 0; i < dd; i++)
                {
                    int rr = UnityEngine.Random.Range(0, gameObjects.Count);
                    if (gameObjects[rr].activeSelf)
                    {
                        gameObjects[rr].SetActive(false);
                    }
                }
            }
            else if (cc < ff)
            {
                int dd = ff - cc;
                for (int i = 0; i < dd; i++)
                {
                    int rr = UnityEngine.Random.Range(0, gameObjects.Count);
                    if (gameObjects[rr].activeSelf == false)
                    {
                        gameObjects[rr].SetActive(true);
                    }
                }
            }
        }
    }

    void Shuffle()
    {
        for (int i = 0; i < gameObjects.Count; i++)
        {
            // Randomly swap positions
            GameObject temp = gameObjects[i];
            // Picking from i to the end gives a forward Fisher–Yates permutation of the list.
            int randomIndex = UnityEngine.Random.Range(i, gameObjects.Count);
            gameObjects[i] = gameObjects[randomIndex];
            gameObjects[randomIndex] = temp;
        }

        if (gameObjects.Count == 0)
        {
            return;
        }
        // Saved before the loop because object 0 is moved in the first iteration; with three
        // objects at P0, P1, P2, they end at P1, P2 and P0.
        Vector3 firstPosition = gameObjects[0].transform.position;
        for (int i = 0; i < gameObjects.Count; i++)
        {
            // Set each object's position to the next one in a cycle
            int next = (i + 1) % gameObjects.Count;
            gameObjects[i].transform.position = next == 0 ? firstPosition : gameObjects[next].transform.position;
        }
    }

}
