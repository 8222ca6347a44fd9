/*
 * The exit button calls the game controller's ExitGame; pressing Space triggers the reset button's
 * click handlers once.
 */
using UnityEngine;
using UnityEngine.UI;


namespace MiniGames.BoatRider
{
    public class BRGameOverPanel : MonoBehaviour
    {
        [SerializeField] private Button resetGameBtn;
        [SerializeField] private Button exitGameBtn;

        private void Awake()
        {
            this.exitGameBtn.onClick.AddListener(this.ExitGame);
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Space))
            {
                this.resetGameBtn.onClick.Invoke();
                // Disabling the component stops Update, so a later Space press cannot reset again
                // until it is re-enabled.
                enabled = false;
            }
        }

        private void ExitGame()
        {
            BRGameController.Instance.ExitGame();
        }
    }
}
