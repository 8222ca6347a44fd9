/*
 * Requests a nonce for a fixed wallet address from the panel's ajax endpoint when the object
 * starts, and logs the outcome. On success it reads the body, looks through the response headers
 * for Set-Cookie, logs only whether a cookie value is present, then cuts the nonce out of the body
 * by quote position and logs it. The nonce and cookie are kept in local variables only, so nothing
 * outside the coroutine receives them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class testcoocke : MonoBehaviour
{
    void Start()
    {
        // Started by name, so renaming getNonce without changing this string makes Unity report
        // that the coroutine cannot be found.
        StartCoroutine("getNonce");
    }

    IEnumerator getNonce()
    {
       
        Debug.Log("---> start getNonce2");

        string Cookies = "";
        string url = GameConfig.Get().panelBaseURL + "inc/ajax.aspx?action=getnonce&wallet={wallet}";
        string nonce = "";
        // The {wallet} placeholder in the URL is replaced before the request is built. The using
        // block disposes the request after the result is handled.
        using (UnityWebRequest webRequest = UnityWebRequest.Get(url.Replace("{wallet}", "0x0123456789abcdef0123456789abcdef01234567")))
        {
            webRequest.SetRequestHeader("Cookie", "get Cookie");
            Debug.Log("---> start getNonce3");
            yield return webRequest.SendWebRequest();
            switch (webRequest.result)
            {
                case UnityWebRequest.Result.ConnectionError:
                case UnityWebRequest.Result.DataProcessingError:
                    Debug.LogError("---> : Error: " + webRequest.error);
                    break;
                case UnityWebRequest.Result.ProtocolError:
                    Debug.LogError("---> : HTTP Error: " + webRequest.error);
                    break;
                case UnityWebRequest.Result.Success:

                    nonce = webRequest.downloadHandler.text;
                    var headers = webRequest.GetResponseHeaders();
                    Cookies = webRequest.GetResponseHeader("Set-Cookie");
                    // If more than one header is named Set-Cookie, the last one seen wins.
                    foreach (KeyValuePair<string, string> dict in webRequest.GetResponseHeaders())
                    {
                        if(dict.Key == "Set-Cookie")
                        {
                            Cookies = dict.Value;
                        }
                        
                    }
                    Cookies = webRequest.GetRequestHeader("Set-Cookie");
                    Debug.Log("---> Cookie received:" + !string.IsNullOrEmpty(Cookies));
                    Debug.Log("---> nonce full response:" + nonce);
                     // Splits the body on double quotes and keeps piece 7, the text between the
                     // seventh and eighth quote. A body with fewer than seven quotes throws
                     // IndexOutOfRangeException, which ends the coroutine before the last log.
                     nonce = nonce.Split('"')[7];
                    Debug.Log("---> only nonce:" + nonce);
                    break;
            }
        }
    }
}
