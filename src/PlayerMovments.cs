/*
 * Every copy of this player, local or remote, joins ReferenceManager.allPlayers in Start and
 * leaves it in OnDestroy. Only the local copy wires itself into the scene's managers, reads input
 * and moves. Each frame JumpAndGravity sets the vertical velocity and then Move applies it,
 * turning the character relative to the yaw that CameraRotation builds in LateUpdate. Networked
 * changes follow one path: a Command on the server sets a SyncVar or raises a ClientRpc, and the
 * hooks on each copy apply it. A loaded avatar comes back through OnMyAvatarLoaded, which rebinds
 * the animator and finds the bones that chat and features attach to.
 */
using System.Collections;
using System.Linq;
using Cinemachine;
using Mirror;
using ReadyPlayerMe.Core;
using UnityEngine;

namespace StarterAssets
{
    /// <summary>
    /// The networked player. The local player registers itself with the scene's managers, queues its
    /// avatar, and each frame moves its CharacterController from StarterAssetsInputs (walk, sprint,
    /// jump, gravity) as InGamePermissionManager allows, flies its jetpack and drives the animator. Commands change the synced state
    /// (jetpack, flying, dance, geometry) that every copy of the player shows through its hooks.
    /// </summary>
    [RequireComponent(typeof(CharacterController))]
    public class PlayerMovments : NetworkBehaviour
    {
        [Header("Player")]
        public float MoveSpeed = 2.0f;
        public float SprintSpeed = 5.335f;
        [Range(0.0f, 0.3f)]
        public float RotationSmoothTime = 0.12f;
        public float SpeedChangeRate = 10.0f;
        public float JumpHeight = 1.2f;
        public float Gravity = -15.0f;
        public float JumpTimeout = 0.50f;
        public float FallTimeout = 0.15f;
        [Tooltip("Sprint speed and jump height gained per perk level")]
        public float sprintSpeedPerLevel = 0.5f;
        public float jumpHeightPerLevel = 0.2f;

        [Header("Player Grounded")]
        public bool Grounded = true;

        [Header("Cinemachine")]
        public GameObject CinemachineCameraTarget;
        public float TopClamp = 70.0f;
        public float BottomClamp = -30.0f;
        public float CameraAngleOverride = 0.0f;
        public CinemachineVirtualCamera followCamera;
        public CinemachineVirtualCamera aimCamera;
        public CinemachineVirtualCamera fpsCamera;
        public CinemachineVirtualCamera balloonCamera;
        public CinemachineVirtualCamera focuseCamera;
        public bool isFps;

        [Header("Avatar")]
        public Transform geometry;
        public GameObject myAvatar;
        public bool avatarLoaded;
        public Transform hipTransform;
        public Transform spineTransform;
        public Transform playerHead;
        public Transform playerRightHand;
        public Transform playerLeftHand;
        public Transform playerRightLeg;
        public Transform playerLeftLeg;

        [Header("Features")]
        public GameObject landDetectorObject;
        public JetPackCode currentJetPack;
        public Transform _ballPositionOnFeet;
        public bool playingMiniGames;
        public bool playingJakpot;
        public bool zombieGameStartedOnServer;

        [SyncVar] public string userId;
        [SyncVar] public string playerId;
        [SyncVar] public string playerName;
        [SyncVar(hook = nameof(OnAvatarUrlChanged))] public string avatarUrl;
        [SyncVar] public int zombieScore;
        [SyncVar(hook = nameof(OnJetPackIndexChanged))] public int jetPackIndex = -1;
        [SyncVar(hook = nameof(OnJetPackFlyingChanged))] public bool jetPackFlying;
        [SyncVar(hook = nameof(OnGeometryChanged))] public bool geometryVisible = true;

        public Animator _animator;
        public StarterAssetsInputs _input;
        public float _verticalVelocity;
        public float _horizentalVelocity;
        public float _cinemachineTargetYaw;
        public float _cinemachineTargetPitch;

