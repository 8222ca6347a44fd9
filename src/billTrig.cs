/*
 * Turns the parent GameObject into a billboard on clients. While something stays inside this
 * trigger, the billboard refreshes its image and product details from a panel endpoint. Start
 * builds the request URL from the parent's billBoardDetail assetID. A polling coroutine then
 * checks billActive on each interval and starts a download when it is set. The download writes
 * quote-split fields into billBoardDetail and loads a texture onto the parent's Renderer.
 * OnTriggerEnter also sends a single audio request.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using Mirror;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;



public class billTrig : MonoBehaviour
{

    float getBillboardInterval = 3f;

    string MediaUrl;
    /// <summary>
    /// Holds the last response body that was applied, so identical responses are skipped.
    /// </summary>
    string lastRequestData = "";

    GameObject myBillboard;
    AudioClip myClip;
    bool billActive = false;
    bool isMusicRun = false;
    // Start is called before the first frame update
    void Start()
    {
        this.MediaUrl = GameConfig.Get().panelBaseURL + "inc/ajax.aspx?action=getBillboardDetails&assetid={assetid}";

        if(GameConfig.Get().IsServer()){
            // Destroy(this) removes only this component on the server, not the billboard itself.
            Destroy(this);
        }else{
            this.myBillboard = this.gameObject.transform.parent.gameObject;

            // The random r value is chosen once here, so every poll from this instance reuses the
            // same URL.
            this.MediaUrl = this.MediaUrl.Replace("{assetid}", this.myBillboard.GetComponent<billBoardDetail>().assetID) + "&r=" + Random.Range(1,10000000).ToString();
            StartCoroutine("getBillboardDetail");
        }
    }

    void OnTriggerEnter(Collider other)
    {

        // The audio request is sent only on the first entry during this component's lifetime.
        if( !isMusicRun){
            isMusicRun = true;
            StartCoroutine(myGetAudioClip());
        }

        // Any collider counts. The shorter interval applies to the next wait, because a wait
        // already running keeps its length.
        this.getBillboardInterval = 2f;
        billActive = true;
	}

    IEnumerator myGetAudioClip(){
        string url = GameConfig.Get().panelBaseURL + "uploaded/music/strike_Music_piano.aac";
        using (UnityWebRequest www = UnityWebRequestMultimedia.GetAudioClip(url, AudioType.ACC))
        {
            yield return www.SendWebRequest();
        }
    }
    

    void OnTriggerExit(Collider other){
        this.billActive = false;
	}

    IEnumerator getBillboardDetail()
    {
        while (true)
        {
            yield return new WaitForSeconds(this.getBillboardInterval);

            if( this.billActive){
                // Example: entering at t=1 while the first 3 second wait is running fetches at
                // t=3. Polling then repeats every 15 seconds while billActive stays true, and
                // leaving does not reset the interval.
                this.getBillboardInterval = 15f;
                StartCoroutine(DownloadImage(this.MediaUrl));
            }
        }
    }

    IEnumerator DownloadImage(string MediaUrl)
    {
        string RequestData = "";
        using (UnityWebRequest webRequest = UnityWebRequest.Get(MediaUrl))
        {
            yield return webRequest.SendWebRequest();
            switch (webRequest.result)
            {
                case UnityWebRequest.Result.Success:
                    RequestData = webRequest.downloadHandler.text;
                    break;
                case UnityWebRequest.Result.ConnectionError:
                    break;
                case UnityWebRequest.Result.DataProcessingError:
                    break;
                case UnityWebRequest.Result.ProtocolError:
                    break;
            }

            // Failed requests leave RequestData empty, so only a successful response that differs
            // from the last one is processed.
            if(lastRequestData != RequestData && !string.IsNullOrEmpty(RequestData)){
                lastRequestData = RequestData;

                // Values are taken by position from the response split on double quotes: segment
                // 11 is goods, 15 title, 19 description, 23 price and 7 the image URL. Details are
                // written only when the goods segment is non-empty.
                string goodsID = RequestData.Split('"')[11];
                if(goodsID != ""){
                    this.myBillboard.gameObject.GetComponent<billBoardDetail>().goods = goodsID;
                    this.myBillboard.gameObject.GetComponent<billBoardDetail>().title = RequestData.Split('"')[15];
                    this.myBillboard.gameObject.GetComponent<billBoardDetail>().description = RequestData.Split('"')[19];
                    this.myBillboard.gameObject.GetComponent<billBoardDetail>().price = RequestData.Split('"')[23];
                }
                
                // The image is fetched even when goods is empty, with its own random r parameter.
                using var webRequest2 = UnityWebRequestTexture.GetTexture(RequestData.Split('"')[7] + "?r=" + Random.Range(1,10000000).ToString());
                    yield return webRequest2.SendWebRequest();

                    if (webRequest2.isNetworkError || webRequest2.isHttpError)
                    {
                        Debug.Log(webRequest2.error);
                    }
                    else
                    {
                        // Renderer.material gives this renderer its own material instance, so
                        // other objects sharing the material keep their texture.
                        this.myBillboard.GetComponent<Renderer>().material.mainTexture = ((DownloadHandlerTexture)webRequest2.downloadHandler).texture;
                    }
            }
        }
    }
}
