/*
 * Every frame, while the tutorial is shown, blinking is on and the in-game menu is open, this
 * switches on an animated highlight on one of two menu buttons, chosen by the tutorial step.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class Blink_BorderTutorial : MonoBehaviour
{

    [SerializeField] GameObject Teleport;
    [SerializeField] GameObject Place;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (gamemanager.Instance.tutorialManager.gameObject.activeSelf && TutorialManager.Instance.Blinking && InGamePermissionManager.Instance.MenuIsOpen)
        {
            // Step 5 highlights Place and step 8 highlights Teleport. Nothing here turns them off
            // again, and an unassigned field is skipped.
            if (TutorialManager.Instance.tutorialCounter == 5)
            {
                if (Place != null)
                {
                    Place.GetComponent<Animator>().enabled = true;
                    Place.GetComponent<Image>().enabled = true;

                }

            }
            if (TutorialManager.Instance.tutorialCounter == 8)
            {
                if (Teleport != null)
                {
                    Teleport.GetComponent<Image>().color = Color.white;
                    Teleport.GetComponent<Animator>().enabled = true;
                    Teleport.GetComponent<Image>().enabled = true;
                }

            }



        }
    }
}