        /// <summary>
        /// Animator parameter hashes, computed once in Awake so the per-frame calls avoid string
        /// lookups.
        /// </summary>
        public int _animIDSpeed;
        public int _animIDGrounded;
        public int _animIDJump;
        public int _animIDFreeFall;
        public int _animIDMotionSpeed;
        public int _animIdWalkMode;

        private CharacterController _controller;
        private bool _controllersEnabled = true;
        /// <summary>
        /// The inspector values as they stood in Awake; perk levels are added to these, so setting
        /// a level twice does not stack.
        /// </summary>
        private float _baseSprintSpeed;
        private float _baseJumpHeight;
        private float _rotationVelocity;
        private float _jumpTimeoutDelta;
        private float _fallTimeoutDelta;
        private const float TerminalVelocity = 53.0f;

        private void Awake()
        {
            _controller = GetComponent<CharacterController>();
            _input = GetComponent<StarterAssetsInputs>();
            // Captured before any perk upgrade can change SprintSpeed or JumpHeight.
            _baseSprintSpeed = SprintSpeed;
            _baseJumpHeight = JumpHeight;
            _animIDSpeed = Animator.StringToHash("Speed");
            _animIDGrounded = Animator.StringToHash("Grounded");
            _animIDJump = Animator.StringToHash("Jump");
            _animIDFreeFall = Animator.StringToHash("FreeFall");
            _animIDMotionSpeed = Animator.StringToHash("MotionSpeed");
            _animIdWalkMode = Animator.StringToHash("WalkMode");
        }

        private void Start()
        {
            // Starting with full timeouts blocks a jump for the first JumpTimeout seconds after
            // spawn.
            _jumpTimeoutDelta = JumpTimeout;
            _fallTimeoutDelta = FallTimeout;
            if (CinemachineCameraTarget != null)
            {
                _cinemachineTargetYaw = CinemachineCameraTarget.transform.rotation.eulerAngles.y;
            }

            // Remote copies are registered here too, so the list holds every player this machine
            // knows about.
            ReferenceManager.Instance.allPlayers.Add(this);
            if (isLocalPlayer)
            {
                RegisterLocalPlayer();
            }
            else
            {
                // Switching all cameras off on remote copies leaves the local player's follow
                // camera as the only one driving the view.
                SetCamerasActive(false);
                // A URL that is already set when this copy starts is queued here; later changes
                // arrive through OnAvatarUrlChanged.
                if (!string.IsNullOrEmpty(avatarUrl) && AvatarManager.Instance != null)
                {
                    AvatarManager.Instance.AddAvatarLoadToQeue(avatarUrl, this);
                }
            }
        }

        private void OnDestroy()
        {
            if (ReferenceManager.Instance != null)
            {
                ReferenceManager.Instance.allPlayers.Remove(this);
            }
        }

        /// <summary>
        /// The local player hands itself to the scene's managers, sends its details and access key,
        /// queues its avatar and starts the session's steps that wait for the player's details.
        /// </summary>
        private void RegisterLocalPlayer()
        {
            // The details come from the PlayerData asset in Resources, which the sign-in step
            // filled.
            PlayerData playerData = PlayerData.Get();
            ReferenceManager.Instance.playerMovments = this;
            ReferenceManager.Instance._Inputs = _input;
            ReferenceManager.Instance.ControllerModifier = GetComponent<ControllerModifier>();
            ReferenceManager.Instance.SelfiTaker = GetComponent<SelfiTaker>();
            ReferenceManager.Instance.SetUiButtonsEvents();
            gamemanager.Instance.player_nickname = playerData.fullname;
            gamemanager.Instance.player_id = playerData.id;
            gamemanager.Instance.starterAssetsInputs = _input;
            SceneContent.Get().MyNetId = netId;
            // The player's id goes out as both userId and playerId.
            CmdSetPlayerDetails(playerData.id, playerData.id, playerData.fullname, playerData.avatar, playerData.accesskey);
            // The local avatar is queued from PlayerData directly, because OnAvatarUrlChanged
            // skips the local player.
            AvatarManager.Instance.AddAvatarLoadToQeue(playerData.avatar, this, true);
            // The coroutine is started on gamemanager, so that object runs it rather than this
            // player.
            gamemanager.Instance.StartCoroutine(gamemanager.Instance.SetValuesAfterPlayerDetailsRecieved());
        }

