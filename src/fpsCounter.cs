/*
 * Client-only counter that, about once per second, pushes the average frame rate to ajax.Instance
 * and a text label.
 */
using UnityEngine;
using TMPro;

public class fpsCounter : MonoBehaviour
{
     float pollingTime = 1f;
     float time;
     int   frameCount;

    public TextMeshProUGUI ftpText;

    void Start(){
        if(GameConfig.Get().IsServer()){
            Destroy(this);
        }
    }

    void Update()
    {
        if(!ajax.Instance){
            return;
        }
        
        time += Time.deltaTime;
        frameCount++;

        if( time >= pollingTime )
        {
            // Example: 61 frames over 1.02 s gives 59.8, shown as 60. Subtracting pollingTime
            // keeps the 0.02 s overshoot for the next window.
            int frameRate = Mathf.RoundToInt( frameCount / time );
            ajax.Instance.FPS = frameRate;
            ftpText.text = "FPS: " +  frameRate.ToString();

            time -= pollingTime;
            frameCount = 0;
        }
    }
}
