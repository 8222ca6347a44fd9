/*
 * Fills a fixed set of TextMeshPro leaderboard rows from an array of username and score strings,
 * matching by index.
 */
using UnityEngine;
using TMPro;
using System;

namespace MiniGames.BoatRider
{
    public class AE_LeaderboardPanel : MonoBehaviour
    {
        [Serializable]
        public class BRLeaderBoardUserModel
        {
            public TextMeshProUGUI usernameTxt;
            public TextMeshProUGUI scoreTxt;

            public void SetData(BRLeaderBoardUserDataModel data)
            {
                this.usernameTxt.text = data.username;
                // Score is a string and is shown as given.
                this.scoreTxt.text = data.score;
            }
        }

        [Serializable]
        public class BRLeaderBoardUserDataModel
        {
            public string username;
            public string score;
        }

        [SerializeField] AE_LeaderboardPanel.BRLeaderBoardUserModel[] Users;

        private void SetUsers(AE_LeaderboardPanel.BRLeaderBoardUserDataModel[] users)
        {

            for (int i = 0; i < Users.Length; i++)
            {
                // If there are fewer entries than rows, the extra rows keep their old text;
                // entries beyond the row count are ignored.
                if (users.Length > i)
                {
                    Users[i].SetData(users[i]);
                }
            }

        }
    }
}
