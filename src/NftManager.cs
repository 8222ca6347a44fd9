/*
 * Keeps per-player toggles for NFT-granted abilities, stores the levels those NFTs grant, applies
 * both to the local player, and runs an image popup. Toggles live in PlayerPrefs, where 0 means
 * allowed; CheckNftAllows mirrors them into the bool fields at Start and after each
 * ChangeToggleNftAllow. SetNftParameters parses a comma-separated level list into sceneContent.
 * OnNftParametersChanged then sets the walk blend and the sprint, jump and skate state.
 * OpenNftImagePupUp remembers the clicked item for VisitLastSelectedLinkNftImage, and
 * ClosePupUpNftImage restores cursor lock and player control.
 */
using UnityEngine;

public class NftManager : MonoBehaviour
{

    /// <summary>
    /// Set in Awake and cleared in OnDestroy. Destroying any instance clears it, even when another
    /// instance woke later.
    /// </summary>
    public static NftManager Instance;

    /// <summary>
    /// SetNftParameters writes levels here and OnNftParametersChanged reads them, so it must be
    /// assigned before either runs.
    /// </summary>
    public SceneContent sceneContent;

    /// <summary>
    /// Each flag is true when its PlayerPrefs key holds 0. Change them through
    /// ChangeToggleNftAllow, because CheckNftAllows overwrites every flag on each refresh.
    /// </summary>
    public bool RunningAllow;
    public bool JumpingAllow;
    public bool CatWalkAllow;
    public bool HappyWalkAllow;
    public bool BreakDanceAllow;
    public bool GangamStyleAllow;
    public bool MacaranaDanceAllow;
    public bool hasSkateAllow;
    public bool hasJetpack0Allow;
    public bool hasJetpack1Allow;
    public bool hasJetpack2Allow;
    public bool hasJetpack3Allow;
    public bool hasJetpack4Allow;
    public bool hasJetpack5Allow;
    public bool hasJetpack6Allow;
    public bool RevolverWeaponAllow;
    public bool UziWeaponAllow;
    public bool ShotgunWeaponAllow;
    public bool M4WeaponAllow;
    /// <summary>
    /// There is one popup root and one image slot per aspect; OpenNftImagePupUp picks the pair from
    /// the item's model code.
    /// </summary>
    public GameObject nftLandscapeObjectPopUp;
    public GameObject nftPortraitObjectPopUp;
    public GameObject nftSquareObjectPopUp;
    public UnityEngine.UI.Image nftLandscapeImagePopUp;
    public UnityEngine.UI.Image nftPortraitImagePopUp;
    public UnityEngine.UI.Image nftSquareImagePopUp;

    /// <summary>
    /// Stays null until the first OpenNftImagePupUp, so VisitLastSelectedLinkNftImage depends on a
    /// popup having been opened.
    /// </summary>
    private NtfInteract lastNftInteract;


