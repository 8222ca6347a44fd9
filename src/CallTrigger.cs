/*
 * When the player enters, hands its two group names to the CallManager, enables a neighbouring
 * trigger and disables its own GameObject.
 */
using UnityEngine;

public class CallTrigger : MonoBehaviour
{
    public string nameActive, nameDeActive;
    public CallManager MeshCaller;
    public GameObject NeighborCollider;
    
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            CallObj();
            NeighborCollider.SetActive(true);
            this.gameObject.SetActive(false);
        }
    }
    public void CallObj()
    {
        Debug.Log("CallObj"+nameDeActive);
        // Both names are written before start is set, so the manager's next Update sees the
        // complete request.
        MeshCaller.objNamesShow=nameActive;
        MeshCaller.objNamesHide=nameDeActive;
        MeshCaller.start=true;
        
    }
}
