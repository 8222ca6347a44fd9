/*
 * Offers two callable actions: destroying its own GameObject, or spawning a copy of myCat2.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Mirror;
using TMPro;

public class destroyMe : MonoBehaviour
{
    public GameObject myCat2;
    public GameObject myCatLocation;

    public void doDestroy(){
        Destroy(this.gameObject);
    }
    public void addCat()
    {
        Instantiate(myCat2);
    }
    
}
