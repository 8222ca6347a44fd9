/*
 * In Start, requests two server messages whose callbacks write into Text fields. It also wires the
 * exit button and shows the current mini-game's high score.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MiniGames.BoatRider
{
    public class BRStartGamePanel : MonoBehaviour
    {

        [SerializeField] private Text eachXCoinToOneBabaMessageTxt;
        [SerializeField] private Text dailyLimitMessageTxt;
        [SerializeField] private Button playGameBtn;
        [SerializeField] private Button practiceBtn;
        [SerializeField] private Button exitGameBtn;
        [SerializeField] private Text highScoreTxt;

        [SerializeField] private string highScoreTitle;

        void Start()
        {
            BRAPIManager.Instance.GetMessageEachXCoinToOneBaba(this.SetEachXCoinToOneBabaMessage);
            BRAPIManager.Instance.GetDailyLimit(this.SetDailyLimitMessage);
            this.exitGameBtn.onClick.AddListener(this.ExitGame);
            // Needs GameCenterCode.Instance.CurrentMiniGame set before Start; the label prefix is
            // fixed here.
            this.highScoreTxt.text = "HighScore : " + GameCenterCode.Instance.CurrentMiniGame.ReturnMyHighestScore().ToString();
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Space))
            {
            }
        }

        private void SetEachXCoinToOneBabaMessage(string message)
        {
            // Runs only when BRAPIManager invokes the callback; until then the text keeps its
            // inspector value.
            this.eachXCoinToOneBabaMessageTxt.text = message;
        }

        private void SetDailyLimitMessage(string message)
        {
            this.dailyLimitMessageTxt.text = message;
        }

        private void ExitGame()
        {
            BRGameController.Instance.ExitGame();
        }
    }
}