        private void SetCamerasActive(bool active)
        {
            // With active true only the follow camera is switched on; with false every camera goes
            // off. Unassigned cameras are skipped.
            foreach (CinemachineVirtualCamera cam in new[] { followCamera, aimCamera, fpsCamera, balloonCamera, focuseCamera })
            {
                if (cam != null)
                {
                    cam.gameObject.SetActive(active && cam == followCamera);
                }
            }
        }

        private void Update()
        {
            // Only the server sets zombieGameStartedOnServer; ZombieGameEntery makes the player untargetable when they
            // walk back out of the match, which ends their zombie round.
            if (zombieGameStartedOnServer && !GetComponent<PlayerGunManager>().canBeTargetedByZombies)
            {
                // EndZombieGame ends with ResetZombieRound, which clears
                // zombieGameStartedOnServer, so this runs once per round.
                EndZombieGame();
            }

            // Everything below turns this machine's input into movement, so remote copies stop
            // here.
            if (!isLocalPlayer)
            {
                return;
            }

            // The jetpack keeps updating even while the controllers below are disabled.
            if (currentJetPack != null)
            {
                currentJetPack.UsingJetPack();
            }

            // DisableControllers or a disabled CharacterController stops walking, jumping and
            // gravity together.
            if (!_controllersEnabled || !_controller.enabled)
            {
                return;
            }

            // The order matters: JumpAndGravity reads the Grounded that last frame's Move set and
            // leaves a vertical velocity that this frame's Move applies.
            JumpAndGravity();
            Move();
        }

        private void LateUpdate()
        {
            if (isLocalPlayer)
            {
                CameraRotation();
            }
        }

        private void CameraRotation()
        {
            if (CinemachineCameraTarget == null)
            {
                return;
            }

            // The threshold on the squared length is a dead zone of 0.1 on the stick. With
            // sensitivityVolume 0.5 the factor is 1, so a look.x of 3 adds 3 degrees of yaw; the
            // value is not scaled by frame time.
            if (_input.look.sqrMagnitude >= 0.01f && InGamePermissionManager.Instance.CanRotateCamera())
            {
                float sensitivity = Settings.Get().sensitivityVolume * 2f;
                _cinemachineTargetYaw += _input.look.x * sensitivity;
                _cinemachineTargetPitch += _input.look.y * sensitivity;
            }

            // With unlimited bounds the yaw is only wrapped once: 370 becomes 10, while 200 stays
            // 200.
            _cinemachineTargetYaw = ClampAngle(_cinemachineTargetYaw, float.MinValue, float.MaxValue);
            // Pitch is held between BottomClamp and TopClamp, so with the defaults 80 becomes 70
            // and -45 becomes -30.
            _cinemachineTargetPitch = ClampAngle(_cinemachineTargetPitch, BottomClamp, TopClamp);
            CinemachineCameraTarget.transform.rotation = Quaternion.Euler(_cinemachineTargetPitch + CameraAngleOverride, _cinemachineTargetYaw, 0.0f);
        }

