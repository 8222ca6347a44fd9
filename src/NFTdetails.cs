/*
 * Marks a scene object as an NFT display, holding its asset id and music or gallery flags.
 */
using UnityEngine;

public class NFTdetails : MonoBehaviour
{
    public bool isMusic;
    public string nftAssetId;
    public bool isArtGallery = true;
}
