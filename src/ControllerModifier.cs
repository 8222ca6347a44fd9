/*
 * Switches the local player between walking, skating and weapon control, and attaches skate models
 * to the avatar's feet. Requests from the X key, the skate input flag, UI calls or other scripts
 * only write ActiveControlType through ChangeControlType. Each Update, CheckControlType compares
 * that value with the last applied one. On a difference, SetControlType disables every controller,
 * enables the chosen one, sets animator layer weights and raises OnControllerTypeChange. Skate
 * models are spawned once the avatar is loaded and animator layer 2 is fully weighted, and
 * destroyed whenever that layer's weight is anything else.
 */
using StarterAssets;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ControllerModifier : MonoBehaviour
{
    /// <summary>
    /// Raised by SetControlType with the new type after it has been applied; not raised when the
    /// switch is declined because the player is airborne or has a jetpack.
    /// </summary>
    public Action<ControlType> OnControllerTypeChange;

    /// <summary>
    /// Requested control type, editable in the Inspector. It is compared every frame against
    /// _activeControllerType to detect a change.
    /// </summary>
    [SerializeField] private ControlType ActiveControlType;
    [SerializeField] private WalkingControlDetails walkControlDetails;
    [SerializeField] private SkateControlDetails skateControlDetails;
    [SerializeField] private WeaponsControlDetails weaponsControlDetails;
    [SerializeField] private CarControlDetails carControlDetails;
    [SerializeField] private HorseControlDetails horseControlDetails;
    [SerializeField] private MotorControlDetails motorControlDetails;
    [SerializeField] private HelicopterControlDetails hellicopterControlDetails;
    [SerializeField] private CharacterController _characterController;
    [SerializeField] private Animator _animator;

    private StarterAssetsInputs _starterAssetsInputs;
    /// <summary>
    /// Last type passed to SetControlType; it starts as None so that whatever ActiveControlType
    /// holds is applied on the first Update.
    /// </summary>
    private ControlType _activeControllerType = ControlType.None;
    /// <summary>
    /// Spawned skate instances; while either one is non-null, SetSkateDetailsAfterAvatarLoad spawns
    /// no more.
    /// </summary>
    public GameObject rightSkateObject;
    public GameObject leftSkateObject;

    /// <summary>
    /// Toggle state flipped by the X key and UI paths; ChangeControlType and ForceDisableSkate
    /// change the type without touching it, so the two can differ.
    /// </summary>
    bool isSkate;


    /// <summary>
    /// Returns the requested type, which is only applied when the next Update runs
    /// CheckControlType.
    /// </summary>
    public ControlType CurrentControlType()
    {
        return ActiveControlType;
    }
    private void Awake()
    {
        // Destroy takes effect at the end of the frame, so the rest of Awake still runs on a
        // server.
        if (GameConfig.Get().IsServer())
        {
            Destroy(this);
        }
        _starterAssetsInputs = GetComponent<StarterAssetsInputs>();
    }
    private void Update()
    {
        // Input is read before the change check, so a toggle made this frame is applied in the
        // same Update.
        SetSkateControlTypeByInput();
        CheckControlType();
    }

    /// <summary>
    /// Handles the key or flag skate toggle for the local player only. The flag is consumed only
    /// after the chat check, so a request made while chatting stays pending until chat closes.
    /// </summary>
    private void SetSkateControlTypeByInput()
    {
        if (ReferenceManager.Instance.playerMovments == null)
        {
            return;
        }
        if (gameObject != ReferenceManager.Instance.playerMovments.gameObject)
        {
            return;
        }

        if (!Input.GetKeyDown(KeyCode.X) && !_starterAssetsInputs.skateMode)
        {
            return;
        }

        if (InGamePermissionManager.Instance.Chatting)
        {
            return;
        }

        _starterAssetsInputs.skateMode = false;

        // Toggling is refused in weapon mode or inside the skate park, and the consumed request is
        // dropped.
        bool skateParkCantAccess = (SkatePark.Instance && SkatePark.Instance.isInsideSkatePark);
        if ((ActiveControlType == ControlType.Weapon) | skateParkCantAccess)
        {
            return;
        }

        // Example: while walking with isSkate false, pressing X flips it to true and requests
        // Skate if skating is permitted; a second press flips it back and requests Walking.
        isSkate = !isSkate;
        if (isSkate && InGamePermissionManager.Instance.CanUseSkate())
        {
            ChangeControlType(ControlType.Skate);
            return;
        }
        ChangeControlType(ControlType.Walking);
    }

    /// <summary>
    /// UI toggle for the local player. It also requires being grounded, having no jetpack and a
    /// positive scene SkateLevel, in place of the permission manager check.
    /// </summary>
    public void ToggleSkateByUi() 
    {
        if (!ReferenceManager.Instance.playerMovments.Grounded)
        {
            return;
        }

        if (ReferenceManager.Instance.playerMovments.currentJetPack != null)
        {
            return;
        }

        if (gameObject != ReferenceManager.Instance.playerMovments.gameObject)
        {
            return;
        }

        if (SceneContent.Get().SkateLevel <= 0)
        {
            return;
        }

        isSkate = !isSkate;
        if (isSkate)
        {
            ChangeControlType(ControlType.Skate);
            return;
        }
        ChangeControlType(ControlType.Walking);
    }

    /// <summary>
    /// Forces skating on, never off, with no local-player check, and runs SetSkateController at
    /// once. Because ChangeControlType also records Skate, the next Update still reapplies it
    /// through SetControlType.
    /// </summary>
    public void DirectSkateChange()
    {
        if (!ReferenceManager.Instance.playerMovments.Grounded)
        {
            return;
        }

        if (ReferenceManager.Instance.playerMovments.currentJetPack != null)
        {
            return;
        }

        if (SceneContent.Get().SkateLevel <= 0 || _activeControllerType == ControlType.Skate)
        {
            return;
        }

        isSkate = true;

        ChangeControlType(ControlType.Skate);
        StartCoroutine(SetSkateController());
    }

    /// <summary>
    /// Returns to walking only from skating; weapon mode and every other type are left as they are.
    /// </summary>
    public void ForceDisableSkate()
    {
        if (ActiveControlType == ControlType.Weapon)
        {
            return;
        }

        if (ActiveControlType == ControlType.Skate)
        {
            ChangeControlType(ControlType.Walking);
        }
    }


    private void CheckControlType()
    {
        // _activeControllerType is updated before SetControlType runs, so a switch that
        // SetControlType declines (airborne, or skate with a jetpack) is not retried until
        // ActiveControlType changes again.
        if (!Equals(ActiveControlType, _activeControllerType))
        {
            _activeControllerType = ActiveControlType;
            SetControlType(_activeControllerType);
        }
        // Runs every frame whether or not the type changed, keeping the skate models in step with
        // animator layer 2.
        SetSkateDetailsAfterAvatarLoad();
    }

    /// <summary>
    /// Spawns one skate under each toe-end bone once the avatar is loaded and layer 2 weight is
    /// exactly 1, and destroys them when that weight is anything else. New skates are spawned only
    /// when neither one exists.
    /// </summary>
    public void SetSkateDetailsAfterAvatarLoad()
    {
        if (ReferenceManager.Instance.playerMovments == null || !ReferenceManager.Instance.playerMovments.avatarLoaded)
        {
            return;
        }

        if (_animator.GetLayerWeight(2) != 1)
        {
            DisableSkate();
            return;
        }

        if (rightSkateObject != null || leftSkateObject != null)
        {
            return;
        }

        // Each bone is looked up under two hierarchy layouts, with and without a Scene node; if
        // the LeftToe_End bone is found in neither, nothing is spawned.
        Transform rightAnkleJoint = transform.Find("Geometry/Avatar/Armature/Hips/LeftUpLeg/LeftLeg/LeftFoot/LeftToeBase/LeftToe_End");
        if (rightAnkleJoint == null)
        {
            rightAnkleJoint = transform.Find("Geometry/Avatar/Scene/Armature/Hips/LeftUpLeg/LeftLeg/LeftFoot/LeftToeBase/LeftToe_End");
        }
        if (rightAnkleJoint == null)
        {
            return;
        }

        Vector3 skatePosition1 = new Vector3(-0.1178f, -0.127f, -0.007f);
        if (!gamemanager.Instance.isMale)
        {
            skatePosition1 = new Vector3(-0.1178f, -0.127f, -0.007f);
        }
        Quaternion skateRotation1 = new Quaternion(0f, 0f, 0f, 0f);

        // The skate is parented to the bone before its local position is set, so it follows the
        // foot; Rotate then turns it in the bone's own space.
        leftSkateObject = Instantiate(ReferenceManager.Instance.skate, skatePosition1, skateRotation1, rightAnkleJoint);
        leftSkateObject.transform.localPosition = skatePosition1;
        leftSkateObject.transform.Rotate(new Vector3(90, 0, -90), Space.Self);



        // The second skate mirrors the first: the X offset and the X and Z rotation angles have
        // opposite signs.
        Vector3 skatePosition2 = new Vector3(0.1178f, -0.127f, -0.007f);
        if (!gamemanager.Instance.isMale)
        {
            skatePosition2 = new Vector3(0.1178f, -0.127f, -0.007f);
        }
        Transform leftAnkleJoint = transform.Find("Geometry/Avatar/Armature/Hips/RightUpLeg/RightLeg/RightFoot/RightToeBase/RightToe_End");
        if (leftAnkleJoint == null)
        {
            leftAnkleJoint = transform.Find("Geometry/Avatar/Scene/Armature/Hips/RightUpLeg/RightLeg/RightFoot/RightToeBase/RightToe_End");
        }
        rightSkateObject = Instantiate(ReferenceManager.Instance.skate, skatePosition2, skateRotation1, leftAnkleJoint);
        rightSkateObject.transform.localPosition = skatePosition2;
        rightSkateObject.transform.Rotate(new Vector3(-90, 0, 90), Space.Self);




        // After spawning, the avatar root is moved to the skate body offset.
        Transform avatarRoot = transform.Find("Geometry/Avatar");
        if (avatarRoot == null)
        {
            avatarRoot = transform.Find("Geometry/Avatar/Scene");
        }
        if (avatarRoot)
        {
            avatarRoot.localPosition = skateControlDetails.SkateData.bodyPosition;
        }
    }

    /// <summary>
    /// Only records the request, and only while grounded; an airborne request is dropped, not
    /// queued. The switch itself happens in CheckControlType.
    /// </summary>
    public void ChangeControlType(ControlType controlType)
    {
        if (!ReferenceManager.Instance.playerMovments.Grounded)
        {
            return;
        }

        ActiveControlType = controlType;
    }

    private void SetControlType(ControlType controlType)
    {
        if (!ReferenceManager.Instance.playerMovments.Grounded)
        {
            return;
        }
        if (controlType == ControlType.Skate && ReferenceManager.Instance.playerMovments.currentJetPack != null)
        {
            return;
        }

        // Every controller is turned off first so that at most one is enabled afterwards. Any type
        // other than Walking, Skate or Weapon leaves all of them off but still raises the event.
        DisableAllControllers();
        switch (controlType)
        {
            case ControlType.Walking:
                SetWalkController();

                break;
            case ControlType.Skate:
                // SetSkateController contains no yield return, so StartCoroutine runs it to
                // completion right away.
                StartCoroutine(SetSkateController());
          
                break;
            case ControlType.Weapon:
                SetWeaponsController();

                break;
        }
        OnControllerTypeChange?.Invoke(controlType);
    }

    /// <summary>
    /// Restores on-foot control. It clears velocities and the jump, greeting and sprint inputs so
    /// they don't carry over, removes the skates and resets the camera target height. It gives only
    /// layer 0 of layers 0, 2, 3 and 4 full weight, turns guns off, and applies the walking slope
    /// limit and body offset.
    /// </summary>
    public void SetWalkController()
    {

        ReferenceManager.Instance.playerMovments._verticalVelocity = 0;
        ReferenceManager.Instance.playerMovments._horizentalVelocity = 0;

        DisableSkate();

        ReferenceManager.Instance.playerMovments._input.jump = false;
        ReferenceManager.Instance.playerMovments._input.greeting = false;
        ReferenceManager.Instance.playerMovments._input.sprint = false;
        walkControlDetails.playerMovements.CinemachineCameraTarget.transform.localPosition = new Vector3(0, 1.375f, 0);

        walkControlDetails.playerMovements.EnableControllers();
        _animator.SetLayerWeight(2, 0);
        _animator.SetLayerWeight(0, 1);
        _animator.SetLayerWeight(3, 0);
        _animator.SetLayerWeight(4, 0);
        GetComponent<PlayerGunManager>().DisableGuns();
        weaponsControlDetails.playerGunManager.enabled = false;
        _characterController.slopeLimit = walkControlDetails.WalkData.SlopeLimit;


        Transform avatarRoot = transform.Find("Geometry/Avatar");
        if (avatarRoot == null)
        {
            avatarRoot = transform.Find("Geometry/Avatar/Scene");
        }
        if (avatarRoot)
        {
            avatarRoot.localPosition = walkControlDetails.WalkData.bodyPosition;
        }
    }

    /// <summary>
    /// Unless the player is airborne or has a jetpack, enables the skate controller and raises
    /// layer 2 to 1, which lets the next SetSkateDetailsAfterAvatarLoad run spawn the skates. It
    /// also clears the FreeFall and Jump animator flags.
    /// </summary>
    public IEnumerator SetSkateController()
    {
        if (!ReferenceManager.Instance.playerMovments.Grounded)
        {
            yield break;
        }
        if (ReferenceManager.Instance.playerMovments.currentJetPack != null)
        {
            yield break;
        }

        skateControlDetails.controllerScript.EnableControllers();
        _characterController.slopeLimit = skateControlDetails.SkateData.SlopeLimit;
        _animator.SetLayerWeight(0, 0);
        _animator.SetLayerWeight(2, 1);
        _animator.SetLayerWeight(4, 0);

        _animator.SetBool("FreeFall", false);
        _animator.SetBool("Jump", false);

        Transform avatarRoot = transform.Find("Geometry/Avatar");
        if (avatarRoot == null)
        {
            avatarRoot = transform.Find("Geometry/Avatar/Scene");
        }
        if (avatarRoot)
        {
            avatarRoot.localPosition = skateControlDetails.SkateData.bodyPosition;
        }
    }

    /// <summary>
    /// Sets up jetpack posture: removes skates and guns, uses the walking slope limit and body
    /// offset, and leaves only layer 4 at full weight. It does not call DisableAllControllers.
    /// </summary>
    public void SetJetPackController()
    {
        _animator.SetBool("FreeFall", false);
        _animator.SetBool("Jump", false);
        DisableSkate();

        GetComponent<PlayerGunManager>().DisableGuns();
        weaponsControlDetails.playerGunManager.enabled = false;
        _characterController.slopeLimit = walkControlDetails.WalkData.SlopeLimit;


        Transform avatarRoot = transform.Find("Geometry/Avatar");
        if (avatarRoot == null)
        {
            avatarRoot = transform.Find("Geometry/Avatar/Scene");
        }
        if (avatarRoot)
        {
            avatarRoot.localPosition = walkControlDetails.WalkData.bodyPosition;
        }
        _animator.SetLayerWeight(0, 0);
        _animator.SetLayerWeight(2, 0);
        _animator.SetLayerWeight(3, 0);
        _animator.SetLayerWeight(4, 1);


    }

    public void DisableJetPackController()
    {
        // Passes -1 to the movement component's jetpack setter.
        ReferenceManager.Instance.playerMovments.SetJetPackOnCharacter(-1);    
    }

    /// <summary>
    /// Adds gun control on top of on-foot movement by giving layers 0 and 3 full weight; other
    /// layers keep their current weights.
    /// </summary>
    public void SetWeaponsController()
    {
        walkControlDetails.playerMovements.EnableControllers();
        weaponsControlDetails.playerGunManager.enabled = true;
        _animator.SetLayerWeight(0, 1); 
        _animator.SetLayerWeight(3, 1);

    }

    /// <summary>
    /// Destroys whichever skate instances exist; once destroyed, Unity reports them as null, so the
    /// spawn check can create new ones.
    /// </summary>
    public void DisableSkate()
    {
        if (rightSkateObject)
        {
            Destroy(rightSkateObject);
        }
        if (leftSkateObject)
        {
            Destroy(leftSkateObject);
        }
    }


    /// <summary>
    /// Turns off the skate controller, on-foot movement and the gun manager; animator weights and
    /// skate models are left to the caller.
    /// </summary>
    public void DisableAllControllers()
    {

        skateControlDetails.controllerScript.DisableControllers();
        walkControlDetails.playerMovements.DisableControllers();
        weaponsControlDetails.playerGunManager.enabled = false;
    }
}

/// <summary>
/// Inspector groupings of per-mode references and tuning assets.
/// </summary>
[System.Serializable]
public class WeaponsControlDetails
{
    public PlayerGunManager playerGunManager;
}

[System.Serializable]
public class WalkingControlDetails
{
    public WalkData WalkData;
    public PlayerMovments playerMovements;
}

[System.Serializable]
public class SkateControlDetails
{
    public SkateData SkateData;   
    public SkateController controllerScript;
}

/// <summary>
/// Holds only a ControlType; the horse, motor, helicopter and airplane groupings below share this
/// shape.
/// </summary>
[System.Serializable]
public class CarControlDetails
{
    public ControlType ControlType;
}

[System.Serializable]
public class HorseControlDetails
{
    public ControlType ControlType;
}

[System.Serializable]
public class MotorControlDetails
{
    public ControlType ControlType;
}

[System.Serializable]
public class HelicopterControlDetails
{
    public ControlType ControlType;
}

[System.Serializable]
public class AirplaneControlDetails
{
    public ControlType ControlType;
}
