using System.Collections.Generic;
using UnityEngine;

namespace StarterAssets
{
    /// <summary>
    /// The mobile on-screen controls: the map toggles, and the land buttons that press the numbered keys
    /// of the land the player is in.
    /// </summary>
    public class UICanvasControllerInput : MonoBehaviour
    {
        [Header("Land Buttons")]
        public List<GameObject> landButtonInputObjects = new List<GameObject>();

        [Header("Map")]
        public GameObject mapToggle1Object;
        public GameObject mapToggle2Object;

        /// <summary>Shows or hides every land button; each land's input components show theirs again.</summary>
        public void SetLandButtonInputActivation(bool isActive)
        {
            for (int i = 0; i < landButtonInputObjects.Count; i++)
            {
                landButtonInputObjects[i].SetActive(isActive);
            }
        }

        public void LandButtonPressedDown(int number)
        {
            LandCode land = ReferenceManager.Instance.mainPlayerEnteredLand;
            if (land != null)
            {
                land.MobileButtonPressedDownOnLand(number);
            }
        }

        public void LandButtonPressedUp(int number)
        {
            LandCode land = ReferenceManager.Instance.mainPlayerEnteredLand;
            if (land != null)
            {
                land.MobileButtonPressedUpOnLand(number);
            }
        }
    }
}
