/*
 * Shows a welcome popup once, when the local player's networked object enters this trigger. It
 * fills four title texts and a message, then plays the popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class enterBilding : MonoBehaviour
{
    bool done;
    void OnTriggerEnter(Collider other){
        // Comparing netIds as strings against SceneContent's MyNetId filters out every other
        // player's object.
        if (SceneContent.Get().MyNetId.ToString() != other.GetComponent<Mirror.NetworkIdentity>().netId.ToString() )
        {
            return;
        }
        // done is never reset, so the popup appears only once per instance.
        if (done)
        {
            return;
        }
        
        done = true;
        StartCoroutine( wellPopup(0.3f));
    }
    IEnumerator wellPopup(float secs){
        yield return new WaitForSeconds(secs);
        gamemanager.Instance.welcomeText1.text = "welcome to mayor building";
        gamemanager.Instance.welcomeText2.text = "welcome to mayor building";
        gamemanager.Instance.welcomeText11.text = "welcome to mayor building";
        gamemanager.Instance.welcomeText22.text = "welcome to mayor building";

        gamemanager.Instance.welcomeText3.text = "5 diamonds and 2 coins were given to you by the mayor for the first time";
        // Speed, duration and flags are set before Play so that this run uses them.
        gamemanager.Instance.welcomePopup.InitializeSpeed(1f);
        gamemanager.Instance.welcomePopup.showFor = 6f;
        gamemanager.Instance.welcomePopup.animationSpeed = 0.75f;
        gamemanager.Instance.welcomePopup.forceUpdate = false;
        gamemanager.Instance.welcomePopup.Play();
    }
}
