/*
 * Tracks the land the local player stands on, on clients only. Entering a layer-20 trigger finds
 * the LandCode on the trigger's parent. OnLandEnter then moves that land's first child to layer
 * 17, marks the land entered and records it in ReferenceManager. Because the exit handler watches
 * layer 17, this same child now serves as the exit trigger. Leaving it calls OnLandExit, which
 * returns the child to layer 20. If that land was the recorded one, OnLandExit also clears it,
 * unblocks the jetpack and shows the HUD again.
 */
using StarterAssets;
using TMPro;
using UnityEngine;

public class PlayerItemInteractor : MonoBehaviour
{
    private PlayerMovments _playerMovement;

    // Start is called before the first frame update
    void Start()
    {
        _playerMovement = GetComponentInParent<PlayerMovments>();
    }

    public void OnLandEnter(LandCode landCode)
    {
        InteractionsManager.Instance.ForceDisablePointUi();
  
        landCode.transform.GetChild(0).gameObject.layer = 17;

        landCode.SetMainPlayerEnteredLand(true, false);
        ReferenceManager.Instance.mainPlayerEnteredLand = landCode;
    }

    public void OnLandExit(LandCode landCode, bool forceExit = false)
    {
        if (!forceExit)
        {
            float  currentPlayerHeight = ReferenceManager.Instance.playerMovments.transform.position.y;
        
            // Unless forced, a player within 5 units of the land height still counts as on it:
            // height 100 and y 103 differ by 3, so the exit is ignored.
            if(Mathf.Abs(landCode.height - currentPlayerHeight) < 5f)
            {
                return;
            }
        }

        landCode.SetMainPlayerEnteredLand(false, false);

        landCode.transform.GetChild(0).gameObject.layer = 20;

        if(ReferenceManager.Instance.mainPlayerEnteredLand == landCode)
        {
            ReferenceManager.Instance.mainPlayerEnteredLand = null;
            InGamePermissionManager.Instance.jetPackBlock = false;

            ReferenceManager.Instance.hudObject.SetActive(true);
        }
        
    }
    private void OnTriggerEnter(Collider other)
    {
        if (GameConfig.Get().IsServer())
        {
            return;
        }

   
        // Ignores triggers on other players' objects; only the local player's interactor acts.
        if (ReferenceManager.Instance.playerMovments != _playerMovement)
        {
            return;
        }


        if (other.gameObject.layer == 20) //Obb layer is "GravityOrb"
        {
            var landCode = other.transform.parent.GetComponent<LandCode>();
            OnLandEnter(landCode);
            return;
        }
    }


    void OnTriggerExit(Collider other)
    {
        if (GameConfig.Get().IsServer())
        {
            return;
        }

        if (ReferenceManager.Instance.playerMovments != _playerMovement)
        {
            return;
        }

        if (other.gameObject.layer == 17 && other.gameObject.transform.parent != null) //main layer is DrawableTrigger
        {

            var landCode = other.transform.parent.GetComponent<LandCode>();
            if(landCode)
                OnLandExit(landCode);
            return;
        }


    }
}
