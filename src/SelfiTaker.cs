/*
 * Lets the local desktop player take a selfie. Holding the aim input raises a phone, switches to
 * an aim camera and turns the avatar. Releasing it renders the main camera into a JPEG that
 * appears in a preview image. The preview then waits for okButton, which uploads the Base64 image
 * with the player's access key, or for cancelButton or CancelSelfi, which hide it and give control
 * back. Update drives aiming and LateUpdate flags and takes the shot, while a half-second timer
 * adds or removes the phone on any avatar by the animator's layer 1 weight; server builds remove
 * the component in Start.
 */
using System;
using System.Collections;
using Mirror;
using StarterAssets;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class SelfiTaker : MonoBehaviour
{
    /// <summary>
    /// Prefab cloned for every phone this script creates: the one in this avatar's left hand and
    /// the ones LeftHandPhone2 puts on other targets.
    /// </summary>
    public GameObject phone;
    /// <summary>
    /// Phone currently in this avatar's hand, or null when there is none; CheckPhone decides to
    /// spawn or destroy by this.
    /// </summary>
    public GameObject myphone;
    StarterAssetsInputs _input;
    public PlayerMovments player;
    public bool isMainPlayer;
    public GameObject aimCamera;
    public Animator _animator;

    GameConfig _gameConfig;
    private bool takeHiResShot;
    private float checkPhoneTimer;

    private int resWidth = 1600;
    private int resHeight = 900;
    /// <summary>
    /// Last captured shot as Base64 JPEG; okButton uploads whatever is stored here.
    /// </summary>
    private string imageBase64 = "";

    public bool isAimed = false;

    /// <summary>
    /// Keeps sendSelfi from running more than once at a time, since AimSelfiPart2 is called every
    /// frame while isAimed stays set.
    /// </summary>
    private bool selfing;


    private IEnumerator Start()
    {
        _gameConfig = GameConfig.Get();
        if (_gameConfig.IsServer())
        {
            Destroy(this);
            yield break;
        }
        // Waits frame by frame until the local player's movement script is registered, because
        // isMainPlayer compares against it; Update returns early until player is assigned below.
        while (ReferenceManager.Instance.playerMovments == null)
        {
            yield return null;
        }
        isMainPlayer = this.gameObject == ReferenceManager.Instance.playerMovments.gameObject;
        player = GetComponent<PlayerMovments>();
        _input = GetComponent<StarterAssetsInputs>();
        _animator = GetComponent<Animator>();
        aimCamera = player.aimCamera.gameObject;
    }
    private void Update()
    {
        if (player == null)
        {
            return;
        }
        if (isMainPlayer)
        {
            if (!InGamePermissionManager.Instance.CanDoPlayerSimpleFeatures())
            {
                _input.aim = false;
            }
            else
            {
                AimForSelfi();
            }
        }
        // Runs on every instance, not only the local player's, so remote avatars also gain or lose
        // their phone; the check fires roughly every half second, about 30 frames at 60 fps.
        checkPhoneTimer += Time.deltaTime;
        if(checkPhoneTimer > .5f)
        {
            checkPhoneTimer = 0;
            CheckPhone();
        }
    }

    public void AimForSelfi()
    {
        if (_gameConfig.IsMobilePlatform())
        {
            return;
        }
        if (!InGamePermissionManager.Instance.CanTakeSelfi())
        {
            return;
        }
        // No selfie aiming while the local player has a jetpack.
        if(ReferenceManager.Instance.playerMovments.currentJetPack != null)
        {
            return;
        }
        // Held aim calls Part1 each frame; any frame without aim calls Part2, which acts only
        // while isAimed is set.
        if (_input.aim)
        {
            AimSelfiPart1();
        }
        else
        {
            AimSelfiPart2();
        }
    }
    /// <summary>
    /// Ends an aim after 0.6 s: hides the aim camera, restores rotate-on-move and drops animator
    /// layer 1 to weight 0, which makes the next CheckPhone destroy the phone.
    /// </summary>
    IEnumerator sendSelfi()
    {
        if (selfing)
        {
            yield break;
        }
        selfing = true;
        yield return new WaitForSeconds(.6f);
        isAimed = false;
        aimCamera.gameObject.SetActive(false);
        player.SetRotateOnMove(true);
        _animator.SetLayerWeight(1, 0);
        selfing = false;
    }

    public void AimSelfiPart1()
    {
        if (InGamePermissionManager.Instance.canMove && InGamePermissionManager.Instance.canRotate)
        {
            _animator.SetLayerWeight(1, 1);
            aimCamera.gameObject.SetActive(true);
            // Only on the first aimed frame: pitch is zeroed and the body is turned to the camera
            // yaw minus 75 degrees and tilted by CameraAngleOverride, so a yaw of 90 gives a body
            // yaw of 15.
            if (!isAimed)
            {
                player._cinemachineTargetPitch = 0.0f;
                transform.rotation = Quaternion.Euler(player._cinemachineTargetPitch + player.CameraAngleOverride, player._cinemachineTargetYaw - 75f, 0.0f);
            }
        }
        // Set even when movement or rotation is not allowed, so a later release still runs
        // sendSelfi and LateUpdate's shot check.
        isAimed = true;
    }
    void CheckPhone()
    {
        // A weight of exactly 1 spawns the phone and exactly 0 removes it; weights in between
        // change nothing.
        if (myphone == null && _animator.GetLayerWeight(1) == 1)
        {
            Vector3 phonePosition = new Vector3(0.063f, 0.111f, 0.099f);
            // The offset follows the global gamemanager flag, not this particular avatar.
            if (!gamemanager.Instance.isMale)
            {
                phonePosition = new Vector3(0.0177f, 0.0893f, 0.1316f);
            }
            Quaternion phoneRotation = new Quaternion(0, 0, 0, 0);
            // Two bone layouts are tried; if neither exists newParent is null and the phone is
            // created at the scene root.
            var newParent = transform.Find("Geometry/Avatar/Armature/Hips/Spine/Spine1/Spine2/LeftShoulder/LeftArm/LeftForeArm/LeftHand");
            if(newParent == null)
            {
                newParent = transform.Find("Geometry/Avatar/Scene/Armature/Hips/Spine/Spine1/Spine2/LeftShoulder/LeftArm/LeftForeArm/LeftHand");
            }
            myphone = Instantiate(phone, phonePosition, phoneRotation, newParent);
            myphone.transform.localPosition = phonePosition;
            myphone.transform.Rotate(-175.96f, -76.202f, 76.36f, Space.Self);
        }
        else if (_animator.GetLayerWeight(1) == 0 && myphone != null)
        {
            Destroy(myphone);
        }
    }
    Transform targ;
    /// <summary>
    /// Attaches a phone to the target's right hand one second later; a second call within that
    /// second replaces targ, so both pending invokes use the newest target.
    /// </summary>
    public void LeftHandPhone(Transform target)
    {
        targ = target;
        Invoke("LeftHandPhone2", 1f);
    }
    void LeftHandPhone2()
    {
        if (targ != null)
        {
            Vector3 phonePosition = new Vector3(0.063f, 0.111f, 0.099f);

            var newParent = targ.Find("Armature/Hips/Spine/Spine1/Spine2/RightShoulder/RightArm/RightForeArm/RightHand");
            if (newParent == null)
            {
                newParent = targ.Find("Scene/Armature/Hips/Spine/Spine1/Spine2/RightShoulder/RightArm/RightForeArm/RightHand");
            }
            // This phone is not stored in myphone, so CheckPhone never removes it.
            var _phone = Instantiate(phone, phonePosition, Quaternion.identity, newParent);
            _phone.transform.parent = newParent;
            _phone.transform.localPosition = new Vector3(-0.0627f, 0.1128f, 0.0057f);
            _phone.transform.localEulerAngles = new Vector3(12.951f, -26.009f, 86.836f);
            _phone.transform.localScale = new Vector3(0.9107463f, 0.9107463f, 0.9107463f);
        }
    }
    public void AimSelfiPart2()
    {
        if (isAimed)
        {
            StartCoroutine(sendSelfi());
        }
    }
    /// <summary>
    /// Does nothing unless this avatar holds a phone; otherwise it restores the UI and control as
    /// cancelButton does and also clears all aim state.
    /// </summary>
    public void CancelSelfi()
    {
        if (myphone != null)
        {
            ReferenceManager.Instance.selfiImage.gameObject.SetActive(false);
            InGamePermissionManager.Instance.SetPlayerFreez(false);
            CursorManager.LockCursor();
            CursorManager.InvisibleCursor();
            InGamePermissionManager.Instance.inAction = false;

            takeHiResShot = false;
            isAimed = false;
            aimCamera.gameObject.SetActive(false);
            player.SetRotateOnMove(true);
            _animator.SetLayerWeight(1, 0);
            selfing = false;
        }
    }

    private void LateUpdate()
    {
        if (_gameConfig.IsMobilePlatform())
        {
            return;
        }
        if (player == null)
        {
            return;
        }
        if (!InGamePermissionManager.Instance.CanTakeSelfi())
        {
            return;
        }
        if (isAimed)
        {
            // LateUpdate runs after Update, so on the release frame isAimed is still true
            // (sendSelfi clears it 0.6 s later) and the shot is flagged here.
            if (Input.GetMouseButtonUp(1) || !_input.aim)
            {
                takeHiResShot = true;
            }
        }

        TakeFinalShot();
    }

    /// <summary>
    /// A takeHiResShot flag set within 5 s of the level loading stays set and is acted on once that
    /// time has passed.
    /// </summary>
    public void TakeFinalShot(bool ForceShotOnMobile = false)
    {
        //Time loaded
        if (Time.timeSinceLevelLoad < 5)
        {
            return;
        }

        if (takeHiResShot | ForceShotOnMobile)
        {
            ReferenceManager.Instance.selfiSound.Play();
            InGamePermissionManager.Instance.inAction = true;
            ReferenceManager.Instance.selfiImage.gameObject.SetActive(true);
            Camera camera = Camera.main;
            // Renders the main camera once into a 1600x900 target with a 24-bit depth buffer and
            // copies the pixels into an RGB texture.
            RenderTexture renderTexture = new RenderTexture(resWidth, resHeight, 24);
            camera.targetTexture = renderTexture;
            Texture2D snapShot = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);
            camera.Render();
            RenderTexture.active = renderTexture;
            snapShot.ReadPixels(new Rect(0, 0, resWidth,resHeight), 0, 0);
            // The camera target and the active render texture are cleared before the temporary
            // texture is destroyed, so later rendering goes back to the screen.
            camera.targetTexture = null;
            RenderTexture.active = null;
            Destroy(renderTexture);
            snapShot.Apply();
            ReferenceManager.Instance.selfiImage.texture = snapShot;
            // JPEG quality 85; the Texture2D itself stays on as the preview image's texture.
            byte[] bytes = snapShot.EncodeToJPG(85);
            takeHiResShot = false;
            imageBase64 = Convert.ToBase64String(bytes);
            // Freezes the player and frees the cursor so the OK and cancel buttons can be clicked.
            InGamePermissionManager.Instance.SetPlayerFreez(true);
            CursorManager.UnLockCursor();
            CursorManager.VisibleCursor();

        }
    }
    /// <summary>
    /// Hides the preview and gives back control without touching aim state or the stored image.
    /// </summary>
    public void cancelButton()
    {
        ReferenceManager.Instance.selfiImage.gameObject.SetActive(false);
        InGamePermissionManager.Instance.SetPlayerFreez(false);
        CursorManager.LockCursor();
        CursorManager.InvisibleCursor();
        InGamePermissionManager.Instance.inAction = false;
    }
    public void okButton()
    {
        ReferenceManager.Instance.msg.SetActive(true);
        ReferenceManager.Instance.spiner.SetActive(true);
        ReferenceManager.Instance.qustion.SetActive(false);
        ReferenceManager.Instance.okkey.SetActive(false);
        ReferenceManager.Instance.cancelkey.SetActive(false);
        StartCoroutine(Upload(imageBase64));
    }
    IEnumerator Upload(string photo)
    {
        WWWForm form = new WWWForm();
        form.AddField("photo", photo);
        // Sends the image as the "photo" form field, with the player's access key as a bearer
        // token.
        UnityWebRequest www = UnityWebRequest.Post(GameConfig.Get().endPointBaseURL + "index.aspx?action=selfi", form);
        www.SetRequestHeader("Authorization", "Bearer " + PlayerData.Get().accesskey);

        yield return www.SendWebRequest();

        // Runs once the request finishes, whatever its result, restoring control and the dialog's
        // question and buttons.
        ReferenceManager.Instance.selfiImage.gameObject.SetActive(false);
        InGamePermissionManager.Instance.SetPlayerFreez(false);
        CursorManager.LockCursor();
        CursorManager.InvisibleCursor();
        InGamePermissionManager.Instance.inAction = false;

        ReferenceManager.Instance.msg.SetActive(false);
        ReferenceManager.Instance.spiner.SetActive(false);
        ReferenceManager.Instance.qustion.SetActive(true);
        ReferenceManager.Instance.okkey.SetActive(true);
        ReferenceManager.Instance.cancelkey.SetActive(true);
    }
}