        private void Move()
        {
            InGamePermissionManager permissions = InGamePermissionManager.Instance;
            // Movement needs stick input, permission to move, and a player who is not frozen.
            bool moving = _input.move != Vector2.zero && permissions.canMove && !permissions.IsFreezed;
            bool sprinting = moving && _input.sprint && permissions.canSprint;
            // The sprint state is written back every frame, so other code reading isRunning sees
            // this frame's value.
            permissions.isRunning = sprinting;
            float targetSpeed = sprinting ? SprintSpeed : MoveSpeed;
            if (!moving)
            {
                targetSpeed = 0.0f;
            }

            // The speed eases toward its target: with SpeedChangeRate 10 and a 0.02 s frame the
            // factor is 0.2, so a sprint from rest reaches 1.067 of 5.335 in the first frame.
            _horizentalVelocity = Mathf.Lerp(_horizentalVelocity, targetSpeed, Time.deltaTime * SpeedChangeRate);
            // Without this snap the lerp would approach the target without ever reaching it.
            if (Mathf.Abs(_horizentalVelocity - targetSpeed) < 0.01f)
            {
                _horizentalVelocity = targetSpeed;
            }

            Vector3 targetDirection = Vector3.zero;
            if (moving)
            {
                // Atan2(x, y) measures the stick's angle from forward, so input (1, 0) gives 90
                // degrees; adding the camera yaw makes that mean right of the camera.
                float targetRotation = Mathf.Atan2(_input.move.x, _input.move.y) * Mathf.Rad2Deg + _cinemachineTargetYaw;
                // A RotationSmoothTime of 0, set by SetRotateOnMove(false), gives an immediate
                // turn.
                float rotation = Mathf.SmoothDampAngle(transform.eulerAngles.y, targetRotation, ref _rotationVelocity, RotationSmoothTime);
                transform.rotation = Quaternion.Euler(0.0f, rotation, 0.0f);
                targetDirection = Quaternion.Euler(0.0f, targetRotation, 0.0f) * Vector3.forward;
                // Walking stops a dance through the Command, so every copy of the player stops it
                // too.
                if (_animator != null && _animator.GetInteger("Dance") != 0)
                {
                    CmdDance(0);
                }
            }

            // When the player is not moving, targetDirection is zero, so the easing horizontal
            // speed adds nothing and only the vertical velocity moves the controller.
            _controller.Move(targetDirection.normalized * (_horizentalVelocity * Time.deltaTime) + new Vector3(0.0f, _verticalVelocity, 0.0f) * Time.deltaTime);
            // Taken from the controller right after the move, and shared with
            // InGamePermissionManager for other systems to read.
            Grounded = _controller.isGrounded;
            InGamePermissionManager.Instance.Grounded = Grounded;

            if (_animator != null)
            {
                _animator.SetFloat(_animIDSpeed, _horizentalVelocity);
                _animator.SetFloat(_animIDMotionSpeed, moving ? 1f : 0f);
                _animator.SetBool(_animIDGrounded, Grounded);
            }
        }

        private void JumpAndGravity()
        {
            if (Grounded)
            {
                _fallTimeoutDelta = FallTimeout;
                if (_animator != null)
                {
                    _animator.SetBool(_animIDJump, false);
                    _animator.SetBool(_animIDFreeFall, false);
                }

                // A small downward speed keeps the controller pressed onto the ground so
                // isGrounded stays true; it is not forced while a jetpack is fitted.
                if (_verticalVelocity < 0.0f && currentJetPack == null)
                {
                    _verticalVelocity = -2f;
                }

                InGamePermissionManager permissions = InGamePermissionManager.Instance;
                if (_input.jump && _jumpTimeoutDelta <= 0.0f && currentJetPack == null && permissions.canJump && !permissions.IsFreezed)
                {
                    // The launch speed is sqrt(2 × height × -gravity): with a height of 1.2 and
                    // gravity -15, that is sqrt(36) = 6 units per second.
                    _verticalVelocity = Mathf.Sqrt(JumpHeight * -2f * Gravity);
                    if (_animator != null)
                    {
                        _animator.SetBool(_animIDJump, true);
                    }
                }

                // The cooldown only runs down while grounded and is refilled in the air, so each
                // landing waits JumpTimeout before the next jump.
                if (_jumpTimeoutDelta >= 0.0f)
                {
                    _jumpTimeoutDelta -= Time.deltaTime;
                }
            }
            else
            {
                _jumpTimeoutDelta = JumpTimeout;
                if (_fallTimeoutDelta >= 0.0f)
                {
                    _fallTimeoutDelta -= Time.deltaTime;
                }
                else if (_animator != null)
                {
                    _animator.SetBool(_animIDFreeFall, true);
                }

                // A jump pressed in mid-air is dropped, so it does not fire on landing.
                _input.jump = false;
            }

            // While a jetpack is fitted, gravity is not added here.
            if (currentJetPack == null && _verticalVelocity < TerminalVelocity)
            {
                _verticalVelocity += Gravity * Time.deltaTime;
            }
        }

