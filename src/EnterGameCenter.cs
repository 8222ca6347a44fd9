/*
 * Trigger at the game center entrance: on the server it registers any entering player, and on a
 * client it reacts only to the local player by enabling the exit trigger, notifying GameCenterCode
 * and turning itself off, so the entrance and exit triggers alternate.
 */
using StarterAssets;
using UnityEngine;
using UnityEngine.SceneManagement;

public class EnterGameCenter : MonoBehaviour
{
    [SerializeField]
    GameObject ExitGameCenterDetector;

    GameConfig _gameConfig;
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

            GameCenterCode.Instance.AddPlayerToGameCenterArea_OnServer(playerMovments);
        }
        else
        {
            // Checked first because no local player may be spawned yet.
            if (ReferenceManager.Instance.playerMovments == null)
                return;

            if (!other.GetComponent<PlayerMovments>())
                return;

            if (other.gameObject != ReferenceManager.Instance.playerMovments.gameObject)
                    return;


            ExitGameCenterDetector.SetActive(true);

            GameCenterCode.Instance.OnEnterGameCenter_LocalPlayer();

            // Turned off so the entry logic cannot repeat until ExitGameCenter turns it back on.
            gameObject.SetActive(false);
        }
        
    }

   




}
