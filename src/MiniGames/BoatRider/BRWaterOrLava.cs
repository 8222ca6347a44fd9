/*
 * Gives each object a random material from waterTypes when it starts.
 */
using UnityEngine;

namespace MiniGames.BoatRider
{
    public class BRWaterOrLava : MonoBehaviour
    {
        public Material[] waterTypes;

        // Start is called before the first frame update
        void Start()
        {
            if(transform.GetComponent<Renderer>()){
                if(waterTypes.Length>0){
                    // The max of the int overload of Random.Range is exclusive, so every index is
                    // valid.
                    int no = Random.Range(0,waterTypes.Length);
                    if(waterTypes[no]){
                        transform.GetComponent<Renderer>().material = waterTypes[no];
                    }
                }
            }
        }
    }
}
