/*
 * Tuning asset for skating, created from the asset menu. ControllerModifier applies SlopeLimit and
 * bodyPosition when skating starts and when skates are spawned. The speed fields form four tiers
 * (walk, low, normal and fast), each with a maximum speed, change rate, deceleration and jump
 * height. The string fields name animator states.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Skate Data", menuName = "Controllers/SkateData")]
public class SkateData : ScriptableObject
{
    /// <summary>
    /// Assigned to the CharacterController slope limit while skating; it has no default, so an
    /// unset asset gives 0.
    /// </summary>
    public float SlopeLimit;
    public float walkSpeedMax = 2f;
    public float walkSpeedChangeRate = 10f;
    public float walkDecelerationSpeed = 0.12f;
    public float walkJumpHeight = 1.2f;
    public float lowSkatingSpeedMax = 6f;
    public float lowSkatingSpeedChangeRate = 10f;
    public float lowSkatingDecelerationSpeed = 0.12f;
    public float lowSkatingJumpHeight = 1.2f;
    public float normalSkatingSpeedMax = 10f;
    public float normalSkatingSpeedChangeRate = 10f;
    public float normalSkatingDecelerationSpeed = 0.12f;
    public float normalSkatingJumpHeight = 1.2f;
    public float fastSkatingSpeedMax = 20f;
    public float fastlSkatingSpeedChangeRate = 10f;
    public float fastSkatingSkatingDecelerationSpeed = 0.12f;
    public float fastSkatingJumpHeight = 1.2f;
    public float FallVelocityDiffNeed = 4f;
    public float fastSkateExtraTimeRest = 25f;
    public float fullStopDeclerationMultiplayer = 2f;

    [Header("---- With Extra Animations -----")]
    public Vector2 fastSkateAnimate1TimeNeed = new Vector2(3, 4);
    public Vector2 fastSkateAnimate2TimeNeed = new Vector2(9, 10);    
    /// <summary>
    /// Local position given to the avatar root while skating, by both SetSkateController and
    /// SetSkateDetailsAfterAvatarLoad.
    /// </summary>
    public Vector3 bodyPosition;

    [Header("---- Animations -----")]
    public string idleAnimName;
    public string walkingAnimName;
    public string skateLowAnimName;
    public string skateNormalAnimName;
    public string skateFastAnimName;

    [Header("---- Extra Anims -----")]
    public string fastSkatingExtraAnim1Name;
    public string fastSkatingExtraAnim2Name;
    public string groundedAnimName;
    public string jumpingAnimName;
    public string fallAnimName;
    public string fastTurningLeftAnimName;
    public string fastTurningRightAnimName;
    public string fullStopAnimName;
    public string taunt1AnimName;
    public string taunt2AnimName;
    public string taunt3AnimName;

}
