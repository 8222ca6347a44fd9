using UnityEngine;
using UnityEngine.UI;

namespace MiniGames.BoatRider
{
    /// <summary>
    /// Runs one Boat Rider session at an arcade console: starts a scored or practice run, shows the
    /// end panel when the boat crashes and sends a scored run's result to the game server, and
    /// returns the player to the console on exit.
    /// </summary>
    public class BRGameController : MonoBehaviour
    {
        public static BRGameController Instance;

        public BRBoatControllers currentBoat;
        public GameObject startPanel;
        public GameObject gameOverPanel;
        public Text scoreText;
        public Text babaText;

        /// <summary>
        /// Practice runs are played the same way but never sent to the server.
        /// </summary>
        public bool isPractice;

        private float runStartTime;
        private bool resultSent;

        private void Awake()
        {
            Instance = this;
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        public void PlayGame()
        {
            StartRun(false);
        }

        public void PracticeGame()
        {
            StartRun(true);
        }

        private void StartRun(bool practice)
        {
            isPractice = practice;
            resultSent = false;
            runStartTime = Time.time;
            if (startPanel)
            {
                startPanel.SetActive(false);
            }
            if (gameOverPanel)
            {
                gameOverPanel.SetActive(false);
            }
            if (currentBoat)
            {
                currentBoat.StartTheGame();
            }
        }

        /// <summary>
        /// Shows the panel named by panelName ("Over" is the game-over panel) with the run's coins
        /// and Baba$. Reaching the game-over panel ends a scored run, whose result is sent once.
        /// </summary>
        public void EnableDisableEndPanel(string panelName, int score, int baba)
        {
            bool isOver = panelName == "Over";
            if (gameOverPanel)
            {
                gameOverPanel.SetActive(isOver);
            }
            if (scoreText)
            {
                scoreText.text = score.ToString();
            }
            if (babaText)
            {
                babaText.text = baba.ToString();
            }
            if (isOver)
            {
                SendResult(score, baba);
            }
        }

        /// <summary>
        /// The result goes out as Baba$, coins and the run's length in whole seconds, under the
        /// mini-game's device code.
        /// </summary>
        private void SendResult(int score, int baba)
        {
            if (isPractice || resultSent || PlayerFeaturesManager.Instance == null)
            {
                return;
            }
            resultSent = true;

            int deviceCode = 21;
            if (GameCenterCode.Instance != null && GameCenterCode.Instance.CurrentMiniGame != null)
            {
                deviceCode = GameCenterCode.Instance.CurrentMiniGame.deviceCode;
            }
            string time = ((int)(Time.time - runStartTime)).ToString();
            PlayerFeaturesManager.Instance.ConfirmMiniGameEndOnServer(baba, score, time, deviceCode);
        }

        /// <summary>
        /// Builds the mini-game again at the same console for a new run.
        /// </summary>
        public void RestartGame()
        {
            Time.timeScale = 1;
            if (GameCenterCode.Instance != null && GameCenterCode.Instance.playinArcadeConsole != null)
            {
                GameCenterCode.Instance.playinArcadeConsole.ReCreateMyMiniGame();
            }
        }

        /// <summary>
        /// Back to the arcade console, which restores the player and removes the mini-game. Without
        /// a console the mini-game only removes itself.
        /// </summary>
        public void ExitGame()
        {
            Time.timeScale = 1;
            if (GameCenterCode.Instance != null && GameCenterCode.Instance.playinArcadeConsole != null)
            {
                GameCenterCode.Instance.playinArcadeConsole.ComeBackFromArcadeConsoleGame_InClient();
                return;
            }
            MiniGame miniGame = GetComponentInParent<MiniGame>();
            Destroy(miniGame != null ? miniGame.gameObject : gameObject);
        }
    }
}
