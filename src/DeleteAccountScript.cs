/*
 * Asks the server to delete the signed-in player's account and, on success, returns to the first
 * scene. It also shows and hides a confirmation popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class DeleteAccountScript : MonoBehaviour
{
    [SerializeField] GameObject deleteAccount_popup;

    public void DeleteAccount()
    {
        StartCoroutine(DeleteAccountRequest());
    }

IEnumerator DeleteAccountRequest()
    {
        // The request is a GET, authorized with the player's access key sent as a Bearer token.
        string url = GameConfig.Get().endPointBaseURL + "index.aspx?action=del_account";
        using (UnityWebRequest webRequest = UnityWebRequest.Get(url))
        {
            // Set the custom header
            webRequest.SetRequestHeader("Authorization", "Bearer "+PlayerData.Get().accesskey);

            // Send the request

            yield return webRequest.SendWebRequest();

            // Any error result ends the coroutine with no message and no scene change; only
            // Success loads build index 0.
            switch (webRequest.result)
            {
                case UnityWebRequest.Result.ConnectionError:
                case UnityWebRequest.Result.DataProcessingError:
                case UnityWebRequest.Result.ProtocolError:
                    yield break;
                case UnityWebRequest.Result.Success:
                    string responseText = webRequest.downloadHandler.text;
                    SceneManager.LoadScene(0);
                    break;
            }
        }
    }

    public void Open_DeleteAccountPopup(){
        deleteAccount_popup.SetActive(true);
    }    
        public void Close_DeleteAccountPopup(){
        deleteAccount_popup.SetActive(false);
    }
}
