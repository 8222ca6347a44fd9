/*
 * On clients the geometry is shown when the object wakes. On every instance the DJ table collider
 * is disabled when the scene's access points contain djTableCode.
 */
using UnityEngine;
using Mirror;


public class NightClubeCode : MonoBehaviour
{
    [SerializeField] private GameObject geometryObject;


    [SerializeField] private BoxCollider djTableCollider;
    [SerializeField] private string djTableCode;

    void Awake()
    {
        if (!GameConfig.Get().IsServer())
        {
            geometryObject.SetActive(true);
        }

        DisableDjTableCollider();
    }

    void DisableDjTableCollider()
    {
        // Without a matching access point the collider keeps its current enabled state.
        if (SceneContent.Get().accessPoints.Contains(djTableCode))
        {
            djTableCollider.enabled = false;
        }
    }
}
