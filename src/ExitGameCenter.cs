/*
 * Trigger at the game center exit, paired with EnterGameCenter: the server removes any leaving
 * player from the area, while a client reacts only to its own player by notifying GameCenterCode,
 * re-enabling the entrance trigger, possibly starting the tutorial, and disabling itself.
 */
using StarterAssets;
using UnityEngine;

public class ExitGameCenter : MonoBehaviour
{
    GameConfig _gameConfig;

    [SerializeField]
    GameObject EnterGameCenterDetector;
    void Awake()
    {
        _gameConfig = GameConfig.Get();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (_gameConfig.IsServer())
        {


            PlayerMovments playerMovments = other.GetComponent<PlayerMovments>();

            if (!playerMovments)
                return;

            GameCenterCode.Instance.RemovePlayerFromGameCenterArea_OnServer(playerMovments);

        }
        else
        {

          


            if (!other.GetComponent<PlayerMovments>())
                return;

            if (other.gameObject != ReferenceManager.Instance.playerMovments.gameObject)
                return;

            GameCenterCode.Instance.OnExitGameCenter_LocalPlayer();
            EnterGameCenterDetector.SetActive(true);

            // below ONLY once
            if (PlayerPrefs.GetInt(gamemanager.Instance.player_nickname + "TutorialPassed2") == 0)
            {
                StartCoroutine(TutorialManager.Instance.ShowTutorials());
                TutorialManager.Instance.SkipButton.SetActive(true);
            }

            // Disabled until EnterGameCenter re-enables it.
            gameObject.SetActive(false);
        }
    }
}
