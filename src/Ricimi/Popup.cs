/*
 * Drives the item purchase popup. Open hides gameplay UI and, for a blockchain item with an asset
 * id, starts GetPriceAndRemainingAssetData. That coroutine reads a '|'-separated market record,
 * fills the title, price and stock texts, starts ConfirmAssetApproved to set the approoved flag,
 * and downloads the item's image, or its image and audio. StartApproveFunction then either asks
 * LoadMarketCode to approve tokens or, once approoved is true, goes to FinalBuyConfirmation, which
 * calls BuyNFT. BuyFinalResult receives the outcome. OnDisable resets the UI and stops every
 * coroutine, and Close and hidePopup tear the popup down.
 */
using System.Collections;
using System.Numerics;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System;
using System.IO;
using WalletConnectSharp.Unity;
using Newtonsoft.Json;
using WalletConnectSharp.Core.Models.Ethereum;
using TMPro;
using Debug = UnityEngine.Debug;
using Vector2 = UnityEngine.Vector2;
using StarterAssets;
namespace Ricimi
{
	public class Popup : MonoBehaviour
	{
		public Button approveBtn;
		public GameObject loadingObject;
		public Image nftImage;
		public Button musicPlayButton;
		public TMP_Text titleText;
		public TMP_Text priceText;
		public TMP_Text remainingText;
		public TMP_Text descriptionText;
		public GameObject approvePanel;
		public GameObject buyConfrimPanel;
		public TMP_Text approveResultText;
		public GameObject buyResultPanel;
		public TMP_Text buyResultText;
		public TMP_Text buyResultTitleText;