    private void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        Instance = null;
    }

    void Start()
    {
        CheckNftAllows();
    }

    /// <summary>
    /// PlayerPrefs.GetInt returns its default for a key never written. That default is 0 for the
    /// walk, dance, skate and weapon keys, so those start allowed, but 1 for the jetpack keys, so
    /// every jetpack starts off until a 0 is stored.
    /// </summary>
    private void CheckNftAllows()
    {
        RunningAllow = PlayerPrefs.GetInt("AllowRunningNft") == 0;
        JumpingAllow = PlayerPrefs.GetInt("AllowJumpingNft") == 0;
        CatWalkAllow = PlayerPrefs.GetInt("AllowCatNft") == 0;
        HappyWalkAllow = PlayerPrefs.GetInt("AllowHappyNft") == 0;
        BreakDanceAllow = PlayerPrefs.GetInt("AllowBreakDanceNft") == 0;
        GangamStyleAllow = PlayerPrefs.GetInt("AllowGangamStyleNft") == 0;
        MacaranaDanceAllow = PlayerPrefs.GetInt("AllowMacaranaNft") == 0;
        hasSkateAllow = PlayerPrefs.GetInt("AllowSkateNft") == 0;
        hasJetpack0Allow = PlayerPrefs.GetInt("AllowJetPack0", 1) == 0;
        hasJetpack1Allow = PlayerPrefs.GetInt("AllowJetPack1", 1) == 0;
        hasJetpack2Allow = PlayerPrefs.GetInt("AllowJetPack2", 1) == 0;
        hasJetpack3Allow = PlayerPrefs.GetInt("AllowJetPack3", 1) == 0;
        hasJetpack4Allow = PlayerPrefs.GetInt("AllowJetPack4", 1) == 0;
        hasJetpack5Allow = PlayerPrefs.GetInt("AllowJetPack5", 1) == 0;
        hasJetpack6Allow = PlayerPrefs.GetInt("AllowJetPack6", 1) == 0;
        RevolverWeaponAllow = PlayerPrefs.GetInt("AllowRevolverNft") == 0;
        UziWeaponAllow = PlayerPrefs.GetInt("AllowUziNft") == 0;
        ShotgunWeaponAllow = PlayerPrefs.GetInt("AllowShotgunNft") == 0;
        M4WeaponAllow = PlayerPrefs.GetInt("AllowM4Nft") == 0;
    }

    /// <summary>
    /// Stores the toggle inverted, so allow true writes 0 and false writes 1, under the same key
    /// CheckNftAllows reads. It then re-reads all keys so the fields match. A type without a case
    /// only triggers the refresh. No effect is reapplied to the player here.
    /// </summary>
    public void ChangeToggleNftAllow(NftType nftType, bool allow)
    {
        switch (nftType)
        {
            case NftType.Running:
                PlayerPrefs.SetInt("AllowRunningNft", allow ? 0 : 1);
                break;
            case NftType.Jumping:
                PlayerPrefs.SetInt("AllowJumpingNft", allow ? 0 : 1);
                break;
            case NftType.Skate:
                PlayerPrefs.SetInt("AllowSkateNft", allow ? 0 : 1);
                break;
            case NftType.Jetpack0:
                PlayerPrefs.SetInt("AllowJetPack0", allow ? 0 : 1);
                break;
            case NftType.Jetpack1:
                PlayerPrefs.SetInt("AllowJetPack1", allow ? 0 : 1);
                break;
            case NftType.Jetpack2:
                PlayerPrefs.SetInt("AllowJetPack2", allow ? 0 : 1);
                break;
            case NftType.Jetpack3:
                PlayerPrefs.SetInt("AllowJetPack3", allow ? 0 : 1);
                break;
            case NftType.Jetpack4:
                PlayerPrefs.SetInt("AllowJetPack4", allow ? 0 : 1);
                break;
            case NftType.Jetpack5:
                PlayerPrefs.SetInt("AllowJetPack5", allow ? 0 : 1);
                break;
            case NftType.Jetpack6:
                PlayerPrefs.SetInt("AllowJetPack6", allow ? 0 : 1);
                break;
            case NftType.BreakDance:
                PlayerPrefs.SetInt("AllowBreakDanceNft", allow ? 0 : 1);
                break;
            case NftType.CatWalk:
                PlayerPrefs.SetInt("AllowCatNft", allow ? 0 : 1);
                break;
            case NftType.GangamStyle:
                PlayerPrefs.SetInt("AllowGangamStyleNft", allow ? 0 : 1);
                break;
            case NftType.HappyWalk:
                PlayerPrefs.SetInt("AllowHappyNft", allow ? 0 : 1);
                break;
            case NftType.M4Weapon:
                PlayerPrefs.SetInt("AllowM4Nft", allow ? 0 : 1);
                break;
            case NftType.MacarenaDance:
                PlayerPrefs.SetInt("AllowMacaranaNft", allow ? 0 : 1);
                break;
            case NftType.RevolverWeapon:
                PlayerPrefs.SetInt("AllowRevolverNft", allow ? 0 : 1);
                break;
            case NftType.ShotgunWeapon:
                PlayerPrefs.SetInt("AllowShotgunNft", allow ? 0 : 1);
                break;
            case NftType.UziWeapon:
                PlayerPrefs.SetInt("AllowUziNft", allow ? 0 : 1);
                break;
            default:
                break;
        }

        CheckNftAllows();
    }

    /// <summary>
    /// Expects at least 19 comma-separated integers in the order assigned below, with jetpacks 0 to
    /// 6 last. An empty entry keeps the current level: "2,,…" sets running to 2 and leaves jumping
    /// alone. Fewer entries throw IndexOutOfRangeException, and a non-numeric entry makes int.Parse
    /// throw. In both cases earlier levels are already written and OnNftParametersChanged is not
    /// reached.
    /// </summary>
    public void SetNftParameters(string nftData)
    {
        string[] params_ = nftData.Split(',');
        if (!string.IsNullOrEmpty(params_[0]))
        {
            sceneContent.RunningLevel = int.Parse(params_[0]);
        }

        if (!string.IsNullOrEmpty(params_[1]))
        {
            sceneContent.JumpingLevel = int.Parse(params_[1]);
        }

        if (!string.IsNullOrEmpty(params_[2]))
        {
            sceneContent.CatWalkLevel = int.Parse(params_[2]);
        }

        if (!string.IsNullOrEmpty(params_[3]))
        {
            sceneContent.HappyWalkLevel = int.Parse(params_[3]);
        }

        if (!string.IsNullOrEmpty(params_[4]))
        {
            sceneContent.BreakDanceLevel = int.Parse(params_[4]);
        }

        if (!string.IsNullOrEmpty(params_[5]))
        {
            sceneContent.GangamStyleLevel = int.Parse(params_[5]);
        }

        if (!string.IsNullOrEmpty(params_[6]))
        {
            sceneContent.MacaranaDanceLevel = int.Parse(params_[6]);
        }

        if (!string.IsNullOrEmpty(params_[7]))
        {
            sceneContent.SkateLevel = int.Parse(params_[7]);
            // A positive skate level enables the button at once, for example "1" enables and "0"
            // disables it. OnNftParametersChanged may then reset it from the permission check.
            ReferenceManager.Instance.skateUiButtonObject.GetComponent<UnityEngine.UI.Button>().interactable = (sceneContent.SkateLevel > 0);
        }

        if (!string.IsNullOrEmpty(params_[8]))
        {
            sceneContent.RevolverWeaponLevel = int.Parse(params_[8]);
        }

        if (!string.IsNullOrEmpty(params_[9]))
        {
            sceneContent.UziWeaponLevel = int.Parse(params_[9]);
        }

        if (!string.IsNullOrEmpty(params_[10]))
        {
            sceneContent.ShotgunWeaponLevel = int.Parse(params_[10]);
        }

        if (!string.IsNullOrEmpty(params_[11]))
        {
            sceneContent.M4WeaponLevel = int.Parse(params_[11]);
        }

        if (!string.IsNullOrEmpty(params_[12]))
        {
            sceneContent.jetpack0Level = int.Parse(params_[12]);
        }

        if (!string.IsNullOrEmpty(params_[13]))
        {
            sceneContent.jetpack1Level = int.Parse(params_[13]);
        }

        if (!string.IsNullOrEmpty(params_[14]))
        {
            sceneContent.jetpack2Level = int.Parse(params_[14]);
        }

        if (!string.IsNullOrEmpty(params_[15]))
        {
            sceneContent.jetpack3Level = int.Parse(params_[15]);
        }

        if (!string.IsNullOrEmpty(params_[16]))
        {
            sceneContent.jetpack4Level = int.Parse(params_[16]);
        }

        if (!string.IsNullOrEmpty(params_[17]))
        {
            sceneContent.jetpack5Level = int.Parse(params_[17]);
        }

        if (!string.IsNullOrEmpty(params_[18]))
        {
            sceneContent.jetpack6Level = int.Parse(params_[18]);
        }

        OnNftParametersChanged();
    }

    /// <summary>
    /// Without a player nothing happens. For a present player the walk mode is always set; sprint,
    /// jump and skate are only touched when no mainPlayerEnteredLand is set.
    /// </summary>
    public void OnNftParametersChanged()
    {
        if (ReferenceManager.Instance.playerMovments == null)
        {
            return;
        }

        // Cat walk takes priority. With both levels above 0 and both allowed, the blend is 0.5. If
        // cat walk is disallowed it becomes 1, and with neither it is 0.
        if (sceneContent.CatWalkLevel > 0 && CatWalkAllow)
        {
            ReferenceManager.Instance.playerMovments._animator.SetFloat(ReferenceManager.Instance.playerMovments._animIdWalkMode, 0.5f);
        }
        else if (sceneContent.HappyWalkLevel > 0 && HappyWalkAllow)
        {
            ReferenceManager.Instance.playerMovments._animator.SetFloat(ReferenceManager.Instance.playerMovments._animIdWalkMode, 1f);
        }
        else
        {
            ReferenceManager.Instance.playerMovments._animator.SetFloat(ReferenceManager.Instance.playerMovments._animIdWalkMode, 0f);
        }


        // While the player is inside a land, the method stops here, and sprint, jump and skate
        // keep their current values.
        if (ReferenceManager.Instance != null && ReferenceManager.Instance.playerMovments != null && ReferenceManager.Instance.mainPlayerEnteredLand != null)
        {
            return;
        }

        // Passing 0 when permission is missing drops the upgrade instead of leaving an earlier
        // level active.
        if (InGamePermissionManager.Instance.CanUseRunNft())
        {
            ReferenceManager.Instance.playerMovments.SetSprintSpeedByNftUpgrade(sceneContent.RunningLevel);
        }
        else
        {
            ReferenceManager.Instance.playerMovments.SetSprintSpeedByNftUpgrade(0);
        }

        if (InGamePermissionManager.Instance.CanUseJumpNft())
        {
            ReferenceManager.Instance.playerMovments.SetJumpHeightByNftUpgrade(sceneContent.JumpingLevel);
        }
        else
        {
            ReferenceManager.Instance.playerMovments.SetJumpHeightByNftUpgrade(0);
        }


        // Without skate permission the skate is also forced off on the player, so a skate already
        // in use stops along with the button.
        if (!InGamePermissionManager.Instance.CanUseSkate())
        {
            if (ReferenceManager.Instance && ReferenceManager.Instance.playerMovments)
            {
                ReferenceManager.Instance.playerMovments.GetComponent<ControllerModifier>().ForceDisableSkate();
            }
            ReferenceManager.Instance.skateUiButtonObject.GetComponent<UnityEngine.UI.Button>().interactable = false;
        }
        else
        {
            ReferenceManager.Instance.skateUiButtonObject.GetComponent<UnityEngine.UI.Button>().interactable = true;
        }


        if (!InGamePermissionManager.Instance.CanUseSkate())
        {
            if (ReferenceManager.Instance && ReferenceManager.Instance.playerMovments)
            {
                ReferenceManager.Instance.playerMovments.GetComponent<ControllerModifier>().ForceDisableSkate();
            }
            ReferenceManager.Instance.skateUiButtonObject.GetComponent<UnityEngine.UI.Button>().interactable = false;
        }
        else
        {
            ReferenceManager.Instance.skateUiButtonObject.GetComponent<UnityEngine.UI.Button>().interactable = true;
        }
    }

    /// <summary>
    /// Replaces the owned-land list from comma-separated name|landId|tokenId entries, for example
    /// "Home|12|345,Farm|7|890," gives two lands. Blank pieces, such as the one after a trailing
    /// comma, are skipped. An entry with fewer than three fields throws after the list was cleared
    /// and partly refilled. Lands are enabled only after the whole string is parsed.
    /// </summary>
    public void SetMyLandsData(string myLandsData)
    {
        sceneContent.MyLandsData.Clear();
        string[] allLands = myLandsData.Split(',');
        foreach (string item in allLands)
        {
            if (!string.IsNullOrWhiteSpace(item))
            {
                string[] property = item.Split('|');
                MyLandData d = new MyLandData();
                d.name = property[0];
                d.landId = property[1];
                d.tokenId = property[2];
                sceneContent.MyLandsData.Add(d);
            }
        }

        for (int i = 0; i < sceneContent.MyLandsData.Count; i++)
        {
            MeshCreator.Instance.EnableLandById(sceneContent.MyLandsData[i].landId);
        }
    }

    /// <summary>
    /// A model code matching none of the three branches shows no popup. The cursor is still freed
    /// and the player frozen, so ClosePupUpNftImage is still needed to restore control.
    /// </summary>
    public void OpenNftImagePupUp(NtfInteract nftInteract)
    {
        lastNftInteract = nftInteract;

        if (lastNftInteract.nfs.modelCode == "0202") // Landscape
        {
            this.nftLandscapeObjectPopUp.SetActive(true);
            this.nftLandscapeImagePopUp.sprite = lastNftInteract.GetSpriteTextureNft();
        }
        else if (lastNftInteract.nfs.modelCode == "0203") // Portrait
        {
            this.nftPortraitObjectPopUp.SetActive(true);
            this.nftPortraitImagePopUp.sprite = lastNftInteract.GetSpriteTextureNft();
        }
        else if (lastNftInteract.nfs.modelCode == "0204") // Square
        {
            this.nftSquareObjectPopUp.SetActive(true);
            this.nftSquareImagePopUp.sprite = lastNftInteract.GetSpriteTextureNft();
        }

        // Cursor settings
        CursorManager.VisibleCursor();
        CursorManager.UnLockCursor();
        InGamePermissionManager.Instance.SetPlayerFreez(true);
        InGamePermissionManager.Instance.canDoSimpleFeatures = false;
    }

    /// <summary>
    /// Acts on the item stored by the last OpenNftImagePupUp, then restores control as closing
    /// does.
    /// </summary>
    public void VisitLastSelectedLinkNftImage()
    {
        lastNftInteract.InteractNft();
        ClosePupUpNftImage();
    }

    /// <summary>
    /// Undoes the cursor and control changes made by OpenNftImagePupUp: it hides and locks the
    /// cursor, unfreezes the player and re-enables simple features.
    /// </summary>
    public void ClosePupUpNftImage()
    {
        // Cursor settings
        CursorManager.InvisibleCursor();
        CursorManager.LockCursor();
        InGamePermissionManager.Instance.SetPlayerFreez(false);
        InGamePermissionManager.Instance.canDoSimpleFeatures = true;
    }
}
