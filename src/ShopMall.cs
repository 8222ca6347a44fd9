/*
 * On mobile platforms, Start runs a material conversion routine over the listed shop materials.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopMall : MonoBehaviour
{
    public List<Material> shopMaterials = new List<Material>();
    void Start()
    {
        if (Application.isMobilePlatform)
        {
            ConvertMaterialsToMobile();
        }
    }
    void ConvertMaterialsToMobile()
    {
        for (int i = 0; i < shopMaterials.Count; i++)
        {
        }
    }
}
