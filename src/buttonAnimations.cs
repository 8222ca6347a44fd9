using TMPro;
using UnityEngine;

/// <summary>
/// Greys the first child's text while the button is not interactable and plays a press animation on
/// demand.
/// </summary>
public class buttonAnimations : MonoBehaviour
{
    //this script animates ui elements 
    
    
    public Animator pressAnim;
    void Start()
    {
        
    }
   
    void Update() 
    {
        //when the button is inactive text will be gray, when it is active text will be white
        if (  !gameObject.GetComponent<UnityEngine.UI.Button>().interactable ) 
        {
            // Expects the label as the first child with a TMP_Text on it; the colour is rewritten
            // every frame.
            transform.GetChild(0).GetComponent<TMP_Text>().color = Color.gray;
        }
        else
        {
            gameObject.transform.GetChild(0).GetComponent<TMP_Text>().color = Color.white;

        }
    }


    public void Press()
    {
        //press animation
        pressAnim.Play("buttonAnimates");
    }
    
    
    
    
}
