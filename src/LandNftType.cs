/*
 * Land content kinds; the zero default is Music, while NotNft is the last value.
 */
using UnityEngine;

public enum LandNftType
{
    Music,
    Image,
    Video,
    Ads,
    NotNft,
   
}
