/*
 * Keeps one scene-wide record of the local player's state and granted abilities as public boolean
 * fields, and answers permission questions by combining those fields. Awake publishes the
 * component through the static Instance and caches SceneContent, and OnDestroy clears Instance.
 * The Set methods write single fields, and a few also trigger a side effect such as cancelling a
 * selfie or forcing walking controls. The Can methods read the fields together with NftManager
 * grants and SceneContent levels. Callers such as gamemanager also write fields like inZombieGame
 * directly.
 */
using UnityEngine;

public class InGamePermissionManager : MonoBehaviour
{
    #region Zombie Event

    /// <summary>
    /// Null until Awake runs; the skate, jetpack and weapon checks read their level values from it.
    /// </summary>
    private SceneContent _sceneContent;

    #endregion

    #region Instance

    /// <summary>
    /// Awake sets this and OnDestroy sets it to null, so if a second manager's Awake overwrites it
    /// and the first is then destroyed, Instance becomes null.
    /// </summary>
    public static InGamePermissionManager Instance;

    #endregion

    #region Permissions

    /* Instance Permissions */
    public bool AvatarLoaded;
    public bool IsFreezed;
    public bool IsBuildingOnLand;
    public bool inBloon;
    public bool MenuIsOpen;
    public bool CursorIsLocked; 
    public bool Chatting;
    public bool inAction;
    public bool ChatIsOpen;
    public bool mapIsOpen;
    public bool focusing;
    public bool inZombieGame;
    public bool inSkateParkGame;
    public bool Grounded;
    public bool isRunning;
    public bool isInTutorial;
    public bool showAllBuilderPackages;

    /* Player Permissions */
    public bool selfi;
    public bool taunt;
    public bool running;
    public bool jumping;
    public bool playingMiniGame;
    public bool menu;
    public bool canDoSimpleFeatures;
    public bool canSprint;
    public bool canMove;
    public bool canRotate;
    public bool canJump;
    public bool allowKick;
    public bool jetPackIsActive;
    public bool skate;
    public bool jetPackAllow;
    public bool jetPackBlock;
    
    #endregion

    #region Unity Functions

