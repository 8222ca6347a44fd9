/*
 * A trigger reward zone that behaves differently on each side. On the server it looks up the
 * entering player's access key by netId and sends the reward code to an endpoint. On the client it
 * reacts only to the local player, with a 20 second cooldown, by playing music and running a chain
 * of delayed coroutines. That chain runs win, then an optional 9 second dance with the player
 * frozen, then a teleport to endPositionTransform or to a tagged object. SetDoAjax runs alongside
 * it and sets ajax.Instance.doAjax after 0.9 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mirror;
using TMPro;
using UnityEngine.Networking;


public class gift : MonoBehaviour
{

    [SerializeField]bool _dance = true;
    public string teleportTo="";
    public int rewardCode;

    public float teleportWait;
    public AudioSource myMusic;

    public bool oneTime;
    float lastTimeHit=0;

    [SerializeField]
    private Transform endPositionTransform;

    void OnTriggerEnter(Collider other){

        if(GameConfig.Get() == null){
            return;
        }

        if(GameConfig.Get().IsServer()){

            if(other.GetComponent<NetworkIdentity>() == null){
                    return;
            }

            // AllAccessKeys is indexed by the netId cast to int, so it needs an entry at that
            // index for each player.
            string key = gamemanager.Instance.AllAccessKeys[(int)other.GetComponent<NetworkIdentity>().netId];

            // A rewardCode of -1 turns off the server request.
            if(rewardCode != -1){

                StartCoroutine(saveReward(key,rewardCode));
            }
        }else{

            if(!ReferenceManager.Instance.playerMovments){
                return;
            }

            // Because lastTimeHit starts at 0, hits during the first 20 seconds of play are
            // ignored as well.
            if(Time.time - lastTimeHit < 20f){
                return;
            }

            if(other.gameObject == ReferenceManager.Instance.playerMovments.gameObject){
                lastTimeHit = Time.time;
                if(myMusic!=null){
                    myMusic.Play();
                }
                StartCoroutine(win());
            }
        }
    }

    IEnumerator win(){
        yield return new WaitForSeconds(0.2f);
        StartCoroutine(SetDoAjax());

        if(this.teleportTo != ""){
            if(_dance){
                // Dance value 1 is used when isMale is set and 2 otherwise. StopDance sets it back
                // to 0.
                if(gamemanager.Instance.isMale){
                    ReferenceManager.Instance.playerMovments._animator.SetInteger("Dance",1);
                }else{
                    ReferenceManager.Instance.playerMovments._animator.SetInteger("Dance",2);
                }
            }
            
            StartCoroutine( StopDance());
        }
        // Here oneTime only controls the spinner, which is shown unless oneTime is set.
        if(!oneTime){
            ReferenceManager.Instance.spinner.SetActive(true);
        }
    }

    IEnumerator StopDance(){
        if(_dance){
            InGamePermissionManager.Instance.SetSimplePlayerFeatures(false);
            InGamePermissionManager.Instance.SetPlayerFreez(true);
            yield return new WaitForSeconds(9f);
            ReferenceManager.Instance.playerMovments._animator.SetInteger("Dance",0);
            InGamePermissionManager.Instance.SetSimplePlayerFeatures(true);
            InGamePermissionManager.Instance.SetPlayerFreez(false);
        }
        // Example: entering at t=0 gives a dance from 0.2 to 9.2 seconds and a teleport at about
        // 9.3. Without dancing, the teleport comes after about 0.3 seconds plus one frame.
        yield return null;
        StartCoroutine(teleportDoo(this.teleportTo));

    }

    IEnumerator teleportDoo(string too){
        yield return new WaitForSeconds(0.1f);
        
        Transform t=null; 
        if(endPositionTransform!= null)
        {
            t=endPositionTransform;
        }
        else{
             // Without an endPositionTransform, teleportTo is used as a tag name to find the
             // target.
             t = GameObject.FindGameObjectWithTag(too).transform;
        }

        if (t)
        {
            // The CharacterController is switched off before the move, as an enabled one can
            // overwrite a direct position change.
            ReferenceManager.Instance.playerMovments.GetComponent<CharacterController>().enabled=false;
            PlayerFeaturesManager.Instance.TeleportToPosition(t.position ,false);
        }
        
    }

    IEnumerator SetDoAjax()
    {
        yield return new WaitForSeconds(0.9f);
        ajax.Instance.doAjax=true;
    }

    IEnumerator saveReward(string acckey , int reward){

        string saveRewardUrl = GameConfig.Get().endPointBaseURL + "index.aspx?action=savereward&reward="+ reward ;

        using UnityWebRequest webRequest = UnityWebRequest.Get(saveRewardUrl);

        // The player's access key is sent as a bearer token.
        webRequest.SetRequestHeader("Authorization","Bearer " + acckey);

        yield return webRequest.SendWebRequest();

        print("Gift Request Sent To End Point : Result : " + webRequest.result + " : Error : " + webRequest.error + " : Response : " +  webRequest.downloadHandler.text);

    }
}
