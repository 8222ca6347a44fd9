/*
 * Each frame, but only while it is enabled, the CharacterController is on and this object's
 * PlayerMovments is the one ReferenceManager holds as the local player, it reads move, sprint and
 * jump from PlayerMovments' input under InGamePermissionManager's rules. It turns only around the
 * vertical axis and moves the CharacterController along its own forward direction. It shares state
 * with PlayerMovments: it writes _verticalVelocity, Grounded and _horizentalVelocity there and
 * plays states on that component's animator. EnableControllers and DisableControllers switch it on
 * and off, and both reset the speed to zero.
 */
using StarterAssets;
using UnityEngine;

/// <summary>
/// Skating movement of the local player, used instead of PlayerMovments' walking while the control
/// type is Skate: the speed builds up toward the tier's top speed (normal, or fast while sprinting)
/// at its change rate and fades out by its deceleration when there is no input; jumps use the tier's
/// jump height. The animator plays the SkateData state of the current tier.
/// </summary>
public class SkateController : MonoBehaviour
{
    public SkateData skateData;

    private PlayerMovments _player;
    private CharacterController _controller;
    private bool _controllersEnabled;
    private float _speed;
    private string _currentAnim;

    private void Awake()
    {
        _player = GetComponent<PlayerMovments>();
        _controller = GetComponent<CharacterController>();
    }

    public void EnableControllers()
    {
        _controllersEnabled = true;
        _speed = 0f;
    }

    public void DisableControllers()
    {
        _controllersEnabled = false;
        _speed = 0f;
        _currentAnim = null;
    }

    private void Update()
    {
        // Instances on other players' objects stop here, so only the local player's copy moves.
        if (!_controllersEnabled || !_controller.enabled || _player != ReferenceManager.Instance.playerMovments)
        {
            return;
        }

        StarterAssetsInputs input = _player._input;
        InGamePermissionManager permissions = InGamePermissionManager.Instance;
        // A missing move permission or a freeze zeroes the input, so the speed then coasts down as
        // if no key were held.
        Vector2 move = permissions.canMove && !permissions.IsFreezed ? input.move : Vector2.zero;
        bool fast = input.sprint && permissions.canSprint;
        float maxSpeed = fast ? skateData.fastSkatingSpeedMax : skateData.normalSkatingSpeedMax;
        float changeRate = fast ? skateData.fastlSkatingSpeedChangeRate : skateData.normalSkatingSpeedChangeRate;
        float deceleration = fast ? skateData.fastSkatingSkatingDecelerationSpeed : skateData.normalSkatingDecelerationSpeed;
        float jumpHeight = fast ? skateData.fastSkatingJumpHeight : skateData.normalSkatingJumpHeight;

        if (move.y > 0f)
        {
            // MoveTowards works in both directions, so holding forward after letting go of sprint
            // above the normal top speed brings the speed down to it at the change rate.
            _speed = Mathf.MoveTowards(_speed, maxSpeed, changeRate * Time.deltaTime);
        }
        else if (move.y < 0f)
        {
            // The brake per frame is deceleration × fullStopDeclerationMultiplayer × maxSpeed ×
            // deltaTime: deceleration 0.5, multiplier 3, maxSpeed 10 and 0.02 s give 0.3. The
            // floor is zero, so pulling back never reverses.
            _speed = Mathf.MoveTowards(_speed, 0f, deceleration * skateData.fullStopDeclerationMultiplayer * maxSpeed * Time.deltaTime);
        }
        else
        {
            _speed = Mathf.MoveTowards(_speed, 0f, deceleration * maxSpeed * Time.deltaTime);
        }

        // Full sideways input turns 90 degrees per second, even while standing still.
        transform.Rotate(0f, move.x * 90f * Time.deltaTime, 0f);

        if (_player.Grounded)
        {
            if (_player._verticalVelocity < 0f)
            {
                // While grounded the fall speed is held at a small fixed downward value instead of
                // building up frame after frame.
                _player._verticalVelocity = -2f;
            }
            if (input.jump && permissions.canJump && !permissions.IsFreezed)
            {
                // sqrt(h × -2 × g) is the launch speed that just reaches height h, with Gravity
                // negative: h 1.2 and g -15 give 6.
                _player._verticalVelocity = Mathf.Sqrt(jumpHeight * -2f * _player.Gravity);
                // Clearing the flag uses up the press, so it fires one jump only.
                input.jump = false;
            }
        }
        _player._verticalVelocity += _player.Gravity * Time.deltaTime;

        _controller.Move(transform.forward * (_speed * Time.deltaTime) + Vector3.up * (_player._verticalVelocity * Time.deltaTime));
        // Grounded comes from this move, so the next frame's jump check and this frame's animation
        // both use it.
        _player.Grounded = _controller.isGrounded;
        _player._horizentalVelocity = _speed;

        // Checked in order: in the air plays fall, 0.01 or less plays idle, then the low, normal
        // and fast tiers by the SkateData maxima.
        PlayAnimation(!_player.Grounded ? skateData.fallAnimName
            : _speed <= 0.01f ? skateData.idleAnimName
            : _speed <= skateData.lowSkatingSpeedMax ? skateData.skateLowAnimName
            : _speed <= skateData.normalSkatingSpeedMax ? skateData.skateNormalAnimName
            : skateData.skateFastAnimName);
    }

    private void PlayAnimation(string animName)
    {
        // Skipping the state already playing keeps Play from restarting it every frame.
        // DisableControllers clears _currentAnim, so the state is played again after the next
        // enable.
        if (string.IsNullOrEmpty(animName) || animName == _currentAnim || _player._animator == null)
        {
            return;
        }

        _currentAnim = animName;
        _player._animator.Play(animName, 2);
    }
}
