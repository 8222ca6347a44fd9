/*
 * Moves an object between set points on the server and swaps between a standing and an animated
 * model on clients. Start hides the parent object on clients. Update keeps one timer for each
 * role.
 */
using System.Collections.Generic;
using StarterAssets;
using UnityEngine;

public class Swag : MonoBehaviour
{
    [SerializeField] private GameObject standSwag;
    [SerializeField] private GameObject animatedSwag;
    [SerializeField] private float swapModelTime;
    [SerializeField] private float swapPositionTime;
    [SerializeField] private List<Transform> positions = new List<Transform>();
    [SerializeField] private int currentPos;
    private float swapModelTimeTemp, swapPositionTimeTemp;
    
    void Start()
    {
        if (!GameConfig.Get().IsServer())
        {
            transform.parent.gameObject.SetActive(false);
        }
    }

    private void Update()
    {
        var value = Time.deltaTime;
        swapModelTimeTemp += value;
        if (GameConfig.Get().IsServer())
        {
            swapPositionTimeTemp += value;
            if (swapPositionTimeTemp > swapPositionTime)
            {
                // Both timers reset to zero instead of keeping the overshoot, so each period
                // restarts from the frame of the swap.
                swapPositionTimeTemp = 0;
                // Cycles through positions and wraps around; with 3 points the index goes 0, 1, 2,
                // 0. Needs at least one position, since an empty list makes the modulo divide by
                // zero.
                currentPos = (currentPos + 1) % positions.Count;

                transform.position = positions[currentPos].position;
                transform.rotation = positions[currentPos].rotation;
            }
        }
        else
        {
            // Clients alternate which of the two models is active every swapModelTime seconds.
            if (swapModelTimeTemp > swapModelTime)
            {
                swapModelTimeTemp = 0;
            
                if (standSwag.activeInHierarchy)
                {
                    standSwag.SetActive(false);
                    animatedSwag.SetActive(true);
                }
                else
                {
                    standSwag.SetActive(true);
                    animatedSwag.SetActive(false);
                }
            }
        }

        
    }
}
