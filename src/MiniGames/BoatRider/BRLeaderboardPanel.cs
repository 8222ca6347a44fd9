/*
 * On each enable, asks BRAPIManager for the leaderboard and copies the returned entries into UI
 * Text rows by index.
 */
using UnityEngine;
using System;

namespace MiniGames.BoatRider
{
    public class BRLeaderboardPanel : MonoBehaviour
    {
        [Serializable]
        public class BRLeaderBoardUserModel
        {
            public UnityEngine.UI.Text usernameTxt;
            public UnityEngine.UI.Text scoreTxt;

            public void SetData(BRLeaderBoardUserDataModel data)
            {
                this.usernameTxt.text = data.username;
                this.scoreTxt.text = data.score;
            }
        }

        [Serializable]
        public class BRLeaderBoardUserDataModel
        {
            public string username;
            public string score;
        }

        [SerializeField] BRLeaderboardPanel.BRLeaderBoardUserModel[] Users;

        private void OnEnable()
        {
            // Callback-based: rows change only when the manager invokes SetUsers.
            BRAPIManager.Instance.GetLeaderboard(this.SetUsers);
        }

        private void SetUsers(BRLeaderboardPanel.BRLeaderBoardUserDataModel[] users)
        {

            for (int i = 0; i < Users.Length; i++)
            {
                // Fewer entries than rows leaves the extra rows unchanged; surplus entries are
                // ignored.
                if (users.Length > i)
                {
                    Users[i].SetData(users[i]);
                }
            }

        }
    }
}
