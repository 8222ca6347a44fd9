/*
 * When the shared power-up counter allows it, spawns one random power-up prefab at powerUpPoint in
 * Start, as a child of this object, and draws a red gizmo at that point.
 */
using UnityEngine;

namespace MiniGames.BoatRider
{
    public class BRChallengeInfo : MonoBehaviour
    {
        public Transform powerUpPoint;
        public GameObject[] allPowerUps;
        void Start()
        {
            if (!powerUpPoint)
            {
                return;
            }

            if (BRPowerUPCounterClass.CanSpawn())
            {
                // The integer overload excludes the upper bound: with 3 prefabs, the index is 0, 1
                // or 2.
                var index = Random.Range(0, allPowerUps.Length);
                // A null slot means that roll spawns nothing.
                if (allPowerUps[index])
                {
                    var instance = GameObject.Instantiate(allPowerUps[index], powerUpPoint.position, Quaternion.identity);
                    // As a child, the power-up moves with the challenge and is destroyed with it.
                    instance.transform.parent = transform;

                }

            }

        }

        void OnDrawGizmos()
        {
            if (powerUpPoint)
            {
                Gizmos.color = Color.red;
                Gizmos.DrawSphere(powerUpPoint.position,.5f);
            }
        }

    }
}
