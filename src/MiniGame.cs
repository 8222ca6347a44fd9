/*
 * Runs one mini game's start screen: it applies the scene's skybox and fog, then asks the server
 * for start data and fills the leaderboard rows, remaining-plays text, coin rate and high score.
 * Start launches the GetStartData coroutine, which hides every info text and disables the play
 * button until a successful response reaches HandleGameStartData. Any request failure waits a
 * second and starts the coroutine again, so it retries with no limit. The deviceCode field is
 * shared by all three steps: it is sent as the game id, it picks the parsing branch and its UI
 * text types, and it keys the locally stored high score.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using TMPro;
using System;
using MiniGames.BoatRider;
using MiniGames.AirplaneEndless;

public class MiniGame : MonoBehaviour
{
	public Button playButton;
	public Button playPracticeButton;
	public Text limitText;
	public TMP_Text limitTextTmp;
	public Text highscoreText;
	public TMP_Text highscoreTextTmp;
	public Text coinToBabaText;
	public TMP_Text coinToBabaTextTmp;
	public GameObject msgBoard;
	public TMP_Text msgText;

	public Material skyBoxMat;
	[SerializeField] public bool hasFog;
	[SerializeField] public Vector2 fogRange;

	/// <summary>
	/// Sent as the gameid query value, selects the HandleGameStartData branch (only 20, 21 and 33
	/// are handled), and forms the PlayerPrefs key in ReturnMyHighestScore.
	/// </summary>
	public int deviceCode = 21;
	/// <summary>
	/// Replaced by the third comma-separated field of the server response; branches 20 and 21 also
	/// copy it into their game controller.
	/// </summary>
	public int coinToBabaValue = 100;

	/// <summary>
	/// Rows are matched to leaderboard entries by position, so this list needs at least as many
	/// rows as the server sends entries.
	/// </summary>
	public List<PublicNormalTextsBoardGameCenterData> PublicTextsBoardGameCenterDatas = new List<PublicNormalTextsBoardGameCenterData>();
	public Color fogColor = Color.white;

	void Awake()
	{
		// Registered in Awake so the game center already holds this instance when this component's
		// Start runs.
		GameCenterCode.Instance.CurrentMiniGame = this;
	}

	void Start()
	{
		if (skyBoxMat)
		{
			RenderSettings.skybox = skyBoxMat;
		}
		RenderSettings.fog = hasFog;
		if (hasFog)
		{
			RenderSettings.fogMode = FogMode.Linear;
			RenderSettings.fogStartDistance = fogRange.x;
			RenderSettings.fogEndDistance = fogRange.y;
			// White works as "keep the current fog color", so a deliberately white fog cannot be
			// set through this field.
			if (fogColor != Color.white)
			{
				RenderSettings.fogColor = fogColor;
			}
		}
		ReferenceManager.Instance.MobileUiObject.SetActive(false);
		GameCenterCode.Instance.SetGameHumMusicActivation(false);


		StartCoroutine(GetStartData());

	}


	/// <summary>
	/// Everything is hidden first so no stale values show; if the response is empty or deviceCode
	/// has no branch, the button stays disabled and the texts stay hidden.
	/// </summary>
	IEnumerator GetStartData()
	{
		playButton.interactable = false;
		if (coinToBabaText)
		{
			coinToBabaText.gameObject.SetActive(false);
		}
		if (coinToBabaTextTmp)
		{
			coinToBabaTextTmp.gameObject.SetActive(false);
		}
		if (limitText)
		{
			limitText.gameObject.SetActive(false);
		}
		if (limitTextTmp)
		{
			limitTextTmp.gameObject.SetActive(false);
		}
		if (highscoreText)
		{
			highscoreText.gameObject.SetActive(false);
		}
		if (highscoreTextTmp)
		{
			highscoreTextTmp.gameObject.SetActive(false);
		}
		string response = "";
		// Builds endPointBaseURL + "index.aspx?action=minigameStart&gameid=" + deviceCode, so with
		// deviceCode 21 the query ends in "gameid=21".
		string url = GameConfig.Get().endPointBaseURL + "index.aspx?" +
			"action=minigameStart" +
			"&gameid=" + deviceCode.ToString();
		using (UnityWebRequest webRequest = UnityWebRequest.Get(url))
		{
			webRequest.SetRequestHeader("Authorization", "Bearer " + PlayerData.Get().accesskey);

			// Request and wait for the desired page.
			yield return webRequest.SendWebRequest();

			// Every failure result waits a second and starts a fresh attempt.
			switch (webRequest.result)
			{
				case UnityWebRequest.Result.ConnectionError:

					yield return new WaitForSeconds(1f);
					//Restart
					StartCoroutine(GetStartData());
					yield break;
				case UnityWebRequest.Result.ProtocolError:

					yield return new WaitForSeconds(1f);
					//Restart
					StartCoroutine(GetStartData());
					yield break;
				case UnityWebRequest.Result.DataProcessingError:

					yield return new WaitForSeconds(1f);
					//Restart
					StartCoroutine(GetStartData());
					yield break;
				case UnityWebRequest.Result.Success:

					response = webRequest.downloadHandler.text;


					// An empty body ends the coroutine with no retry, unlike the error cases
					// above.
					if (string.IsNullOrEmpty(response))
						yield break;
					HandleGameStartData(response);
					break;
			}
		}

	}


	/// <summary>
	/// Expects "entries,plays,coins,highscore", where entries is "name^score" items joined by '|'.
	/// For example, "A^50|B^40,3,100,75" fills rows 0 and 1, shows "You can play this game 3 more
	/// times", enables play because 3 &gt; 0, and sets coinToBabaValue to 100.
	/// </summary>
	void HandleGameStartData(string data)
	{
		if (deviceCode == 20)
		{
			for (int i = 0; i < PublicTextsBoardGameCenterDatas.Count; i++)
			{
				PublicTextsBoardGameCenterDatas[i].playerNameTextTmp.gameObject.SetActive(false);
				PublicTextsBoardGameCenterDatas[i].playerScoreTextTmp.gameObject.SetActive(false);
			}
			string[] tempSplit = data.Split(',');
			string[] tempSplit2 = tempSplit[0].Split('|');
			for (int i = 0; i < tempSplit2.Length; i++)
			{
				// Blank entries are skipped, but i still advances, so the matching row stays
				// hidden; "|B^40" leaves row 0 hidden and fills row 1.
				if (tempSplit2[i] == "" || tempSplit2[i] == " ")
					continue;
				string[] resplit = tempSplit2[i].Split('^');
				string pname = resplit[0];
				string pscore = resplit[1];
				PublicTextsBoardGameCenterDatas[i].playerNameTextTmp.gameObject.SetActive(true);
				PublicTextsBoardGameCenterDatas[i].playerNameTextTmp.text = pname;
				PublicTextsBoardGameCenterDatas[i].playerScoreTextTmp.gameObject.SetActive(true);
				PublicTextsBoardGameCenterDatas[i].playerScoreTextTmp.text = pscore;
			}
			limitTextTmp.gameObject.SetActive(true);
			limitTextTmp.text = "You can play this game " + tempSplit[1] + " more times";
			// The play button is enabled only for a positive count, so "0" leaves it disabled
			// while the text still shows the count.
			int maxAvailablePlayCount = Int32.Parse(tempSplit[1]);
			playButton.interactable = maxAvailablePlayCount > 0;
			coinToBabaValue = Int32.Parse(tempSplit[2]);
			coinToBabaTextTmp.gameObject.SetActive(true);
			coinToBabaTextTmp.text = "Each " + tempSplit[2] + " Coins to 1 Baba$";
			highscoreTextTmp.gameObject.SetActive(true);
			highscoreTextTmp.text = tempSplit[3];
			// The coin rate is pushed into the first AE_Manager found in the scene; branch 21 does
			// the same for BRBoatControllers.
			FindObjectOfType<AE_Manager>().xCoinToOneBaba = coinToBabaValue;
		}
		if (deviceCode == 21)
		{
			for (int i = 0; i < PublicTextsBoardGameCenterDatas.Count; i++)
			{
				PublicTextsBoardGameCenterDatas[i].playerNameText.gameObject.SetActive(false);
				PublicTextsBoardGameCenterDatas[i].playerScoreText.gameObject.SetActive(false);
			}
			string[] tempSplit = data.Split(',');
			string[] tempSplit2 = tempSplit[0].Split('|');
			for (int i = 0; i < tempSplit2.Length; i++)
			{
				if (tempSplit2[i] == "" || tempSplit2[i] == " ")
					continue;
				string[] resplit = tempSplit2[i].Split('^');
				string pname = resplit[0];
				string pscore = resplit[1];
				PublicTextsBoardGameCenterDatas[i].playerNameText.gameObject.SetActive(true);
				PublicTextsBoardGameCenterDatas[i].playerNameText.text = pname;
				PublicTextsBoardGameCenterDatas[i].playerScoreText.gameObject.SetActive(true);
				PublicTextsBoardGameCenterDatas[i].playerScoreText.text = pscore;
			}
			limitText.gameObject.SetActive(true);
			limitText.text = "You can play this game " + tempSplit[1] + " more times";
			int maxAvailablePlayCount = Int32.Parse(tempSplit[1]);
			playButton.interactable = maxAvailablePlayCount > 0;
			coinToBabaValue = Int32.Parse(tempSplit[2]);
			coinToBabaText.gameObject.SetActive(true);
			coinToBabaText.text = "Each " + tempSplit[2] + " Coins to 1 Baba$";
			highscoreText.gameObject.SetActive(true);
			highscoreText.text = "High Score: " + tempSplit[3];
			FindObjectOfType<BRBoatControllers>().XCoinToOneBaba = coinToBabaValue;
		}
		// This branch shows the plain Text leaderboard and limit text but the TMP coin and high
		// score texts, and it updates no game controller.
		if (deviceCode == 33)
		{
			for (int i = 0; i < PublicTextsBoardGameCenterDatas.Count; i++)
			{
				PublicTextsBoardGameCenterDatas[i].playerNameText.gameObject.SetActive(false);
				PublicTextsBoardGameCenterDatas[i].playerScoreText.gameObject.SetActive(false);
			}
			string[] tempSplit = data.Split(',');
			string[] tempSplit2 = tempSplit[0].Split('|');
			for (int i = 0; i < tempSplit2.Length; i++)
			{
				if (tempSplit2[i] == "" || tempSplit2[i] == " ")
					continue;
				string[] resplit = tempSplit2[i].Split('^');
				string pname = resplit[0];
				string pscore = resplit[1];
				PublicTextsBoardGameCenterDatas[i].playerNameText.gameObject.SetActive(true);
				PublicTextsBoardGameCenterDatas[i].playerNameText.text = pname;
				PublicTextsBoardGameCenterDatas[i].playerScoreText.gameObject.SetActive(true);
				PublicTextsBoardGameCenterDatas[i].playerScoreText.text = pscore;
			}
			limitText.gameObject.SetActive(true);
			limitText.text = "You can play this game " + tempSplit[1] + " more times";
			int maxAvailablePlayCount = Int32.Parse(tempSplit[1]);
			playButton.interactable = maxAvailablePlayCount > 0;
			coinToBabaValue = Int32.Parse(tempSplit[2]);
			coinToBabaTextTmp.gameObject.SetActive(true);
			coinToBabaTextTmp.text = "Each " + tempSplit[2] + " Coins to 1 Baba$";
			highscoreTextTmp.gameObject.SetActive(true);
			highscoreTextTmp.text = "High Score: " + tempSplit[3];
		}
	}

	public int ReturnMyHighestScore()
	{
		// Reads a locally stored value under a key such as "HighScore21"; PlayerPrefs.GetInt
		// returns 0 when the key has never been saved.
		return PlayerPrefs.GetInt("HighScore" + deviceCode.ToString());
	}

}
