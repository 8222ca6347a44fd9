using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Shows a collectible picture on a placed frame model: the saved link is downloaded and put on
/// the frame's surface, and the player can open the picture and then visit the link. Music and
/// video player models carry this component with their type set on the prefab.
/// </summary>
public class NftShowerOnLandForModel : MonoBehaviour
{
    public LandNftType landNftType = LandNftType.NotNft;
    public LandCode myLandCode;
    /// <summary>
    /// The model's code, its pack, category, type and model numbers joined, e.g. "0202".
    /// </summary>
    public string modelCode;
    public string nftLink;

    /// <summary>
    /// Frame models that show a picture: landscape, portrait and square, the codes NftManager opens
    /// its pop-ups for.
    /// </summary>
    public List<string> pictureFrameModelCodes = new List<string> { "0202", "0203", "0204" };

    private Texture2D loadedTexture;
    private Sprite loadedSprite;

    /// <summary>
    /// Records the model code and link; for a picture frame it downloads the picture and shows it
    /// on the frame. A failed download leaves the frame as it is and not interactable.
    /// </summary>
    public IEnumerator CheckModelCodesOnLoadForNftIE(string modelId, string link, LandCode landCode)
    {
        myLandCode = landCode;
        modelCode = modelId;
        nftLink = link;

        if (pictureFrameModelCodes.Contains(modelCode))
        {
            landNftType = LandNftType.Image;
        }
        if (landNftType != LandNftType.Image || string.IsNullOrEmpty(link))
        {
            yield break;
        }

        using (UnityWebRequest webRequest = UnityWebRequestTexture.GetTexture(link))
        {
            yield return webRequest.SendWebRequest();
            if (webRequest.result != UnityWebRequest.Result.Success)
            {
                Debug.Log("Nft picture could not be loaded: " + webRequest.error);
                yield break;
            }
            // The model may have been removed while the picture was downloading.
            if (this == null)
            {
                yield break;
            }
            loadedTexture = DownloadHandlerTexture.GetContent(webRequest);
            loadedSprite = null;
        }

        ShowTextureOnModel();
    }

    /// <summary>
    /// The picture goes on the renderers of the clickable parts (NtfInteract children); a frame
    /// without such parts shows it on its own renderer.
    /// </summary>
    private void ShowTextureOnModel()
    {
        List<Renderer> surfaces = new List<Renderer>();
        NtfInteract[] interactParts = GetComponentsInChildren<NtfInteract>(true);
        for (int i = 0; i < interactParts.Length; i++)
        {
            Renderer r = interactParts[i].GetComponent<Renderer>();
            if (r != null)
            {
                surfaces.Add(r);
            }
        }
        if (surfaces.Count == 0 && GetComponent<Renderer>() != null)
        {
            surfaces.Add(GetComponent<Renderer>());
        }
        for (int i = 0; i < surfaces.Count; i++)
        {
            surfaces[i].material.mainTexture = loadedTexture;
        }
    }

    /// <summary>
    /// Only a picture frame whose picture has loaded can be opened.
    /// </summary>
    public bool CanInteract()
    {
        return landNftType == LandNftType.Image && loadedTexture != null && !string.IsNullOrEmpty(nftLink);
    }

    /// <summary>
    /// Visits the picture's link in the browser.
    /// </summary>
    public void Interact()
    {
        if (!CanInteract())
        {
            return;
        }
        Application.OpenURL(nftLink);
    }

    /// <summary>
    /// The loaded picture as a sprite for the pop-up, made once and reused; null before it loads.
    /// </summary>
    public Sprite GetSpriteTextureNft()
    {
        if (loadedTexture == null)
        {
            return null;
        }
        if (loadedSprite == null)
        {
            loadedSprite = Sprite.Create(loadedTexture, new Rect(0f, 0f, loadedTexture.width, loadedTexture.height),
                new Vector2(0.5f, 0.5f), 100);
        }
        return loadedSprite;
    }
}
