/*
 * At start on mobile platforms, replaces the MeshRenderer's material with mobileMat; objects
 * without a MeshRenderer are skipped.
 */
using UnityEngine;

public class MobileMaterialChanger : MonoBehaviour
{
    public Material mobileMat;
    private void Start()
    {
        if (GameConfig.Get().IsMobilePlatform())
        {
            if (GetComponent<MeshRenderer>())
            {
                GetComponent<MeshRenderer>().material = mobileMat;
            }
        }
    }
}
