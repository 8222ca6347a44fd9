/*
 * On a client, the local player's movement object entering this trigger starts the tutorial
 * coroutine unless the nickname-keyed TutorialPassed2 flag is non-zero; a missing key reads as 0.
 */
using UnityEngine;

public class EnterNaturePark_Colider : MonoBehaviour
{
    private void Start() { }

    private void Update() { }

    private void OnTriggerEnter(Collider other)
    {
        if (GameConfig.Get() == null)
            return;

        if (GameConfig.Get().IsServer() == false)
        {
            if (!ReferenceManager.Instance.playerMovments)
                return;

            if (other.gameObject == ReferenceManager.Instance.playerMovments.gameObject &&
                PlayerPrefs.GetInt(gamemanager.Instance.player_nickname + "TutorialPassed2") == 0)
            {
                StartCoroutine(TutorialManager.Instance.ShowTutorials());
            }
        }
    }
}