    private void Awake()
    {
        Instance = this;
        // Caching here lets each Can check reuse the same SceneContent rather than fetching it on
        // every call.
        _sceneContent = SceneContent.Get();
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    #endregion

    #region Utilities

    public void SetPlayerFreez(bool doFreez)
    {
        IsFreezed = doFreez;
    }

    public void SetPlayerCanMove(bool doMove)
    {
        canMove = doMove;
    }

    public bool IsSkatingMatchStarted()
    {
        // Searches the scene on every call; with no SkatePark present the match counts as not
        // started.
        var skatePark = FindObjectOfType<SkatePark>();
        if (skatePark == null)
            return false;
        return skatePark.matchStarted;
    }

    public void SetChatPermission(bool allow)
    {
        if (ChatIsOpen)
            ChatManager.Instance.CloseMainChat();
    }

    public void SetSelfiPermission(bool allow)
    {
        selfi = allow;
    }

    public void SetSimplePlayerFeatures(bool allow)
    {
        canDoSimpleFeatures = allow;
        if (!allow)
        {
            // Only revoking has a side effect: any selfie in progress is cancelled through
            // SelfiTaker.
            ReferenceManager.Instance.SelfiTaker.CancelSelfi();
        }
    }

    public void SetTaunt(bool allow)
    {
        taunt = allow;
    }

    public void SetCanSprint(bool allow)
    {
        canSprint = allow;
    }

    public void SetRunningNft(bool allow)
    {
        running = allow;
    }

    public void SetJumpingNftPermission(bool allow)
    {
        jumping = allow;
    }

    public void SetSkateNftPermission(bool allow)
    {
        skate = allow;
        if (!allow)
        {
            // Revoking forces the controller back to Walking so the player does not stay in
            // skating controls.
            ReferenceManager.Instance.ControllerModifier.ChangeControlType(ControlType.Walking);
        }
    }
    
    public void SetJetPackNftPermission(bool allow)
    {
        // Stores the inverse of allow in jetPackBlock; CanUseJetpack reads jetPackAllow instead.
        jetPackBlock = !allow;
    }

    public void SetMenuPermission(bool allow)
    {
        menu = allow;
    }

    /* NFT permissions */
    public bool CanUseJumpNft()
    {
        // Both gates must hold: the NftManager grant JumpingAllow and the local jumping flag set
        // by SetJumpingNftPermission.
        if (!NftManager.Instance.JumpingAllow || !jumping)
            return false;
        return true;
    }

    public bool CanUseRunNft()
    {
        // Same two-part rule as CanUseJumpNft, using RunningAllow and the running flag.
        if (!NftManager.Instance.RunningAllow || !running)
            return false;
        return true;
    }

    /* Instant permissions */
    public bool CanRotateCamera()
    {
        // inBloon overrides every blocker below, so in a balloon the camera rotates even while
        // frozen or with the menu open.
        if (inBloon)
            return true;
        if (IsFreezed || Chatting || inAction || MenuIsOpen || ChatIsOpen || playingMiniGame)
            return false;
        return true;
    }

    public bool CanInteract()
    {
        if (MenuIsOpen || IsFreezed || playingMiniGame || IsBuildingOnLand)
            return false;
        return true;
    }

    public bool CanTakeSelfi()
    {
        // Calls CanInteract, so IsBuildingOnLand also blocks selfies; the player must be Grounded
        // and hold the selfi permission.
        if(IsFreezed || mapIsOpen || !CanInteract() || playingMiniGame || !Grounded || MenuIsOpen || !selfi)
            return false;
        return true;
    }

    public bool CanUseSkate()
    {
        // && binds tighter than ||, so IsFreezed blocks only while the menu is closed: frozen with
        // the menu open passes. A SkateLevel of 0 or less always fails.
        if(_sceneContent.SkateLevel <= 0 || !NftManager.Instance.hasSkateAllow || inBloon || playingMiniGame || IsFreezed && !MenuIsOpen)
            return false;
        if(!skate)
            return false;
        return true;
    }
    
    public bool CanUseJetpack()
    {
        // Same rule as CanUseSkate, using jetpack0Level, hasJetpack0Allow and finally
        // jetPackAllow.
        if(_sceneContent.jetpack0Level <= 0 || !NftManager.Instance.hasJetpack0Allow || inBloon || playingMiniGame || IsFreezed && !MenuIsOpen)
            return false;
        if(!jetPackAllow)
            return false;
        return true;
    }

    public bool CanDoPlayerSimpleFeatures()
    {
        // IsFreezed && !MenuIsOpen || MenuIsOpen reduces to IsFreezed || MenuIsOpen, so any of
        // those, an open chat, or a false canDoSimpleFeatures denies.
        if(!canDoSimpleFeatures || ChatIsOpen || IsFreezed && !MenuIsOpen || MenuIsOpen)
            return false;
        return true;
    }

    public bool CanOpenMenu()
    {
        if (playingMiniGame)
            return false;
        // During a first run (tutorial object active and TutorialPassed2 for this nickname still
        // 0, which is also what GetInt returns when the key is missing), the menu opens only once
        // tutorialCounter exceeds 3: 4 allows, 3 denies.
        if (gamemanager.Instance.tutorialManager.gameObject.activeSelf && PlayerPrefs.GetInt(
                gamemanager.Instance.player_nickname + "TutorialPassed2") == 0)
        {
            if (TutorialManager.Instance.tutorialCounter > 3)
                return true;
            return false;
        }
        return true;
    }

    public bool HasAnyWeaponNft()
    {
        // The checks short-circuit left to right, so the first weapon that passes ends the
        // evaluation.
        if (CanUseRevolver() || CanUseUzi() || CanUseM4() || CanUseShotgun())
            return true;
        return false;
    }
    public bool CanUseRevolver()
    {
        // Each weapon check needs both a SceneContent level above zero and the matching NftManager
        // grant.
        if(_sceneContent.RevolverWeaponLevel <= 0 )
            return false;
        if(!NftManager.Instance.RevolverWeaponAllow)
            return false;
        return true;
    }
    public bool CanUseUzi()
    {
        if(_sceneContent.UziWeaponLevel <= 0 )
            return false;
        if(!NftManager.Instance.UziWeaponAllow)
            return false;
        return true;
    }
    public bool CanUseM4()
    {
        if(_sceneContent.M4WeaponLevel <= 0 )
            return false;
        if(!NftManager.Instance.M4WeaponAllow)
            return false;
        return true;
    }
    public bool CanUseShotgun()
    {
        if(_sceneContent.ShotgunWeaponLevel <= 0 )
            return false;
        if(!NftManager.Instance.ShotgunWeaponAllow)
            return false;
        return true;
    }
    
    
    #endregion
}
