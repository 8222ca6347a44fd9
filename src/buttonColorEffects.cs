/*
 * Fades a button's image to newAlpha while the Button is not interactable and sets its alpha back
 * to 255 otherwise, checking every frame.
 */
using UnityEngine;

public class buttonColorEffects : MonoBehaviour
{
    public UnityEngine.UI.Image buttonTexture;
    public float newAlpha;
    void Start()
    {
        // Start replaces any Image assigned in the Inspector with the one on this GameObject.
        buttonTexture = gameObject.GetComponent<UnityEngine.UI.Image>();
    }

   
    void Update()
    {
        Color buttonTextureColor;
        //when the button is not interactable make it transparent
        if(  !gameObject.GetComponent<UnityEngine.UI.Button>().interactable)
        {
           buttonTextureColor = buttonTexture.color;
           buttonTextureColor.a = newAlpha;
           buttonTexture.color = buttonTextureColor;
        }
        else
        {
            buttonTextureColor = buttonTexture.color;
            buttonTextureColor.a = 255;
            buttonTexture.color = buttonTextureColor;
        }

    }
}
