/*
 * A plain data holder for one billboard's goods, asset, text, price, QR code, audio and music
 * file.
 */
using UnityEngine;

public class billBoardDetail : MonoBehaviour {

    public string goods;
    public string assetID;
    public string title;
    public string description;
    public string price;
    public string qrcode;
    public AudioSource audioSource;
    public string musicFileName="";
}
