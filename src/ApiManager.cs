/*
 * Singleton that sends one reward-saving GET request to the configured endpoint, with the given
 * access key as a bearer token. Awake sets Instance and OnDestroy clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class ApiManager : MonoBehaviour
{
    public static ApiManager Instance;
    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        Instance = null;
    }
    /// <summary>
    /// A coroutine, so it must be run with StartCoroutine. The reward in the query is a fixed
    /// value, and the response body is printed whatever the result.
    /// </summary>
    public IEnumerator SaveBalloonReward(string accesskey)
    {
        string url = GameConfig.Get().endPointBaseURL + "index.aspx?action=savereward&reward=" + 3.ToString();
        using (UnityWebRequest webRequest = UnityWebRequest.Get(url))
        {
            webRequest.SetRequestHeader("Authorization", "Bearer " + accesskey);
            yield return webRequest.SendWebRequest();
            print(webRequest.downloadHandler.text);
        }
    }

    




}
