/*
 * A menu tile for one item, land or jet pack, owned or not. Each time it is enabled it loads its
 * picture from a link once and builds its title. It then marks itself owned or not by the item's
 * level in SceneContent, showing a tick when NftManager reports the item as allowed. Tapping the
 * tile toggles the item through NftManager. Jet packs exclude one another within jetpacksList,
 * need the player to be grounded, and are put on or taken off the character.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
public class NftMenuShowItem : MonoBehaviour
{
    /// <summary>
    /// Selects which level and allow flag OnEnable reads; a type with no case in the switch gets no
    /// level line and no owned styling.
    /// </summary>
    public NftType NftType;
    public Image mainPicImage;
    public GameObject mainPicObject;
    /// <summary>
    /// The tick's active state is the item's on/off state: ToggleThisNft reads it and flips it. Its
    /// parent is the tick area, which ownership shows or hides.
    /// </summary>
    public GameObject tikObject;
    public CanvasGroup cg;
    public string nftName;
    public TMPro.TMP_Text title;
    public TMPro.TMP_Text landIdText;
    //For Land

    public string imageDownloadLink;
    /// <summary>
    /// A non-empty landId makes this a land tile, titled with the land's name and with its id on a
    /// second line.
    /// </summary>
    public MyLandData MyLandData;


    /// <summary>
    /// Other jet pack tiles, which are switched off when this one is selected.
    /// </summary>
    public List<NftMenuShowItem> jetpacksList = new List<NftMenuShowItem>();
    public bool isJetPack;
    /// <summary>
    /// Index into GameConfig's jet pack configs for the title; it is also the value passed to
    /// SetJetPackOnCharacter and saved as the selected jet pack.
    /// </summary>
    public int jetPackIndex;

    /// <summary>
    /// Set only after a successful download, so later enables skip the request while failed or
    /// interrupted downloads are retried.
    /// </summary>
    bool imageDownloaded;
    void OnEnable()
    {
        // Started on every enable. OnDisable stops it, so a tile hidden mid-download tries again
        // next time.
        StartCoroutine(DownloadImage(imageDownloadLink));

        if (string.IsNullOrEmpty(MyLandData.landId))
        {
            title.text = nftName;
        }
        else
        {
            title.text = MyLandData.name;
            landIdText.text = "Land: " + MyLandData.landId+ System.Environment.NewLine;
        }
        // Runs after the land or name title is set, so a jet pack's configured show name replaces
        // either one before the level is appended.
        CheckJetPack();
        switch (NftType)
        {
            // Example: a Running level of 2 appends a new line and "2" to the title, shows the
            // tick only if RunningAllow is set, and styles the tile as owned. Level 0 appends "0"
            // and dims the tile.
            case NftType.Running:
                if (SceneContent.Get().RunningLevel > 0)
                {
                    tikObject.SetActive(NftManager.Instance.RunningAllow);
                    title.text += System.Environment.NewLine + SceneContent.Get().RunningLevel;
                    HaveThisItem();
                }
                else
                {
                    DontHaveThisItem();
                    title.text += System.Environment.NewLine + "0";
                }
                break;
            case NftType.Jumping:
                if (SceneContent.Get().JumpingLevel > 0)
                {
                    tikObject.SetActive(NftManager.Instance.JumpingAllow);
                    title.text += System.Environment.NewLine + SceneContent.Get().JumpingLevel;
                    HaveThisItem();
                }
                else
                {
                    DontHaveThisItem();
                    title.text += System.Environment.NewLine + "0";
                }
                break;
            case NftType.CatWalk:
                if (SceneContent.Get().CatWalkLevel > 0)
                {
                    tikObject.SetActive(NftManager.Instance.CatWalkAllow);
                    title.text += System.Environment.NewLine + SceneContent.Get().CatWalkLevel;
                    HaveThisItem();
                }
                else
                {
                    DontHaveThisItem();
                    title.text += System.Environment.NewLine + "0";
                }
                break;
            // HaveThisItem runs before the append here, which gives the same result because it
            // changes only opacity, the tick area and the title color.
            case NftType.HappyWalk:
                if (SceneContent.Get().HappyWalkLevel > 0)
                {
                    tikObject.SetActive(NftManager.Instance.HappyWalkAllow);
                    HaveThisItem();
                    title.text += System.Environment.NewLine + SceneContent.Get().HappyWalkLevel;
                }
                else
                {
                    DontHaveThisItem();
                    title.text += System.Environment.NewLine + "0";
                }
                break;
            case NftType.BreakDance:
                if (SceneContent.Get().BreakDanceLevel > 0)
                {
                    tikObject.SetActive(NftManager.Instance.BreakDanceAllow);
                    HaveThisItem();
                    title.text += System.Environment.NewLine + SceneContent.Get().BreakDanceLevel;
                }
                else
                {
                    DontHaveThisItem();
                    title.text += System.Environment.NewLine + "0";
                }
                break;
            case NftType.GangamStyle:
                if (SceneContent.Get().GangamStyleLevel > 0)
                {
                    tikObject.SetActive(NftManager.Instance.GangamStyleAllow);
                    HaveThisItem();
                    title.text += System.Environment.NewLine + SceneContent.Get().GangamStyleLevel;
                }
                else
                {
                    DontHaveThisItem();
                    title.text += System.Environment.NewLine + "0";
                }
                break;
            // Reads the level and allow members spelled MacaranaDance in SceneContent and
            // NftManager.
            case NftType.MacarenaDance:
                if (SceneContent.Get().MacaranaDanceLevel > 0)
                {
                    tikObject.SetActive(NftManager.Instance.MacaranaDanceAllow);
                    HaveThisItem();
                    title.text += System.Environment.NewLine + SceneContent.Get().MacaranaDanceLevel;
                }
                else
                {
                    DontHaveThisItem();
                    title.text += System.Environment.NewLine + "0";
                }
                break;

            // Skate and the jet pack cases below use NftManager flags prefixed "has". Each jet
            // pack type reads its own numbered level and flag.
            case NftType.Skate:
                if (SceneContent.Get().SkateLevel > 0)
                {
                    tikObject.SetActive(NftManager.Instance.hasSkateAllow);
                    HaveThisItem();
                    title.text += System.Environment.NewLine + SceneContent.Get().SkateLevel;
                }
                else
                {
                    DontHaveThisItem();
                    title.text += System.Environment.NewLine + "0";
                }
                break;
            case NftType.Jetpack0:
                if (SceneContent.Get().jetpack0Level > 0)
                {
                    tikObject.SetActive(NftManager.Instance.hasJetpack0Allow);
                    HaveThisItem();
                    title.text += System.Environment.NewLine + SceneContent.Get().jetpack0Level;
                }
                else
                {
                    DontHaveThisItem();
                    title.text += System.Environment.NewLine + "0";
                }
                break;
            case NftType.Jetpack1:
                if (SceneContent.Get().jetpack1Level > 0)
                {
                    tikObject.SetActive(NftManager.Instance.hasJetpack1Allow);
                    HaveThisItem();
                    title.text += System.Environment.NewLine + SceneContent.Get().jetpack1Level;
                }
                else
                {
                    DontHaveThisItem();
                    title.text += System.Environment.NewLine + "0";
                }
                break;
            case NftType.Jetpack2:
                if (SceneContent.Get().jetpack2Level > 0)
                {
                    tikObject.SetActive(NftManager.Instance.hasJetpack2Allow);
                    HaveThisItem();
                    title.text += System.Environment.NewLine + SceneContent.Get().jetpack2Level;
                }
                else
                {
                    DontHaveThisItem();
                    title.text += System.Environment.NewLine + "0";
                }
                break;
            case NftType.Jetpack3:
                if (SceneContent.Get().jetpack3Level > 0)
                {
                    tikObject.SetActive(NftManager.Instance.hasJetpack3Allow);
                    HaveThisItem();
                    title.text += System.Environment.NewLine + SceneContent.Get().jetpack3Level;
                }
                else
                {
                    DontHaveThisItem();
                    title.text += System.Environment.NewLine + "0";
                }
                break;
            case NftType.Jetpack4:
                if (SceneContent.Get().jetpack4Level > 0)
                {
                    tikObject.SetActive(NftManager.Instance.hasJetpack4Allow);
                    HaveThisItem();
                    title.text += System.Environment.NewLine + SceneContent.Get().jetpack4Level;
                }
                else
                {
                    DontHaveThisItem();
                    title.text += System.Environment.NewLine + "0";
                }
                break;
            case NftType.Jetpack5:
                if (SceneContent.Get().jetpack5Level > 0)
                {
                    tikObject.SetActive(NftManager.Instance.hasJetpack5Allow);
                    HaveThisItem();
                    title.text += System.Environment.NewLine + SceneContent.Get().jetpack5Level;
                }
                else
                {
                    DontHaveThisItem();
                    title.text += System.Environment.NewLine + "0";
                }
                break;
            case NftType.Jetpack6:
                if (SceneContent.Get().jetpack6Level > 0)
                {
                    tikObject.SetActive(NftManager.Instance.hasJetpack6Allow);
                    HaveThisItem();
                    title.text += System.Environment.NewLine + SceneContent.Get().jetpack6Level;
                }
                else
                {
                    DontHaveThisItem();
                    title.text += System.Environment.NewLine + "0";
                }
                break;
            // The weapon cases follow the same pattern, each with its own level and allow flag.
            case NftType.RevolverWeapon:
                if (SceneContent.Get().RevolverWeaponLevel > 0)
                {
                    tikObject.SetActive(NftManager.Instance.RevolverWeaponAllow);
                    HaveThisItem();
                    title.text += System.Environment.NewLine + SceneContent.Get().RevolverWeaponLevel;
                }
                else
                {
                    DontHaveThisItem();
                    title.text += System.Environment.NewLine + "0";
                }
                break;
            case NftType.UziWeapon:
                if (SceneContent.Get().UziWeaponLevel > 0)
                {
                    tikObject.SetActive(NftManager.Instance.UziWeaponAllow);
                    HaveThisItem();
                    title.text += System.Environment.NewLine + SceneContent.Get().UziWeaponLevel;
                }
                else
                {
                    DontHaveThisItem();
                    title.text += System.Environment.NewLine + "0";
                }
                break;
            case NftType.ShotgunWeapon:
                if (SceneContent.Get().ShotgunWeaponLevel > 0)
                {
                    tikObject.SetActive(NftManager.Instance.ShotgunWeaponAllow);
                    HaveThisItem();
                    title.text += System.Environment.NewLine + SceneContent.Get().ShotgunWeaponLevel;
                }
                else
                {
                    DontHaveThisItem();
                    title.text += System.Environment.NewLine + "0";
                }
                break;
            case NftType.M4Weapon:
                if (SceneContent.Get().M4WeaponLevel > 0)
                {
                    tikObject.SetActive(NftManager.Instance.M4WeaponAllow);
                    HaveThisItem();
                    title.text += System.Environment.NewLine + SceneContent.Get().M4WeaponLevel;
                }
                else
                {
                    DontHaveThisItem();
                    title.text += System.Environment.NewLine + "0";
                }
                break;

        }
    }

    void CheckJetPack()
    {
        // Overrides the title only for jet pack tiles; jetPackIndex must be a valid index into the
        // config list.
        if (isJetPack)
        {
            title.text = GameConfig.Get().jetpackConfigsList[jetPackIndex].showName;
        }
    }
    void OnDisable()
    {
        StopAllCoroutines();
    }
    /// <summary>
    /// Handles a tap on the tile, using the tick's current state to choose between switching off
    /// and switching on.
    /// </summary>
    public void ToggleThisNft()
    {

        // While the player is not grounded, a jet pack tile only shows the jetPackNotOnSky object,
        // whichever way it would have toggled.
        if (!ReferenceManager.Instance.playerMovments.Grounded && isJetPack)
        {
            ReferenceManager.Instance.jetPackNotOnSky.SetActive(true);
            return;
        }
        // While jet packs are blocked, a jet pack can still be switched off but not on.
        if ((isJetPack && InGamePermissionManager.Instance.jetPackBlock && !tikObject.activeInHierarchy ))
        {
            return;
        }

            // activeInHierarchy also depends on the tick's parent area being active, not only on
            // the tick itself.
            if (tikObject.activeInHierarchy)
        {

            tikObject.SetActive(false);
            NftManager.Instance.ChangeToggleNftAllow(NftType, false);
            // Switching a jet pack off clears the active flag and passes -1 to take it off the
            // character.
            if (isJetPack)// if its a jetPack toggle 
            {
                InGamePermissionManager.Instance.jetPackIsActive = false;
                ReferenceManager.Instance.playerMovments.SetJetPackOnCharacter(-1);
            }

        }
        else
        {
            // if select jetPack
            if (isJetPack)
            {
                // Every listed jet pack is unticked and has its allow flag cleared first, so among
                // the listed tiles only this one stays ticked. If the list includes this tile, it
                // is ticked again just below.
                for (int i = 0; i < jetpacksList.Count; i++)
                {
                    jetpacksList[i].ForceDisableThisNft();
                }

            }
            tikObject.SetActive(true);
            NftManager.Instance.ChangeToggleNftAllow(NftType, true);
            PlayerPrefs.SetInt("SelectedJetPackIndex", jetPackIndex);
            // Only jet packs are put on the character; other items only change their allow flag.
            if (isJetPack)// if its a jetPack toggle 
            {
                ReferenceManager.Instance.playerMovments.SetJetPackOnCharacter(jetPackIndex);
            }
        }
        // Called once after either branch, but not after the early returns above.
        NftManager.Instance.OnNftParametersChanged();
    }
    /// <summary>
    /// Unticks the tile and clears its allow flag without touching the character, the saved prefs
    /// or OnNftParametersChanged; ToggleThisNft makes that call itself afterwards.
    /// </summary>
    public void ForceDisableThisNft()
    {
        tikObject.SetActive(false);
        NftManager.Instance.ChangeToggleNftAllow(NftType, false);

    }
    /// <summary>
    /// Owned look: full opacity, a visible tick area and a green title.
    /// </summary>
    void HaveThisItem()
    {
        cg.alpha = 1;
        tikObject.transform.parent.gameObject.SetActive(true);
        title.color = Color.green;
    }
    /// <summary>
    /// Unowned look: half opacity and a hidden tick area; the title color is left as it was.
    /// </summary>
    void DontHaveThisItem()
    {
        cg.alpha = 0.5f;
        tikObject.transform.parent.gameObject.SetActive(false);
    }
    IEnumerator DownloadImage(string link)
    {
        // Once an image has loaded for this tile it is not fetched again, even if
        // imageDownloadLink has changed.
        if (imageDownloaded)
        {
            yield break;
        }

        // A texture request, so on success the download handler yields a Texture2D.
        using (UnityWebRequest webRequest = UnityWebRequestTexture.GetTexture(link))
        {

            // Wait for download to finish
            yield return webRequest.SendWebRequest();

            // Handle the result.
            switch (webRequest.result)
            {
                // Connection and processing failures are only logged; imageDownloaded stays false,
                // so the next enable retries.
                case UnityWebRequest.Result.ConnectionError:
                case UnityWebRequest.Result.DataProcessingError:
                    Debug.LogError(": Error: " + webRequest.error);
                    break;
                case UnityWebRequest.Result.ProtocolError:
                    Debug.LogError(": HTTP Error: " + webRequest.error);
                    break;
                case UnityWebRequest.Result.Success:
                    Texture2D tex = ((DownloadHandlerTexture)webRequest.downloadHandler).texture;
                    // The sprite covers the full texture, with its pivot at the bottom-left corner
                    // (Vector2.zero).
                    mainPicImage.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
                    // The picture object is shown only after a texture has loaded.
                    mainPicObject.SetActive(true);
                    imageDownloaded = true;
                    break;
            }
        }
    }

}
