/*
 * Holds a public leaderboard board that shows top players and can be zoomed by enabling a
 * dedicated camera object. DoZoom turns the zoom on with a two-second cooldown, a mouse click on
 * the board turns it off, and while zoomed, hovering the board resets the shared gamemanager
 * cursor and placeholder state. The serializable classes at the end give inspector-editable rows
 * of text references.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Newtonsoft.Json;
using UnityEngine.Networking;
using TMPro;

public class PublicBoardGameCenter : MonoBehaviour
{
    public bool zoomedOnMe = false;
    public GameObject cvCam;
    public List<PublicTextsBoardGameCenterData> publicTextsBoardGameCenterData = new List<PublicTextsBoardGameCenterData>();
    /// <summary>
    /// Starts at 0, so a DoZoom call within the first two seconds after startup is ignored.
    /// </summary>
    private float lastZoomedTime;

    /// <summary>
    /// Rows past the supplied list show "--"; with 5 rows and 3 players, rows 3 and 4 read "--".
    /// </summary>
    public void SetTopPlayersDataOnThisBoard(List<PublicPlayerBoardGameCenterData> publicPlayerBoardGameCenterDatas)
    {
        for (int i = 0; i < publicTextsBoardGameCenterData.Count; i++)
        {
            if (i < publicPlayerBoardGameCenterDatas.Count)
            {
                publicTextsBoardGameCenterData[i].playerNameText.text = publicPlayerBoardGameCenterDatas[i].playerName;
                publicTextsBoardGameCenterData[i].playerScoreText.text = publicPlayerBoardGameCenterDatas[i].playerScore.ToString();
            }
            else
            {
                publicTextsBoardGameCenterData[i].playerNameText.text = "--";
                publicTextsBoardGameCenterData[i].playerScoreText.text = "--";
            }
        }
    }

    public void OnMouseDown()
    {
        // A click changes nothing unless the board is zoomed, so zooming in only happens through
        // DoZoom.
        if (zoomedOnMe)
        {
            zoomedOnMe = !zoomedOnMe;
            cvCam.SetActive(zoomedOnMe);
        }

    }

    private void OnMouseOver()
    {
        // Runs on every frame the pointer stays over the collider while zoomed, clearing any hover
        // placeholder and restoring the normal cursor.
        if (zoomedOnMe)
        {
            gamemanager.Instance.clicked = false;
            gamemanager.Instance.placeholder.SetActive(false);
            gamemanager.Instance.placeholderTitle.text = "";
            gamemanager.Instance.CrossHair.sprite = gamemanager.Instance.normalCursor;
        }
    }

    public void DoZoom()
    {
        // Calls less than two seconds after the last accepted zoom are dropped; a zoom at t = 10
        // blocks calls until t = 12.
        if ((Time.time - lastZoomedTime) < 2)
        {
            return;
        }
        lastZoomedTime = Time.time;
        zoomedOnMe = true;
        cvCam.SetActive(true);
    }
}

[System.Serializable]
public class PublicPlayerBoardGameCenterData
{
    public string playerName;
    public string playerScore;
}

[System.Serializable]
public class PublicTextsBoardGameCenterData
{
    public TMP_Text playerNameText;
    public TMP_Text playerScoreText;
}

/// <summary>
/// Holds both plain Text and TMP_Text pairs; MiniGame chooses which pair to use from its
/// deviceCode.
/// </summary>
[System.Serializable]
public class PublicNormalTextsBoardGameCenterData
{
    public Text playerNameText;
    public Text playerScoreText;
    public TMP_Text playerNameTextTmp;
    public TMP_Text playerScoreTextTmp;
}