        private static float ClampAngle(float angle, float min, float max)
        {
            // Only one wrap of 360 is applied: 400 becomes 40, but 800 becomes 440 before the
            // clamp.
            if (angle < -360f) angle += 360f;
            if (angle > 360f) angle -= 360f;
            return Mathf.Clamp(angle, min, max);
        }

        public void EnableControllers()
        {
            _controllersEnabled = true;
        }

        public void DisableControllers()
        {
            _controllersEnabled = false;
            // Zeroing the speed means movement starts from rest again after EnableControllers.
            _horizentalVelocity = 0f;
        }

        /// <summary>Steps off any moving platform the player rides before it is moved elsewhere.</summary>
        public void DisableOnPlatform()
        {
            if (transform.parent != null)
            {
                // Keeping world position stays true so the player does not jump when leaving the
                // platform.
                transform.SetParent(null, true);
            }
        }

        public void SetRotateOnMove(bool rotateOnMove)
        {
            // 0.12 restores the default smoothing; 0 snaps to the move direction.
            RotationSmoothTime = rotateOnMove ? 0.12f : 0f;
        }

        public void SetSprintSpeedByNftUpgrade(int level)
        {
            // At level 2 the sprint speed is 5.335 + 2 × 0.5 = 6.335; level 0 restores the base.
            SprintSpeed = _baseSprintSpeed + level * sprintSpeedPerLevel;
        }

        public void SetJumpHeightByNftUpgrade(int level)
        {
            // At level 3 the height is 1.2 + 0.6 = 1.8, which gives a launch speed of about 7.35
            // with the default gravity.
            JumpHeight = _baseJumpHeight + level * jumpHeightPerLevel;
        }

        public void Dance(int danceNumber)
        {
            CmdDance(danceNumber);
        }

        [Command]
        private void CmdDance(int danceNumber)
        {
            // The server echoes the dance to every client's copy of this player, where the
            // animator's Dance integer is set.
            RpcDance(danceNumber);
        }

        [ClientRpc]
        private void RpcDance(int danceNumber)
        {
            if (_animator != null)
            {
                _animator.SetInteger("Dance", danceNumber);
            }
        }

        /// <summary>Fits jetpack number index from GameConfig's list on every copy of this player; -1 removes it.</summary>
        public void SetJetPackOnCharacter(int index)
        {
            CmdSetJetPack(index);
        }

        [Command]
        private void CmdSetJetPack(int index)
        {
            jetPackIndex = index;
        }

        private void OnJetPackIndexChanged(int oldIndex, int newIndex)
        {
            PlayerFeaturesManager.Instance.TrickJetPackChangeIE(newIndex, this);
        }

        [Command]
        public void CmdSetupJetPackFlyingChange(bool flying)
        {
            jetPackFlying = flying;
        }

        private void OnJetPackFlyingChanged(bool oldValue, bool flying)
        {
            // A copy that does not have its jetpack object yet ignores the change.
            if (currentJetPack != null)
            {
                currentJetPack.ApplyChangeFlyingChange(flying);
            }
        }

        /// <summary>Shows or hides this player's geometry on every copy (collision with other players off hides it).</summary>
        [Command]
        public void CmdSetGeometry(bool visible)
        {
            geometryVisible = visible;
        }

