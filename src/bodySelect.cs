/*
 * Keeps one body object active at a time: the first one at Start, or the one picked by charSel.
 */
using UnityEngine;

public class bodySelect : MonoBehaviour
{
    public GameObject[] bodies;
    public int selectedBody = 1;
    void Start()
    {
        this.selectedBody = 1;
        for(var i=0;i<bodies.Length;i++){
            if(i != 0){
                bodies[i].SetActive(false);
            }else{
                bodies[i].SetActive(true);
            }
        }
        
    }

    public void charSel( int z){

        // z is a zero-based index while selectedBody is one-based, so charSel(2) shows bodies[2]
        // and stores 3. An out-of-range z hides every body.
        this.selectedBody = z+1;
        for(var i=0;i<this.bodies.Length;i++){
            if(i != z){
                bodies[i].SetActive(false);
            }else{
                bodies[i].SetActive(true);
            }
        }
    }
}
