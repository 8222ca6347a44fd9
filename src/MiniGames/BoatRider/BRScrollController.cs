using System.Collections.Generic;
using UnityEngine;

namespace MiniGames.BoatRider
{
    /// <summary>
    /// Scrolls the river toward the boat at speed: challenge pieces move back along z, and each one
    /// that falls behind is removed and a new random piece is added at the far end. The boat sets
    /// speed every frame from holdUpSpeed, which grows up to maxSpeed during a run.
    /// </summary>
    public class BRScrollController : MonoBehaviour
    {
        public float holdUpSpeed = 10f;
        public float maxSpeed = 30f;
        public float speed;

        public BRChallengeInfo[] challengePrefabs;
        public Transform challengesParent;
        public float challengeLength = 40f;
        public int challengesAhead = 4;
        public float firstChallengeZ = 20f;

        private readonly List<Transform> activeChallenges = new List<Transform>();
        private bool crashed;

        /// <summary>
        /// The first pieces are laid out here, because the boat switches this component off until
        /// the run starts.
        /// </summary>
        private void Awake()
        {
            if (challengesParent == null)
            {
                challengesParent = transform;
            }
            for (int i = 0; i < challengesAhead; i++)
            {
                AddChallenge(firstChallengeZ + i * challengeLength);
            }
        }

        private void OnEnable()
        {
            crashed = false;
        }

        private void Update()
        {
            if (crashed)
            {
                return;
            }

            float step = speed * Time.deltaTime;
            for (int i = activeChallenges.Count - 1; i >= 0; i--)
            {
                Transform challenge = activeChallenges[i];
                if (challenge == null)
                {
                    activeChallenges.RemoveAt(i);
                    continue;
                }
                challenge.position += Vector3.back * step;
                if (challenge.position.z < -challengeLength)
                {
                    activeChallenges.RemoveAt(i);
                    Destroy(challenge.gameObject);
                }
            }

            while (activeChallenges.Count < challengesAhead && challengePrefabs != null && challengePrefabs.Length > 0)
            {
                float lastZ = firstChallengeZ - challengeLength;
                for (int i = 0; i < activeChallenges.Count; i++)
                {
                    lastZ = Mathf.Max(lastZ, activeChallenges[i].position.z);
                }
                AddChallenge(lastZ + challengeLength);
            }
        }

        /// <summary>
        /// Stops the river at once; scrolling resumes when the boat switches this component on again
        /// after a revive.
        /// </summary>
        public void Crashed()
        {
            speed = 0;
            crashed = true;
        }

        private void AddChallenge(float z)
        {
            if (challengePrefabs == null || challengePrefabs.Length == 0)
            {
                return;
            }
            BRChallengeInfo prefab = challengePrefabs[Random.Range(0, challengePrefabs.Length)];
            if (prefab == null)
            {
                return;
            }
            Vector3 position = new Vector3(challengesParent.position.x, challengesParent.position.y, z);
            GameObject challenge = Instantiate(prefab.gameObject, position, Quaternion.identity, challengesParent);
            challenge.SetActive(true);
            activeChallenges.Add(challenge.transform);
        }
    }
}