        private void OnGeometryChanged(bool oldValue, bool visible)
        {
            // The owner's own view of its geometry is never hidden by this hook.
            if (!isLocalPlayer && geometry != null)
            {
                geometry.gameObject.SetActive(visible);
            }
        }

        [Command]
        private void CmdSetPlayerDetails(string newUserId, string newPlayerId, string newPlayerName, string newAvatarUrl, string accessKey)
        {
            userId = newUserId;
            playerId = newPlayerId;
            playerName = newPlayerName;
            avatarUrl = newAvatarUrl;
            if (isServer)
            {
                // The access key is not a SyncVar, so it stays on the server, stored under the
                // player's netId.
                gamemanager.Instance.AllAccessKeys[(int)netId] = accessKey;
            }
        }

        /// <summary>Server: saves the round's kills and weapons with the player's access key (ZombieEvent), tells the
        /// player's client, which resets its zombie game, and forgets the round.</summary>
        private void EndZombieGame()
        {
            PlayerGunManager guns = GetComponent<PlayerGunManager>();
            // Only the weapons used are joined: the revolver and the m4 give "revolver,m4", and
            // none gives an empty string.
            string weapons = string.Join(",", new[] { guns.revolverUsedInGame ? "revolver" : null, guns.uziUsedInGame ? "uzi" : null,
                guns.shotgunUsedInGame ? "shotgun" : null, guns.m4UsedInGame ? "m4" : null }.Where(w => w != null));
            ZombieEvent.Instance.SaveGameEndScoreByZombiesKilledAmount((int)netId, zombieScore, weapons);
            // The score is passed as an argument because ResetZombieRound zeroes zombieScore on
            // the very next line.
            RpcZombieGameEnded(zombieScore, weapons);
            ResetZombieRound();
        }

        /// <summary>The player's client resets its zombie game (ZombieEvent's client branch); the server saved already.</summary>
        [ClientRpc]
        private void RpcZombieGameEnded(int score, string weapons)
        {
            // On a machine that is also the server, the save has already run in EndZombieGame, so
            // it is skipped here.
            if (!GameConfig.Get().IsServer() && ZombieEvent.Instance != null)
            {
                ZombieEvent.Instance.SaveGameEndScoreByZombiesKilledAmount((int)netId, score, weapons);
            }
        }

        /// <summary>Server: forgets the player's zombie round (score and weapons used) when it ends or the player dies.</summary>
        public void ResetZombieRound()
        {
            // PlayerHealth.Death calls this too, so a death drops the round's score and weapons in
            // the same way.
            zombieGameStartedOnServer = false;
            zombieScore = 0;
            PlayerGunManager guns = GetComponent<PlayerGunManager>();
            guns.revolverUsedInGame = guns.uziUsedInGame = guns.shotgunUsedInGame = guns.m4UsedInGame = false;
        }

        private void OnAvatarUrlChanged(string oldUrl, string newUrl)
        {
            // The local player queued its avatar in RegisterLocalPlayer, and an empty URL has
            // nothing to load.
            if (!isLocalPlayer && AvatarManager.Instance != null && !string.IsNullOrEmpty(newUrl))
            {
                AvatarManager.Instance.AddAvatarLoadToQeue(newUrl, this);
            }
        }

        /// <summary>The skate park's win: the server records it with the player's access key.</summary>
        [Command]
        public void CmdFireForMe(string accesskey)
        {
            // As a Command, the request is made from the server's copy of this player.
            StartCoroutine(SaveSkateWin(accesskey));
        }

        private IEnumerator SaveSkateWin(string accesskey)
        {
            WWWForm form = new WWWForm();
            form.AddField("accesskey", accesskey);
            using (UnityEngine.Networking.UnityWebRequest www = UnityEngine.Networking.UnityWebRequest.Post(GameConfig.Get().endPointBaseURL + "index.aspx?action=skatewin", form))
            {
                // The key is sent both as a form field and as a bearer token.
                www.SetRequestHeader("Authorization", "Bearer " + accesskey);
                yield return www.SendWebRequest();
                if (www.result != UnityEngine.Networking.UnityWebRequest.Result.Success)
                {
                    Debug.LogError("Skate win not saved: " + www.error);
                }
            }
        }