		public GameObject buyingNftObject;
		private GameObject m_background = null;
		public float destroyTime = 0.5f;
		private StarterAssetsInputs _starterAssetsInputs;
		/// <summary>
		/// Set by Open and read after the market fetch to choose between the image download and the
		/// image-and-audio download.
		/// </summary>
		private NFTdetails currentNftDetails = null;
		private AudioClip currentNftAudio;
		/// <summary>
		/// Stock count as text, parsed with int.Parse, and reset to "0" by OnDisable.
		/// </summary>
		private string itemTokenLeftAmount = "0";
		private string itemName;
		/// <summary>
		/// Raw integer price in the token's smallest unit. It is passed to ApproveToken and parsed
		/// as a BigInteger for the allowance comparison.
		/// </summary>
		private string itemPrice;
		/// <summary>
		/// Recorded when the market fetch starts, so FinalBuyConfirmation buys the asset that is on
		/// display.
		/// </summary>
		private string buyingAssetId;
		/// <summary>
		/// The link that FinalResultLinkClicked opens. It is set only on a successful purchase and
		/// cleared by OnDisable.
		/// </summary>
		private string finalResultSring;
		/// <summary>
		/// Written only by ConfirmAssetApproved and read by StartApproveFunction to skip the
		/// approval step.
		/// </summary>
		private bool approoved;
		/// <summary>
		/// Both arguments are optional. Without details, only the gameplay UI is hidden and nothing
		/// is fetched.
		/// </summary>
		public void Open(NFTdetails nfTdetails = null,bool isBlockChainNft = false)
		{
			// The jetpack is removed only while no menu is open.
			if ((ReferenceManager.Instance.playerMovments.currentJetPack != null) && !InGamePermissionManager.Instance.MenuIsOpen)
			{
				ReferenceManager.Instance.playerMovments.SetJetPackOnCharacter(-1);
			}
			GA_EventSelector();
			gamemanager.Instance.CrossHair.gameObject.SetActive(false);
			currentNftDetails = nfTdetails;
			if(GameConfig.Get().IsMobilePlatform())
            {
				ReferenceManager.Instance.MobileUiObject.SetActive(false);
			}
			if(nfTdetails != null)
            {
				if(nfTdetails.isArtGallery)
                {
					musicPlayButton.gameObject.SetActive(false);
					descriptionText.gameObject.SetActive(true);
				}
				else if(nfTdetails.isMusic)
                {
					musicPlayButton.gameObject.SetActive(true);
					descriptionText.gameObject.SetActive(false);
				}
            }
			// The market data is fetched only for blockchain items that have a non-empty asset id.
			if(nfTdetails != null && nfTdetails.nftAssetId != "" && nfTdetails.nftAssetId != null)
            {
				if (isBlockChainNft)
				{
					StartCoroutine(GetPriceAndRemainingAssetData(nfTdetails.nftAssetId));
				}
            }
		}
		/// <summary>
		/// The response fields are: 0 title, 1 the id used in asset file names, 2 remaining stock,
		/// 3 price. On any failed request the popup keeps the loading defaults set by OnDisable. A
		/// stock value that is not an integer makes int.Parse throw.
		/// </summary>
		IEnumerator GetPriceAndRemainingAssetData(string assetIdNumber)
		{
			buyingAssetId = assetIdNumber;
			string result = "";
			string uri = GameConfig.Get().endPointBaseURL+"net.ashx?action=getMarketAssets&assetId="+ assetIdNumber;
			using (UnityWebRequest webRequest = UnityWebRequest.Get(uri))
			{
				yield return webRequest.SendWebRequest();
				switch (webRequest.result)
				{
					case UnityWebRequest.Result.ConnectionError:
					case UnityWebRequest.Result.DataProcessingError:
						break;
					case UnityWebRequest.Result.ProtocolError:
						break;
					case UnityWebRequest.Result.Success:
						result = webRequest.downloadHandler.text;
						string[] splitedResultData = result.Split('|');
						itemTokenLeftAmount = splitedResultData[2];
						itemPrice = splitedResultData[3];
						// The allowance check runs only when stock is positive. Otherwise the
						// approve button keeps the non-interactable state set by OnDisable.
						if(int.Parse(itemTokenLeftAmount) > 0)
                        {
							yield return new WaitForSeconds(1f);
							StartCoroutine(ConfirmAssetApproved(assetIdNumber, itemPrice));
							yield return new WaitForSeconds(2f);
							// The button is enabled 2 seconds after the allowance coroutine
							// starts. It does not wait for that coroutine to finish.
							approveBtn.interactable = true;
						}
						// With stock, the texts appear about 5 seconds after the response arrives.
						// Without stock, they appear after about 2 seconds.
						yield return new WaitForSeconds(2f);
						// If neither flag is set, nothing is downloaded and the loading object
						// stays visible.
						if(currentNftDetails.isArtGallery)
                        {
							StartCoroutine(DownloadNftImage(splitedResultData[1]));
						}
						else if (currentNftDetails.isMusic)
						{
							StartCoroutine(DownloadNftMusicAndImage(splitedResultData[1]));
						}
						titleText.text = splitedResultData[0];
						// Dropping the last 18 digits divides by 10^18 and rounds down, so
						// "2500000000000000000000" shows "2500". A price of 18 digits or fewer
						// shows an empty amount.
						priceText.text = itemPrice.Substring(0, Math.Max(0, itemPrice.Length - 18)) + " $MTVT";
						remainingText.text = itemTokenLeftAmount;
						break;
				}
			}
		}
		/// <summary>
		/// The checks run in order: wallet session, then displayed stock, then approval. The stock
		/// check parses the on-screen text rather than itemTokenLeftAmount.
		/// </summary>
		public void StartApproveFunction()
        {
			if (WalletConnect.ActiveSession == null || WalletConnect.ActiveSession.Accounts == null || WalletConnect.ActiveSession.Accounts.Length == 0)
			{
				descriptionText.text = "Login with your Metamask to buy this NFT !";
				return;
			}
			if(int.Parse(remainingText.text) <= 0)
            {
				descriptionText.text = "There is no available item to buy !";
				return;
            }
			if(!approoved)
            {
				// LoadMarketCode receives the result text and both panels so it can report the
				// approval and move on to the buy confirmation.
				WalletConnect.Instance.GetComponent<LoadMarketCode>().ApproveToken(itemPrice,approveResultText,buyConfrimPanel,approvePanel);
				approvePanel.gameObject.SetActive(true);
			}
			else
            {
				FinalBuyConfirmation();
			}
			
        }
		public void CancelApprove()
        {
			approvePanel.SetActive(false);
        }
		/// <summary>
		/// The buying indicator stays visible until BuyFinalResult hides it.
		/// </summary>
		public void FinalBuyConfirmation()
        {
			buyingNftObject.SetActive(true);
			buyConfrimPanel.SetActive(false);
			WalletConnect.Instance.GetComponent<LoadMarketCode>().BuyNFT(buyingAssetId);
		}
		/// <summary>
		/// On success, repo is appended to a fixed transaction-page URL that both titles the panel
		/// and becomes the clickable link. On failure, finalResultSring keeps its previous value.
		/// </summary>
		public void BuyFinalResult(string repo,bool itemBought)
		{
			print(repo);
			buyingNftObject.SetActive(false);
			approvePanel.SetActive(false);
			buyResultPanel.SetActive(true);
			if(itemBought)
            {
				repo = "https://bscscan.com/tx/" + repo;
				finalResultSring = repo;
				buyResultTitleText.text = repo;
				buyResultText.color = Color.green;
				buyResultText.text = "Purchase successful !";
			}
			else
            {
				buyResultTitleText.text = "Ops something went wrong !";
				buyResultText.color = Color.red;
				buyResultText.text = "Purchase Failed !";
			}
			
		}
		public void FinalResultLinkClicked()
        {
			Application.OpenURL(finalResultSring);
		}
		/// <summary>
		/// The loop polls ten times, 3 seconds apart, so the result panel appears after about 30
		/// seconds.
		/// </summary>
		IEnumerator StartCheckBuyIsCompleted()
        {
			bool itemBought = false;
			for (int i = 0; i < 10; i++)
            {
				yield return new WaitForSeconds(3f);
				itemBought = false;
				if(itemBought)
                {
					break;
                }
			}
			buyingNftObject.SetActive(false);
			approvePanel.SetActive(false);
			buyResultPanel.SetActive(true);
			if(itemBought)
            {
				buyResultText.color = Color.green;
				buyResultText.text = "Purchase successful !";
			}
            else
            {
				buyResultText.color = Color.red;
				buyResultText.text = "Purchase Failed !";
			}
		}
		public void ClosePupUp()
        {
			hidePopup();
		}
		/// <summary>
		/// With no session or no accounts, the coroutine returns before resetting approoved, so the
		/// previous value stays.
		/// </summary>
		IEnumerator ConfirmAssetApproved(string assetIdNumber,string itemPrice)
		{
			if (WalletConnect.ActiveSession == null || WalletConnect.ActiveSession.Accounts == null)
			{
				yield break;
			}
			if (WalletConnect.ActiveSession.Accounts.Length == 0)
			{
				yield break;
			}
			// Cleared before the request, so any failed request leaves the item unapproved.
			approoved = false;
			string uri = GameConfig.Get().endPointBaseURL + "net.ashx?action=allowance&owner=" + WalletConnect.ActiveSession.Accounts[0] + "&spender=0xff13755130402645cBF3C7a1c36F1f29e980A4d2";
			// The price is parsed before the request, so a non-numeric price throws here and no
			// request is sent.
			BigInteger itemPirceValue = BigInteger.Parse(itemPrice);
			using (UnityWebRequest webRequest = UnityWebRequest.Get(uri))
			{
				yield return webRequest.SendWebRequest();
				switch (webRequest.result)
				{
					case UnityWebRequest.Result.ConnectionError:
						print(webRequest.error);
						break;
					case UnityWebRequest.Result.DataProcessingError:
						print(webRequest.error);
						break;
					case UnityWebRequest.Result.ProtocolError:
						print(webRequest.error);
						break;
					case UnityWebRequest.Result.Success:
						string allowanceData = webRequest.downloadHandler.text;
						BigInteger allowanceDataValue = 0;
						// A body that fails TryParse leaves the allowance at 0. Then only a price
						// of 0 counts as approved.
						BigInteger.TryParse(allowanceData, out allowanceDataValue);
						// Example: an allowance of 3000000000000000000000 against a price of
						// 2500000000000000000000 sets approoved to true.
						if(allowanceDataValue >= itemPirceValue)
                        {
							approoved = true;
                        }
						break;
				}
			}
		}
		/// <summary>
		/// On success the loading indicator is swapped for the image. Vector2.zero puts the sprite
		/// pivot at its bottom-left corner.
		/// </summary>
		private IEnumerator DownloadNftImage(string assetid)
        {
			string uri = GameConfig.Get().assetBaseURL+ "items/token-"+assetid+".jpg";
			using (UnityWebRequest webRequest = UnityWebRequestTexture.GetTexture(uri))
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
						 Texture2D myTexture = DownloadHandlerTexture.GetContent(webRequest);

						Sprite newSprite = Sprite.Create(myTexture, new Rect(0, 0, myTexture.width, myTexture.height), Vector2.zero);
						nftImage.sprite = newSprite;
						nftImage.gameObject.SetActive(true);
						loadingObject.SetActive(false);
						break;
				}
			}
		}
		/// <summary>
		/// The image and then the audio load one after the other. The image is shown only after the
		/// audio request returns without a connection error.
		/// </summary>
		private IEnumerator DownloadNftMusicAndImage(string assetid)
        {
			string uri = GameConfig.Get().assetBaseURL + "items/token-" + assetid + ".jpg";
			using (UnityWebRequest webRequest = UnityWebRequestTexture.GetTexture(uri))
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
						Texture2D myTexture = DownloadHandlerTexture.GetContent(webRequest);

						Sprite newSprite = Sprite.Create(myTexture, new Rect(0, 0, myTexture.width, myTexture.height), Vector2.zero);
						nftImage.sprite = newSprite;
						break;
				}
			}
			uri = GameConfig.Get().assetBaseURL + "music/main/token-" + assetid + ".ogg";
			using (UnityWebRequest webRequest = UnityWebRequestMultimedia.GetAudioClip(uri, AudioType.OGGVORBIS))
			{
				yield return webRequest.SendWebRequest();

				// Only ConnectionError is treated as a failure here. Every other result reaches
				// GetContent.
				if (webRequest.result == UnityWebRequest.Result.ConnectionError)
				{
					Debug.Log(webRequest.error);
				}
				else
				{
					currentNftAudio = DownloadHandlerAudioClip.GetContent(webRequest);
					nftImage.gameObject.SetActive(true);
					loadingObject.SetActive(false);
				}
			}
		}
		/// <summary>
		/// The clip is null until DownloadNftMusicAndImage has loaded audio.
		/// </summary>
		public void PlayCurrentNftMusic()
        {
			musicPlayButton.GetComponent<AudioSource>().Stop();
			musicPlayButton.GetComponent<AudioSource>().clip = currentNftAudio;
			musicPlayButton.GetComponent<AudioSource>().Play();
		}
		/// <summary>
		/// Destruction is scheduled after destroyTime. An Animator on the popup is required, and
		/// Close plays only when the current state is Open.
		/// </summary>
		public void Close()
		{
			RemoveBackground();
			StartCoroutine(RunPopupDestroy());
			if (GameConfig.Get().IsMobilePlatform())
			{
				ReferenceManager.Instance.MobileUiObject.SetActive(true);
			}
			Animator animator = GetComponent<Animator>();
			if (animator.GetCurrentAnimatorStateInfo(0).IsName("Open"))
			{
				animator.Play("Close");
			}
		}

		/// <summary>
		/// Resets every panel and text to the loading state and stops coroutines so pending
		/// requests stop updating the UI. The isPlaying check skips the reset when the component is
		/// disabled outside play mode.
		/// </summary>
		void OnDisable()
        {
			if (!Application.isPlaying)
			{ 
				return;
			}
			if(remainingText == null)
            {
				return;
            }
			approveBtn.interactable = false;
			remainingText.text = "0";
			itemTokenLeftAmount = "0";
			finalResultSring = "";
			priceText.text = "------------------------------";
			descriptionText.text = "Description :";
			titleText.text = "Loading";
			loadingObject.SetActive(true);
			nftImage.gameObject.SetActive(false);
			buyResultPanel.SetActive(false);
			buyingNftObject.SetActive(false);
			buyConfrimPanel.SetActive(false);
			approvePanel.SetActive(false);
			StopAllCoroutines();
		}
		/// <summary>
		/// Restores gameplay: it shows the crosshair, locks and hides the cursor, clears the open
		/// popup, and destroys the object named PopupBackground.
		/// </summary>
		public void hidePopup()
		{
			gamemanager.Instance.popupBillboard.GetComponent<AudioSource>().Play();
			gamemanager.Instance.CrossHair.gameObject.SetActive(true);
			CursorManager.LockCursor();
			CursorManager.InvisibleCursor();
			InGamePermissionManager.Instance.inAction = false;
			gamemanager.Instance.curentOpenPopup.SetActive(false);
			gamemanager.Instance.curentOpenPopup = null;
			Destroy(GameObject.Find("PopupBackground"));
			gamemanager.Instance.clicked = false;
			StopAllCoroutines();
			if (GameConfig.Get().IsMobilePlatform())
			{
				ReferenceManager.Instance.MobileUiObject.SetActive(true);
			}
		}
		/// <summary>
		/// The delay gives the Close animation time to play before the popup object is destroyed.
		/// </summary>
		private IEnumerator RunPopupDestroy()
		{
			yield return new WaitForSeconds(destroyTime);
			Destroy(m_background);
			Destroy(gameObject);
		}
		private void RemoveBackground()
		{
		}
		/// <summary>
		/// The purchase itself is handled by InteractionsManager.BuyCurrentGoods.
		/// </summary>
		public void BuyGood()
		{
			GA_BUYEventSelector();
			ReferenceManager.Instance.InteractionsManager.BuyCurrentGoods();
		}
		private void GA_EventSelector()
		{
			if(gamemanager.Instance == null)
            {
				return;
            }
			string strValue = gamemanager.Instance.bill_title.text;
			switch (strValue)
			{
				case "Running Elixir":
					break;

				case "Jump Higher Elixir":
					break;

				case "Catwalk Elixir":
					break;

				case "Happy Walk Elixir":
					break;

				case "Breakdance elixir":
					break;

				case "Gangnam Style Elixir":
					break;

				case "Macarana Dance Elixir":
					break;

				case "Shotgun":
					break;

				case "M4":
					break;

				case "Uzi":
					break;

				case "Revolver":
					break;

				case "Roller Skate":
					break;

			}

		}
		private void GA_BUYEventSelector()
		{
			string strValue = gamemanager.Instance.bill_title.text;
			switch (strValue)
			{
				case "Running Elixir":
					break;

				case "Jump Higher Elixir":
					break;

				case "Catwalk Elixir":
					break;

				case "Happy Walk Elixir":
					break;

				case "Breakdance elixir":
					break;

				case "Gangnam Style Elixir":
					break;

				case "Macarana Dance Elixir":
					break;

				case "Shotgun":
					break;

				case "M4":
					break;

				case "Uzi":
					break;

				case "Revolver":
					break;

				case "Roller Skate":
					break;

			}

		}
	}
}
