/*
 * After being enabled, waits TimeNeed seconds and then hands over to another camera object,
 * activating it and deactivating its own. Space toggles the automatic handover and a left click
 * switches at once.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class ShiftsZombieCam : MonoBehaviour
{
    private bool atuoSwitch = true;
    public GameObject otherCamObj;
    public float TimeNeed;
    private float timer = 0;
    private void OnEnable()
    {
        // Every enable starts with automatic switching on, whatever Space set last time.
        atuoSwitch = true;
        StartCoroutine(StartCam());
    }
    IEnumerator StartCam()
    {
        timer = 0;
        while (timer < TimeNeed)
        {
            timer += Time.deltaTime;
            yield return null;
        }

        //wait for auto switch
        while (!atuoSwitch)
        {
            yield return null;
        }

        //auto switch
        otherCamObj.SetActive(true);
        gameObject.SetActive(false);
    }
    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            this.StopAllCoroutines();
            otherCamObj.SetActive(true);
            gameObject.SetActive(false);
        }
        if (Input.GetKeyDown(KeyCode.Space))
        {
            atuoSwitch = !atuoSwitch;
        }
    }
    
}
