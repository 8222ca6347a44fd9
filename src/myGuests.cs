/*
 * Networked guest counter: addG raises it on the server, and the hook copies each synced value
 * into mg.
 */
using UnityEngine;
using UnityEngine.UI;
using Mirror;
using TMPro;

public class myGuests : NetworkBehaviour
{
    [SyncVar (hook = nameof(onGchange))]
    public int guests;
    public int mg;
    private void onGchange(int _Old, int _New)
    {
        mg = _New;
    }
    [Command]
    public void addG()
    {
        this.guests=this.guests+1;
    }
}
