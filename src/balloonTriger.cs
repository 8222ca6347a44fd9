/*
 * Seats the local player in a balloon when they enter its trigger, storing the seat number in
 * gamemanager.myBallonLoc. Entering first drops any jetpack. A coroutine then waits a random
 * 0.1–0.8 seconds before counting the balloon's visitors.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class balloonTriger : MonoBehaviour {
    Transform ballon;
    public Transform[] locs;
    GameConfig _gameConfig;
    private int guests;
    private void Start()
    {
        ballon = transform.parent;
        _gameConfig = GameConfig.Get();
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject == ReferenceManager.Instance.playerMovments.gameObject)
        {
            if (ReferenceManager.Instance.playerMovments.currentJetPack != null)
                ReferenceManager.Instance.playerMovments.SetJetPackOnCharacter(-1);

        }
        StartCoroutine(BallonOnTriggerEnter(other, UnityEngine.Random.Range(0.1f, 0.8f)));
    }

    private IEnumerator BallonOnTriggerEnter(Collider other, float w)
    {
        if (_gameConfig == null)
        {
            _gameConfig = GameConfig.Get();
        }

        if (_gameConfig.IsServer())
        {
            yield break;
        }

        yield return new WaitForSeconds(w);


        // Visitors are the balloon's children minus two, so five children mean three visitors.
        // With fewer than four visitors, a grounded player gets seat visitors + 1 (seat 4 in that
        // example). At four or more, the player sees a full-balloon notice.
        int visitors = ballon.childCount - 2;
        // Runs only while the player holds no seat (0).
        if (gamemanager.Instance.myBallonLoc == 0)
        {
            if (visitors < 4)
            {
                if (other.gameObject == ReferenceManager.Instance.playerMovments.gameObject)
                {
                    if (!ReferenceManager.Instance.playerMovments.Grounded)
                    {
                        yield break;
                    }
                    gamemanager.Instance.myBallonLoc = visitors + 1;
                }
            }
            else
            {
                if (other.gameObject == ReferenceManager.Instance.playerMovments.gameObject)
                {
                    ajax.Instance.msg_board_msg.text = "Balloon is full!";
                    ReferenceManager.Instance.msg_board.SetActive(true);
                    if (Settings.Get().notificationSound)
                        ReferenceManager.Instance.msg_board.GetComponent<AudioSource>().Play();
                }
            }
        }
    }

    /// <summary>
    /// Leaving the trigger hides the message board, which clears the full-balloon notice.
    /// </summary>
    private void OnTriggerExit(Collider other)
    {
        if (_gameConfig.IsServer())
        {
            return;
        }

        if (other.gameObject == ReferenceManager.Instance.playerMovments.gameObject)
        {
            ReferenceManager.Instance.msg_board.SetActive(false);
        }
    }
}
