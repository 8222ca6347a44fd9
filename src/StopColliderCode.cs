/*
 * Hides the MeshRenderer at start and then, about once per second, shows it only while the player
 * is within 50 units of this object.
 */
using UnityEngine;

public class StopColliderCode : MonoBehaviour
{

    private float distToPlayer;
    private MeshRenderer _meshRenderer;
    // Start is called before the first frame update
    void Start()
    {
        _meshRenderer=GetComponent<MeshRenderer>();

        _meshRenderer.enabled=false;
        
    }

    float timer=0;

    void FixedUpdate()
    {
        // Inside FixedUpdate, Time.deltaTime is the fixed step, so the timer passes 1 after about
        // one second of fixed updates.
        timer+=Time.deltaTime;


        //reduce chance of updating this script 
        if(timer>1)


        {
            timer=0;


            distToPlayer=Vector3.Distance(transform.position,ReferenceManager.Instance.playerMovments.transform.position);

            if(distToPlayer<50)
            {
                _meshRenderer.enabled=true;
            }
            else
            {
                 _meshRenderer.enabled=false;

            }
        }

        
        
    }
}
