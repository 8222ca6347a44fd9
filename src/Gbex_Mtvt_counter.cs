/*
 * Shows the player's two currency values from player data once, when the object starts.
 */
using TMPro;
using UnityEngine;

public class Gbex_Mtvt_counter : MonoBehaviour
{
    public TMP_Text gbexText;
    public TMP_Text mtvtText;
    void Start()
    {
        gbexText.text = gamemanager.Instance.playerdata.gbex;
        mtvtText.text =  gamemanager.Instance.playerdata.mtvt;
    }

  
}
