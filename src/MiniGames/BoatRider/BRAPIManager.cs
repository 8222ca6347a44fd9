/*
 * Lazily created singleton that persists across scene loads and holds the mini-game's server
 * calls. GetData is a coroutine: it sends a GET request and reports success together with either
 * the response body or the error text. It must be run with StartCoroutine. SampleGetDataFromServer
 * builds its URL from the configured panel base URL and ends early on any request error.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using System;
using MiniGames.BoatRider;

namespace MiniGames.BoatRider
{
    public class BRAPIManager : MonoBehaviour
    {
        private static BRAPIManager instance;
        /// <summary>
        /// The first access creates a new GameObject to carry the component.
        /// </summary>
        public static BRAPIManager Instance =>
            instance ?? (instance = CreateInstanceBinder());

        private static BRAPIManager CreateInstanceBinder()
        {
            // The static field is set here as well, so the ?? assignment in Instance writes the
            // same reference.
            instance = new GameObject("API Manager").AddComponent<BRAPIManager>();
            // Keeps the manager alive when scenes change.
            DontDestroyOnLoad(instance.gameObject);
            return instance;
        }

        #region OLD
        public void SendScore(int score)
        {
        }

        public void GetHighScore(Action<int> callback)
        {
        }

        public void SendBaba(int baba)
        {
        }

        public void GetDailyLimit(Action<string> callback)
        {
        }

        public void GetMessageEachXCoinToOneBaba(Action<string> callback)
        {
        }

        public void GetLeaderboard(Action<BRLeaderboardPanel.BRLeaderBoardUserDataModel[]> callback)
        {
        }

        private IEnumerator GetData(string url, Action<bool, string> callback)
        {
            // The using block disposes the request after the callback returns.
            using (UnityWebRequest webRequest = UnityWebRequest.Get(url))
            {
                yield return webRequest.SendWebRequest();
                switch (webRequest.result)
                {
                    case UnityWebRequest.Result.ConnectionError:
                    case UnityWebRequest.Result.DataProcessingError:
                    case UnityWebRequest.Result.ProtocolError:
                        // The error cases report false with the request's error message.
                        callback(false, webRequest.error);
                        break;
                    case UnityWebRequest.Result.Success:
                        // A successful request with an empty body is reported as false, with the
                        // empty text.
                        callback(
                            !string.IsNullOrEmpty(webRequest.downloadHandler.text),
                            webRequest.downloadHandler.text);
                        break;
                }
            }
        }

        private IEnumerator SampleGetDataFromServer()
        {
            // The relative path is appended directly, so the configured base URL needs its
            // trailing separator.
            string url = GameConfig.Get().panelBaseURL +
                         $"inc/ajax.aspx?action=skatetopten";
            using (UnityWebRequest webRequest = UnityWebRequest.Get(url))
            {
                yield return webRequest.SendWebRequest();
                switch (webRequest.result)
                {
                    case UnityWebRequest.Result.ConnectionError:
                    {
                        yield break;
                    }
                    case UnityWebRequest.Result.ProtocolError:
                    {
                        yield break;
                    }
                    case UnityWebRequest.Result.DataProcessingError:
                    {
                        yield break;
                    }
                    case UnityWebRequest.Result.Success:
                    {
                        var isSuccess = !string.IsNullOrEmpty(webRequest.downloadHandler.text);
                        break;
                    }
                }
            }
        }
        #endregion
    }
}
