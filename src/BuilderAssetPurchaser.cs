/*
 * Handles buying a builder service for the land being built. A button call looks up a purchase
 * entry by name and hands it to the confirmation popup. DoPurchase then shows a waiting screen
 * while it sends an authorised GET request to the game's endpoint. The response decides whether
 * the success or the failure object is shown, and the failure text is set to the raw response.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;

public class BuilderAssetPurchaser : MonoBehaviour
{
    public BuilderData builderData;
    public PurchaseLandPopUpUI purchaseLandPopUpUi;
    public GameObject waitPlsScreenObject;
    public GameObject sucessPurchaseObject;
    public GameObject failedPurchaseObject;
    public TMP_Text failedPurchaseText;
    /// <summary>
    /// This method will get triggered via a button
    /// </summary>
    /// <param name="purchaceName"></param>
    public void StartPurchase(string purchaceName)
    {
        var purchaceIndex = builderData.purchaseBuilderDatas.FindIndex(x => x.purchaseName == purchaceName);
        // An unknown name does nothing.
        if (purchaceIndex<0)
        {
            return;
        }
        purchaseLandPopUpUi.SetInfo(builderData.purchaseBuilderDatas[purchaceIndex]);
    }

    public void DoPurchase(PurchaseBuilderData purchaseBuilderData)
    {
        // The waiting screen hides after ten seconds or when the request finishes, whichever comes
        // first.
        sppb = StartCoroutine(ShowPurchaseProgressBar());
        StartCoroutine(StartPurchaseIE(purchaseBuilderData));
    }
    Coroutine sppb = null;
    IEnumerator ShowPurchaseProgressBar()
    {
        waitPlsScreenObject.SetActive(true);
        yield return new WaitForSeconds(10);
        waitPlsScreenObject.SetActive(false);
    }
    IEnumerator StartPurchaseIE(PurchaseBuilderData purchaseBuilderData)
    {
        // The purchase id and the current land's id are passed as query parameters.
        var url = GameConfig.Get().endPointBaseURL + "index.aspx?action=purchase_services&serviceid=" + purchaseBuilderData.purchaseId + "&assetid=" + HomeBuilder.Instance.currentBuildingLand.LandId;
        
        
        using (UnityWebRequest webRequest = UnityWebRequest.Get(url))
        {
            // The player's access key is sent as a bearer token.
            webRequest.SetRequestHeader("Authorization", "Bearer " + PlayerData.Get().accesskey);
                
            // Request and wait for the desired page.
            yield return webRequest.SendWebRequest();
            string response = webRequest.downloadHandler.text;
            UnityWebRequest.Result result = webRequest.result;
            switch (webRequest.result)
            {

                case UnityWebRequest.Result.ConnectionError:
                    failedPurchaseObject.SetActive(true);
                    failedPurchaseText.text = response;
                    break;
                case UnityWebRequest.Result.DataProcessingError:
                    failedPurchaseObject.SetActive(true);
                    failedPurchaseText.text = response;
                    break;
                case UnityWebRequest.Result.ProtocolError:
                    failedPurchaseObject.SetActive(true);
                    failedPurchaseText.text = response;
                    break;
                case UnityWebRequest.Result.Success:
                    // An HTTP success still counts as a failure unless the body contains "success"
                    // somewhere.
                    if (response.Contains("success"))
                    {
                        sucessPurchaseObject.SetActive(true);
                    }
                    else
                    {
                        failedPurchaseObject.SetActive(true);
                        failedPurchaseText.text = response;
                    }
                    break;
            }
            // Hidden here as well, so a fast response does not wait out the full ten seconds.
            waitPlsScreenObject.SetActive(false);
            print("Result : " + webRequest.result.ToString() + " : Error : " + webRequest.error + " : Response : " + webRequest.downloadHandler.text);
        }
    }
}
