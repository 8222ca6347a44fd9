/*
 * Polls a goods-details endpoint for the listed billboards while the local player is inside the
 * trigger, and writes the parsed fields into each billboard's billBoardDetail. Start puts the
 * asset IDs into the URL, waits ten seconds, and then starts a polling loop. Each trigger entry
 * starts another loop, and leaving only stops the downloads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class goodsTriger : MonoBehaviour
{
	private string MediaUrl = GameConfig.Get().endPointBaseURL+"index.aspx?action=get_goods_details&assetid={assetid}";
	/// <summary>
	/// Used only until the loop first sees billActive, and then fixed at 5 seconds.
	/// </summary>
	private float getBillboardInterval = 3.0f; // second
	public GameObject[] myBillboard;

	private string  lastRequestData = "";
	private bool billActive = false;
	
	private AudioClip myClip;
	private bool isMusicRun = false;


	IEnumerator Start () {
		

		string assetIdliat="";
		for (int i=0; i<myBillboard.Length; i++) {
			if(assetIdliat!="")assetIdliat=assetIdliat+",";
			assetIdliat = assetIdliat + myBillboard[i].GetComponent<billBoardDetail>().assetID;
		}
		// For IDs 5 and 7 the query holds "assetid=5,7&r=" followed by one random number. That
		// number is drawn once here, so every request uses the same URL.
		MediaUrl = MediaUrl.Replace ("{assetid}",assetIdliat)+"&r="+Random.Range(1,10000000);
		yield return new WaitForSeconds(10.0f);
		StartCoroutine(GetBillboardDetail());
	}
	


	void OnTriggerEnter(Collider other) {
		
		if(!ReferenceManager.Instance || !ReferenceManager.Instance.playerMovments)
			return;
		if(GameConfig.Get().IsServer())return;
		if (other.gameObject == ReferenceManager.Instance.playerMovments.gameObject) {
			billActive = true;
			// Start's loop and each entry's loop keep running, so after n entries n+1 loops each
			// start a download every 5 seconds while active.
			StartCoroutine(GetBillboardDetail());
		}


	}

	void OnTriggerExit(Collider other) {
        if (GameConfig.Get().IsServer()) return;
        if (other.gameObject == ReferenceManager.Instance.playerMovments.gameObject)
			billActive = false;	
	}

	IEnumerator GetBillboardDetail() {
		while(true){
			if(billActive){
				getBillboardInterval = 5;
				StartCoroutine (DownloadImage (MediaUrl));	
			}
			yield return new WaitForSeconds(getBillboardInterval);
		}
	}

	IEnumerator DownloadImage(string MediaUrl)
	{
		string RequestData="";
		using (UnityWebRequest webRequest = UnityWebRequest.Get(MediaUrl))
		{
			
			yield return webRequest.SendWebRequest();
			switch (webRequest.result)
			{
				case UnityWebRequest.Result.ConnectionError:
				case UnityWebRequest.Result.DataProcessingError:
					Debug.LogError(": Error: " + webRequest.error);
					break;
				case UnityWebRequest.Result.ProtocolError:
					Debug.LogError(": HTTP Error: " + webRequest.error);
					break;
				case UnityWebRequest.Result.Success:
					RequestData = webRequest.downloadHandler.text;

					break;
			}
			
			
		}
			
		// An empty or unchanged response is skipped, and lastRequestData is updated before
		// parsing.
		if(RequestData != "" && lastRequestData != RequestData){
			lastRequestData = RequestData;
			for (int i=0; i<myBillboard.Length; i++) {
				// The response needs one '^'-separated record per billboard, in order, each
				// holding goods, title, description and price separated by '~'. Fewer records or
				// fields make this indexing throw.
				string ser = RequestData.Split('^')[i];
				
				myBillboard[i].gameObject.GetComponent<billBoardDetail>().goods = ser.Split('~')[0];
				myBillboard[i].gameObject.GetComponent<billBoardDetail>().title = ser.Split('~')[1];
				myBillboard[i].gameObject.GetComponent<billBoardDetail>().description = ser.Split('~')[2];
				myBillboard[i].gameObject.GetComponent<billBoardDetail>().price = ser.Split('~')[3];
			}
		}
	}
}
