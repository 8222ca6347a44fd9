/*
 * On clients, sets gamemanager's _LockCamInWatter flag while the local player is inside this
 * trigger and clears it on exit. The server ignores both events.
 */
using UnityEngine;

public class lockCameraInWater : MonoBehaviour
{
    void OnTriggerEnter(Collider other){
        if(GameConfig.Get().IsServer()){
            return;
        }

        if(other.gameObject == ReferenceManager.Instance.playerMovments.gameObject){
            gamemanager.Instance._LockCamInWatter = true;
        }
    }


    void OnTriggerExit(Collider other){
        if(GameConfig.Get().IsServer()){
            return;
        }

        if(other.gameObject == ReferenceManager.Instance.playerMovments.gameObject){
            gamemanager.Instance._LockCamInWatter = false;
        }
    }
}
