/*
 * One second after start, this object is destroyed on a server. Elsewhere it stays active only
 * when the scene's accessPoints list does not contain accessPointName.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AccessPointDisable : MonoBehaviour
{
    public string accessPointName;

    IEnumerator Start(){
        yield return new WaitForSeconds(1);
        if (GameConfig.Get().IsServer())
        {
            Destroy(this.gameObject); 
            yield break;
        } 
        
        this.gameObject.SetActive(!SceneContent.Get().accessPoints.Contains(accessPointName));
    }
}
