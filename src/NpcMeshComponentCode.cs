/*
 * Turns a builder-placed object into a Ready Player Me avatar NPC. A link arrives from the UI,
 * from duplication or from save data, and FixedUpdate polls it and hands it to AvatarManager; the
 * completion handler then starts OnMyAvatarLoaded. That coroutine parents the avatar under this
 * object, binds an Animator by outfit gender, adds tail physics, replaces the placeholder
 * renderers and colliders with an invisible proxy mesh, attaches an idle controller and restores
 * the builder transform. Load state is shared through avatarLoaded, loadingAvatar, loadCounter and
 * lastLoadedAvatar, which UpdateAvatarUrl resets, and a load that completes while the object is
 * inactive is held until OnEnable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ReadyPlayerMe.Core;
using UnityEngine;

public class NpcMeshComponentCode : MonoBehaviour, IComponentCode
{
    #region IComponentCode
    public string customName { get; set; }
    public string orderName { get; set; }
    public string id { get; set; }
    public ComponentType ComponentType { get; set; }
    #endregion
    
    
    /// <summary>
    /// Polled by FixedUpdate. UpdateAvatarUrl changes it and resets the load state, while
    /// ApplyDuplication and LoadValuesFromStringData assign it directly.
    /// </summary>
    public string avatarLink;
    /// <summary>
    /// Set by the completion handler and cleared by failure or a new link. NpcMeshComponentCodeUI
    /// polls it to report the download and to detect duplicate links.
    /// </summary>
    public bool avatarLoaded;
    /// <summary>
    /// Stays true from LoadAvatar until a completion or failure handler clears it, so FixedUpdate
    /// cannot start a second request meanwhile.
    /// </summary>
    public bool loadingAvatar;
    public GameObject myAvatar;
    public AvatarMetadata currentMetaData;
    public bool isMale;
    private NpcRigAnimationComponentCode npcRigAnimationComponentCode;
    /// <summary>
    /// Captured in Start so the UI's DeleteThisComponent can put back the placeholder look.
    /// </summary>
    public Mesh originalMesh;
    public Material originalMat;
    /// <summary>
    /// Added to this object's position when the avatar is placed, which lowers the model by 0.1
    /// units.
    /// </summary>
    public Vector3 offsetOnLoad = new Vector3(0,-0.1f,0);

    public Sprite npcPic;

    /// <summary>
    /// Counts attempts for the current link, including retries after failure. UpdateAvatarUrl sets
    /// it back to 0.
    /// </summary>
    int loadCounter = 0;

    /// <summary>
    /// Holds the url reported by the last completed load. FixedUpdate will not load a link that
    /// contains it.
    /// </summary>
    private string lastLoadedAvatar;

    public LandCode landCode { get; set; }
    
    public void Start()
    {
        // landCode may already be assigned before Start runs; otherwise it is looked up from this
        // object.
        if (landCode == null)
        {
            landCode = LandCode.GetLandForComponents(this.gameObject);
        }
        
        // Once the land's limit for this component type is reached, the component unregisters from
        // its model and removes itself at once, so the mesh capture below never runs.
        if (landCode.HasReachedAllBiggerLimitComponentOnLand(ComponentType, GetComponent<BuilderCreatedModel>()))
        {
            BuilderCreatedModel bcm = GetComponent<BuilderCreatedModel>();
            if (bcm.attachedComponents.Contains(this))
                bcm.attachedComponents.Remove(this);
            DestroyImmediate(this);
            return;
        }
        // Saved before any avatar replaces the mesh and material.
        originalMesh = GetComponent<MeshFilter>().mesh;
        originalMat = GetComponent<MeshRenderer>().material;
    }
    
    public void ApplyDuplication(IComponentCode icomComponentCode)
    {
        // Copies only the link. The copy's flags and counter start at their defaults, so its own
        // FixedUpdate loads the same avatar.
        NpcMeshComponentCode nmc = icomComponentCode as NpcMeshComponentCode;
        avatarLink = nmc.avatarLink;

    }

    private void FixedUpdate()
    {
        // Runs ahead of the early returns, so the idle-animation check keeps running even after
        // loading is done.
        CheckThisHasNpcRigAnimation();
        // Stops after three load attempts of one link, counting failed retries, so a bad link
        // cannot loop forever; a new link starts the count again.
        if (avatarLoaded || loadingAvatar || loadCounter > 2)
            return;

        if (string.IsNullOrEmpty(avatarLink))
            return;

        // Prevents a reload when the link still contains the url from the last completed load,
        // even after the flags have been cleared.
        if (!string.IsNullOrEmpty(avatarLink) && !string.IsNullOrEmpty(lastLoadedAvatar))
        {
            if (avatarLink.Contains(lastLoadedAvatar))
                return;
        }

        // A link that does not match the pattern is skipped silently on every step, without using
        // up an attempt.
        if (!NpcMeshComponentCodeUI.IsAvatarLinkValid(avatarLink))
            return;

        LoadAvatar();
    }
    
    /// <summary>
    /// Returns at once after a NpcRigAnimationComponentCode has been found. Until then, if an
    /// Animator from a load has played its current state through (normalizedTime of 1 or more), it
    /// attaches idle animation 0 again.
    /// </summary>
    private void CheckThisHasNpcRigAnimation()
    {
        if (npcRigAnimationComponentCode != null)
            return;
        
        npcRigAnimationComponentCode = GetComponent<NpcRigAnimationComponentCode>();

        if (_animator == null)
            return;
        if (_animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1)
            return;
        NpcRigAnimationComponentCode.AttachAndGenerateAnimatorController(
            GameConfig.Get().ReturnIdleAnimation(0, 0), _animator, true);
    }
    

    void LoadAvatar()
    {
        // Counted before the request, so a failure handler that runs during the call already sees
        // this attempt.
        loadCounter += 1;

        // Removes the previous avatar so that a reload does not leave two models under this
        // object.
        if (myAvatar != null)
            Destroy(myAvatar);
        loadingAvatar = true;
        AvatarManager.Instance.LoadAvatarForLand(this, avatarLink);
    }

    public void AvatarLoaderOnOnCompleted(object sender, CompletionEventArgs e)
    {
        lastLoadedAvatar = e.Url;
        avatarLoaded = true;
        loadingAvatar = false;
        e.Avatar.SetActive(true);
        // A coroutine cannot start on an inactive object, so the event is stored and OnEnable
        // starts the setup later.
        if (!gameObject.activeInHierarchy)
        {
            eData = e;
            waitingToGetActive = true;
            return;
        }
        StartCoroutine(OnMyAvatarLoaded(e.Avatar,e.Metadata));
    }

    /// <summary>
    /// Holds the pending completion while the object is inactive. A second completion before
    /// OnEnable overwrites it.
    /// </summary>
    private CompletionEventArgs eData;
    private bool waitingToGetActive;
    
    private void OnEnable()
    {
        if (waitingToGetActive)
        {
            waitingToGetActive = false;
            StartCoroutine(OnMyAvatarLoaded(eData.Avatar,eData.Metadata));
        }
    }

    private Animator _animator;
    public bool myAvatarLoaded;

    /// <summary>
    /// Runs in this order: bind the Animator by gender, place and parent the model, add tail
    /// physics, swap the placeholder visuals, wait 0.1 s and attach the idle controller, wait one
    /// frame, refresh the colliders, restore the transform, request a portrait and auto-parent.
    /// </summary>
    public IEnumerator OnMyAvatarLoaded(GameObject avatar, AvatarMetadata metaData)
    {
        if (avatar == null)
            yield break;
        myAvatar = avatar;
        currentMetaData = metaData;

        _animator = this.gameObject.GetComponent<Animator>();

        if (!_animator)
        {
            _animator = this.gameObject.AddComponent<Animator>();
        }

        // Any outfit gender other than Feminine uses the male animator avatar.
        if (metaData.OutfitGender == OutfitGender.Feminine)
        {
            isMale = false;
            this.gameObject.GetComponent<Animator>().avatar = gamemanager.Instance.PlayerWOMENAvatarAnimator.avatar;
        }
        else
        {
            isMale = true;
            this.gameObject.GetComponent<Animator>().avatar = gamemanager.Instance.PlayerMeAvatarAnimator.avatar;
        }
            
            
        avatar.transform.rotation = transform.rotation;
        avatar.transform.position = transform.position + offsetOnLoad;

        avatar.transform.parent = transform;
        // Puts the avatar first among this object's children.
        avatar.transform.SetSiblingIndex(0);
        Animator anim = avatar.GetComponent<Animator>();
        if (anim != null)
        {
            // The model's own Animator is removed, so the one on this object, bound to the
            // humanoid avatar above, drives the rig.
            UnityEngine.Object.Destroy(anim);
        }

        try
        {
            // A first child whose name contains "scene" means the armature sits one level deeper,
            // so the hips path is chosen to match.
            bool has_scene = (avatar.transform.GetChild(0)).gameObject.name.ToLower().Contains("scene");
            Transform t = null;
            if (!has_scene)
            {
                t = transform.Find("Avatar/Armature/Hips");    
            }
            else
            {
                t = transform.Find("Avatar/Scene/Armature/Hips");                    
            }
            if (t!=null)
            {
                // Only the first hips child whose name contains "tail" gets a TailAnimator2.
                for (int i = 0; i < t.childCount; i++)
                {
                    if (t.GetChild(i).gameObject.name.ToLower().Contains("tail"))
                    {
                        var tailer = t.GetChild(i).gameObject.AddComponent<FIMSpace.FTail.TailAnimator2>();
                        tailer.Slithery = 1.2f;
                        tailer.Curling= 1f;
                        tailer.Springiness = 1f;
                        tailer.MaxStretching = 0.375f;
                        tailer.AngleLimit = 180;
                        tailer.AlternateWave = 1;
                        tailer.WavingSpeed = 1.4f;
                        tailer.WavingRange = 1f;
                        tailer.WavingAxis = new Vector3(1.3f, 1.3f, 1f);
                        tailer.Deflection = 1;

                        break;
                    }
                }

            }
            
            Transform jelak;
            jelak = transform.Find("Avatar/Armature/Hips/Spine/Spine1/Spine2/Neck/Head");

            bool has_head_band = false;

            // When the head has a headband child, every child of that headband gets the same
            // TailAnimator2 settings as the tail.
            for (int i = 0; i < jelak.childCount; i++)
            {

                if (jelak.GetChild(i).gameObject.name.ToLower().Contains("headband"))
                {
                    has_head_band = true;
                    jelak = jelak.GetChild(i);
                    break;
                }
            }

            if (has_head_band)
            {
                for (int i = 0; i < jelak.childCount; i++)
                {
                    var tailer = jelak.GetChild(i).gameObject.AddComponent<FIMSpace.FTail.TailAnimator2>();
                    tailer.Slithery = 1.2f;
                    tailer.Curling= 1f;
                    tailer.Springiness = 1f;
                    tailer.MaxStretching = 0.375f;
                    tailer.AngleLimit = 180;
                    tailer.AlternateWave = 1;
                    tailer.WavingSpeed = 1.4f;
                    tailer.WavingRange = 1f;
                    tailer.WavingAxis = new Vector3(1.3f, 1.3f, 1f);
                    tailer.Deflection = 1;

                }
            }

        }
        catch (Exception)
        {
        }
        
        avatar.SetActive(true);
        // The placeholder visuals are removed first. Then SetAvatarData gives this object an
        // invisible proxy mesh and a new BoxCollider.
        DestroyMeshAndColliders();
        SetAvatarData();
        // Clears any previous controller before the short wait and the new idle controller.
        _animator.runtimeAnimatorController = null;
        yield return new WaitForSeconds(0.1f);
        npcRigAnimationComponentCode = this.GetComponent<NpcRigAnimationComponentCode>();
        // With no rig animation component, idle animation 0 is used; otherwise that component's
        // selected default index is used.
        if (npcRigAnimationComponentCode == null)
        {
            NpcRigAnimationComponentCode.AttachAndGenerateAnimatorController(
                GameConfig.Get().ReturnIdleAnimation(0, 0), _animator, true);
        }
        else
        {
            NpcRigAnimationComponentCode.AttachAndGenerateAnimatorController(
                GameConfig.Get().ReturnIdleAnimation(0, npcRigAnimationComponentCode.selectedDefaultAnimationIndex),
                _animator, true);
        }
        
        // Waiting one frame lets the Destroy calls from DestroyMeshAndColliders take effect before
        // the colliders are refreshed.
        yield return null;

        TriggerComponentCode tc = GetComponent<TriggerComponentCode>();
        if (tc)
        {
            tc.UpdateColliderObject();
        }

        CollisionComponentCode ccc = GetComponent<CollisionComponentCode>();
        if (ccc)
        {
            // The BoxCollider added by SetAvatarData follows the collision component's on/off
            // state.
            GetComponent<BoxCollider>().enabled = ccc.isOn;
        }

        // Puts back the builder's stored local transform.
        transform.localPosition = GetComponent<BuilderCreatedModel>().initialPosition;
        transform.localEulerAngles = GetComponent<BuilderCreatedModel>().initialRotation;
        transform.localScale = GetComponent<BuilderCreatedModel>().initialScale;
        
        // A portrait is rendered only for NPCs that have a dialogue component. npcPic is set
        // later, when the render completes.
        if (GetComponent<NpcDialogueSystemComponentCode>() != null)
        {
            DownloadProfileTextureFromWeb();
        }
        
        myAvatarLoaded = true;
        ParentComponentCode pc = GetComponent<ParentComponentCode>();
        if (pc != null && pc.autoParent)
        {
            pc.SetParent();
        }
    }

    private void DownloadProfileTextureFromWeb()
    {
        var loader = new AvatarRenderLoader();
        loader.OnCompleted = Completed;
        AvatarRenderSettings settings = new AvatarRenderSettings()
        {
            Camera = RenderCamera.Portrait
        };
        loader.LoadRender(avatarLink,settings);
    }

    private void Completed(Texture2D render)
    {
        // The sprite covers the whole texture, with its pivot at the bottom-left corner.
        npcPic = Sprite.Create(render, new Rect(0, 0, render.width, render.height), Vector2.zero);
    }

    /// <summary>
    /// Strips renderers and colliders from this object and from child trees without
    /// DefaultComponentCode. It keeps the root MeshRenderer and whatever sits on the trigger
    /// component's collider object.
    /// </summary>
    void DestroyMeshAndColliders()
    {
        Collider c = null;
        TriggerComponentCode tc = GetComponent<TriggerComponentCode>();
        if (tc && tc.colliderObject != null)
        {
            c = tc.colliderObject.GetComponent<Collider>();
        }

        List<Transform> list = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            if(!transform.GetChild(i).GetComponent<DefaultComponentCode>())
                list.Add(transform.GetChild(i));
        }

        List<MeshRenderer> meshes = new List<MeshRenderer>();
        for (int i = 0; i < list.Count; i++)
        {
            meshes.AddRange(list[i].GetComponentsInChildren<MeshRenderer>());
        }

        for (int i = 0; i < meshes.Count; i++)
        {
            // The root MeshRenderer is kept because SetAvatarData reuses it with a transparent
            // material.
            if (meshes[i] != GetComponent<MeshRenderer>())
            {
                if ((!c || (c.gameObject!=meshes[i].gameObject)))
                    Destroy(meshes[i]);
            }
        }

        BoxCollider bc = GetComponent<BoxCollider>();
        if (bc)
        {
            // The root BoxCollider is destroyed unless it is itself the trigger collider.
            // SetAvatarData adds a fresh one.
            if (!c||c!=bc)
            {
                Destroy(bc);
            }
        }

        List<BoxCollider> bcs = new List<BoxCollider>();
        for (int i = 0; i < list.Count; i++)
        {
            bcs.AddRange(list[i].GetComponentsInChildren<BoxCollider>());
        }

        for (int i = 0; i < bcs.Count; i++)
        {
            if ((!c ||c.gameObject!=bcs[i].gameObject))
                Destroy(bcs[i]);
        }

        MeshCollider mc = GetComponent<MeshCollider>();
        if (mc)
        {
            if (!c||c!=mc)
            {
                Destroy(mc);
            }
        }

        List<MeshCollider> mcs = new List<MeshCollider>();
        for (int i = 0; i < list.Count; i++)
        {
            mcs.AddRange(list[i].GetComponentsInChildren<MeshCollider>());
        }

        for (int i = 0; i < mcs.Count; i++)
        {
            if ((!c ||c.gameObject!=mcs[i].gameObject))
                Destroy(mcs[i]);
        }
    }

    void SetAvatarData()
    {
        // Proxy setup: it renames the model, assigns HomeBuilder's avatar mesh, adds a BoxCollider
        // and sets a fully transparent legacy material.
        GetComponent<BuilderCreatedModel>().modelName = "New Avatar";

        Mesh m = HomeBuilder.Instance.avatarMesh;
        MeshFilter mf = gameObject.GetComponent<MeshFilter>();
        if (mf == null)
        {
            mf = gameObject.AddComponent<MeshFilter>();
        }

        mf.mesh = m;
        gameObject.AddComponent<BoxCollider>();
        Renderer r = gameObject.GetComponent<Renderer>();
        Material bm = new Material(Shader.Find("Legacy Shaders/Transparent/Diffuse"));

        // Alpha 0 with a transparent shader makes the proxy mesh invisible.
        bm.color = new Color(1f, 1f, 1f, 0);
        r.material = bm;

        // Keeps only the first material, which drops any extra material slots left over from the
        // placeholder.
        Material[] newMaterialArray = new[] {r.sharedMaterials[0]};
        r.sharedMaterials= newMaterialArray;
    }
    
    
    
    /// <summary>
    /// Failure clears the flags and retries right away, up to three attempts in all as in
    /// FixedUpdate.
    /// </summary>
    public void AvatarLoaderOnFailed(object sender, FailureEventArgs e)
    {
        avatarLoaded = false;
        loadingAvatar = false;
        // Example: after the third failure loadCounter is 3, so there is no retry, and FixedUpdate
        // also stops because 3 > 2.
        if (loadCounter <= 2)
            LoadAvatar();
    }

    public void UpdateAvatarUrl(string link)
    {
        // An unchanged link is ignored, so entering it again neither resets the counter nor
        // triggers a reload.
        if (avatarLink == link) return;
        avatarLoaded = false;
        loadingAvatar = false;
        loadCounter = 0;
        avatarLink = link;
    }

    public void OnPlayerEnterTheLand()
    {
    }

    public void OnDestroy()
    {
    }
    #region EventTrigger

    public void HandleEvent(EventComponent eventToRise)
    {
    }

    public List<EventComponent> MyEvents()
    {
        return new List<EventComponent> {};
    }

    #endregion

    #region Save/Load

    /// <summary>
    /// The output is the component info string, then "{", the link and a trailing "{".
    /// LoadValuesFromStringData reads the link from data[1].
    /// </summary>
    public string ReturnValuesStringToSaveData()
    {
        string toReturn = "";
        toReturn += HomeBuilder.ReturnStringTypeOfComponentInformationData(this, this.gameObject);
        toReturn += "{";
        toReturn += avatarLink;
        toReturn += "{";
        return toReturn;
    }

    public void LoadValuesFromStringData(string[] data)
    {
        // Because the link is assigned first, UpdateAvatarUrl sees an equal link and returns
        // early. FixedUpdate still loads it, since a fresh component's flags are false.
        avatarLink = data[1];
        UpdateAvatarUrl(avatarLink);
    }

    public void SetInitialValuesForObject()
    {
    }

    public void LoadObjectBackToInitialValues()
    {
    }

    #endregion
}
