/*
 * At start, disables every collider in boxColls when the scene's land data contains an entry whose
 * land id is "d36"; otherwise it leaves them untouched.
 */
using UnityEngine;

public class TemporyLandColliderDisabler : MonoBehaviour
{
    public BoxCollider[] boxColls;

    void Start()
    {
        var landData = SceneContent.Get().MyLandsData.Find(x => x.landId == "d36");

        if (landData != null)
        {
            for (int i = 0; i < boxColls.Length; i++)
            {
                boxColls[i].enabled = false;
            }
        }
    }
}
