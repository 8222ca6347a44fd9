/*
 * Forwards interaction from this object to the nearest NftShowerOnLandForModel in its parents,
 * found once in Start; without one, InteractNft does nothing and ParentHasInteraction returns
 * false.
 */
using UnityEngine;

public class NtfInteract : MonoBehaviour
{
    public NftShowerOnLandForModel nfs;
    void Start()
    {
        nfs = this.gameObject.GetComponentInParent<NftShowerOnLandForModel>();
    }

    public void InteractNft()
    {
        if(nfs == null)
        {
            return;
        }
        
        nfs.Interact();
    }

    public bool ParentHasInteraction()
    {
        if (nfs == null)
        {
            return false;
        }

        return nfs.CanInteract();

    }

    public Sprite GetSpriteTextureNft()
    {
        return nfs.GetSpriteTextureNft();
    }
}
