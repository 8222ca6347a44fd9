/*
 * One-shot client-side trigger: when the local player's movement object enters, it runs
 * EventSelector for the configured place, activates ExitDetector and deactivates its own
 * GameObject, so it cannot fire again until something reactivates it.
 */
using UnityEngine;

public class Enter_detector : MonoBehaviour
{

    /// <summary>
    /// Chosen in the Inspector through the places field; each value has its own case in
    /// EventSelector.
    /// </summary>
    public enum Places { MusumOfArtGallery, MayorsHouse, NFTShop, NightClub, LantaLio, LorsaBex, EvriVex }

    [SerializeField] GameObject ExitDetector;
    [SerializeField] Places places;


    // Trigger that is on small plane besice teleport button which allows to check if player wants to teleport or walk inside
    private void OnTriggerEnter(Collider other)
    {
        if (GameConfig.Get().IsServer())
            return;


        if (other.gameObject == ReferenceManager.Instance.playerMovments.gameObject)
        {
            EventSelector(places);

            ExitDetector.SetActive(true);
            gameObject.SetActive(false);
        }
    }

    void EventSelector(Places placeName)
    {
        switch (placeName)
        {
            case Places.MusumOfArtGallery:
                break;
            case Places.MayorsHouse:
                break;
            case Places.NFTShop:
                break;
            case Places.NightClub:
                break;
            case Places.LantaLio:
                break;

            case Places.LorsaBex:
                break;
            case Places.EvriVex:
                break;
        }
        
    }
}