        /// <summary>
        /// Puts the loaded avatar under the player's geometry, gives its rig to the player's animator
        /// and finds the bones the features attach to.
        /// </summary>
        public void OnMyAvatarLoaded(GameObject avatar, AvatarMetadata metadata)
        {
            // The previous avatar is destroyed so that a reload does not stack models under the
            // geometry.
            if (myAvatar != null)
            {
                Destroy(myAvatar);
            }

            myAvatar = avatar;
            avatar.name = "Avatar";
            avatar.transform.SetParent(geometry, false);
            avatar.transform.localPosition = Vector3.zero;
            avatar.transform.localRotation = Quaternion.identity;
            Animator avatarAnimator = avatar.GetComponent<Animator>();
            // An avatar without its own Animator falls back to the player's animator to look up
            // bones.
            Animator rig = avatarAnimator != null ? avatarAnimator : _animator;
            hipTransform = rig.GetBoneTransform(HumanBodyBones.Hips);
            spineTransform = rig.GetBoneTransform(HumanBodyBones.Spine);
            playerHead = rig.GetBoneTransform(HumanBodyBones.Head);
            playerRightHand = rig.GetBoneTransform(HumanBodyBones.RightHand);
            playerLeftHand = rig.GetBoneTransform(HumanBodyBones.LeftHand);
            playerRightLeg = rig.GetBoneTransform(HumanBodyBones.RightFoot);
            playerLeftLeg = rig.GetBoneTransform(HumanBodyBones.LeftFoot);
            if (avatarAnimator != null)
            {
                // The player's animator takes over the avatar's rig and the avatar's own Animator
                // is removed; Rebind then binds the new bones.
                _animator.avatar = avatarAnimator.avatar;
                Destroy(avatarAnimator);
            }

            _animator.Rebind();
            if (isLocalPlayer)
            {
                // Every outfit gender other than Feminine counts as male here.
                gamemanager.Instance.isMale = metadata.OutfitGender != OutfitGender.Feminine;
            }

            avatarLoaded = true;
        }

        /// <summary>Points the path line at the place carrying that tag.</summary>
        public void ShowPathToLocation(string location)
        {
            GameObject place = GameObject.FindGameObjectWithTag(location);
            // If no object carries the tag, the path line keeps its current destination.
            if (place == null)
            {
                return;
            }

            ShowPathTo(place.transform);
        }

        /// <summary>Points the path line at ReferenceManager.pathLand, which the caller placed by the land.</summary>
        public void ShowPathToLand()
        {
            ShowPathTo(ReferenceManager.Instance.pathLand);
        }

        private void ShowPathTo(Transform destination)
        {
            NavmeshPathDraw pathDraw = gamemanager.Instance.navmesh;
            // Setting a destination is what makes NavmeshPathDraw draw, so its object and
            // component are switched on first.
            pathDraw.gameObject.SetActive(true);
            pathDraw.enabled = true;
            pathDraw.destination = destination;
            if (destination.childCount > 0)
            {
                // The destination's first child, if it has one, is switched on along with the
                // line.
                destination.GetChild(0).gameObject.SetActive(true);
            }
        }

        public void ShowTextChat(string text)
        {
            ReferenceManager.Instance.chatMouthpiece.Speak(text, null, null);
        }

        public void ShowEmojiChat(GameObject emojiPack)
        {
            // The emoji is parented to the head, or to the player's root before an avatar has
            // loaded, so it follows the player for the 3 seconds until it is destroyed.
            GameObject emoji = Instantiate(emojiPack, playerHead != null ? playerHead : transform);
            emoji.transform.localPosition = Vector3.up * 0.5f;
            Destroy(emoji, 3f);
        }
    }
}
