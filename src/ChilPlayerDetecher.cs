/*
 * When destroyed, moves the first child that has PlayerMovments to the scene root, so it is no
 * longer a child of this object.
 */
using StarterAssets;
using UnityEngine;

public class ChilPlayerDetecher : MonoBehaviour
{
    private void OnDestroy()
    {
        for (int i = 0; i < this.transform.childCount; i++)
        {
            PlayerMovments pm = transform.GetChild(i).GetComponent<PlayerMovments>();
            if (pm != null)
            {
                pm.transform.parent = null;
                return;
            }
        }
    }
}
