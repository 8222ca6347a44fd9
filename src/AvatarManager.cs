/*
 * Loads player avatars one at a time from a queue, paced by a cooldown timer, and starts loads for
 * land NPC components at once. Queued entries move from avatarInQueues to LoadingAvatars when a
 * load starts. On failure they go back to the queue; on completion they are removed and the avatar
 * is handed to the entry's PlayerMovments. The local player's entry is loaded first, and after
 * that the queued player nearest the local one is picked. Load results are matched back to their
 * entries by URL.
 */
using System.Collections.Generic;
using ReadyPlayerMe.Core;
using StarterAssets;
using UnityEngine;

public class AvatarManager : MonoBehaviour
{
    public static AvatarManager Instance;
    /// <summary>
    /// Entries waiting for a load; the pick in Update removes them from here.
    /// </summary>
    public List<AvatarLoadQueue> avatarInQueues = new List<AvatarLoadQueue>();
    /// <summary>
    /// Entries whose load has started and has not yet completed or failed.
    /// </summary>
    public List<AvatarLoadQueue> LoadingAvatars = new List<AvatarLoadQueue>();
    
    [SerializeField] private AvatarConfig _lowAvatarConfig;
    [SerializeField] private AvatarConfig _highAvatarConfig;

    public float avatarLoadCooldown = 3;
    private float avatarLoadTimer;
    public bool myAvatarLoaded;

    private void Awake()
    {
        Instance = this;
        // Starting the timer at the cooldown makes the first Update pick at once.
        avatarLoadTimer = avatarLoadCooldown;
    }
    

    private void OnDestroy()
    {
        Instance = null;
    }

    public void AddAvatarLoadToQeue(string avatarUrl, PlayerMovments playerMovments, bool isMyPlayer = false)
    {
        AvatarLoadQueue avatarLoadQueue = new AvatarLoadQueue();
        avatarLoadQueue.avatarUrl = avatarUrl;
        avatarLoadQueue.playerMovements = playerMovments;
        avatarLoadQueue.isMe = isMyPlayer;
        avatarInQueues.Add(avatarLoadQueue);
        if (isMyPlayer)
        {
            // Queuing the local player sets the timer to the cooldown, so the next Update picks
            // without waiting.
            avatarLoadTimer = avatarLoadCooldown;
        }
        
        
    }
    void Update()
    {
        avatarLoadTimer += Time.deltaTime;
        // With a cooldown of 3, picks happen about every 3 seconds of frame time, or on the next
        // frame after a completion, failure or local queueing sets the timer back to 3.
        if (avatarLoadTimer >= avatarLoadCooldown)
        {
            avatarLoadTimer = 0;
            PickAvatarFromListToLoad();
        }
    }

    private void PickAvatarFromListToLoad()
    {
        if (avatarInQueues.Count == 0)
            return;
        
        
        // The first pick always looks for the local entry; if none is queued yet, the pick waits.
        if (!myAvatarLoaded)
        {
            AvatarLoadQueue avatarR = avatarInQueues.Find(x => x.isMe);
            if (avatarR == null)
                return;
            // The flag is set before the load starts, and the failure handler clears it, so a
            // failed local load is again picked first.
            myAvatarLoaded = true;
            
            LoadAvatar(avatarR.avatarUrl);
            avatarInQueues.Remove(avatarR);
            LoadingAvatars.Add(avatarR);
            return;
        }
        int leastDistanceIndex = -1;
        Transform relativeTransform = ReferenceManager.Instance.playerMovments.transform;
        float leastDistance = Mathf.Infinity;
        for (int i = 0; i < avatarInQueues.Count; i++)
        {
            
            // Entries whose PlayerMovments is gone are skipped and stay queued.
            if(avatarInQueues[i].playerMovements == null)
                continue;
                    
            float distanceToMe = Vector3.Distance(relativeTransform.position,avatarInQueues[i].playerMovements.transform.position);
            if (distanceToMe < leastDistance)
            {
                leastDistanceIndex = i;
                leastDistance = distanceToMe;
            }
        }

        // The index stays -1 when every queued entry was skipped, and then nothing loads this
        // round.
        if (leastDistanceIndex != -1)
        {
            AvatarLoadQueue avatarR = avatarInQueues[leastDistanceIndex];
            avatarInQueues.Remove(avatarR);
            LoadingAvatars.Add(avatarR);
            LoadAvatar(avatarR.avatarUrl);
        }
    }

    private void LoadAvatar(string avatarUrl)
    {
        // Each load gets a new loader, and both of its event handlers find the entry again by URL.
        AvatarObjectLoader objLoader = new AvatarObjectLoader(true);
        objLoader.AvatarConfig = Instance.ReturnAvatarConfig();
        objLoader.OnCompleted += AvatarLoaderOnOnCompleted;
        objLoader.OnFailed += AvatarLoaderOnOnFailed;
        objLoader.LoadAvatar(avatarUrl);
    }
    private void AvatarLoaderOnOnFailed(object sender, FailureEventArgs e)
    {
        // Find returns the first match, so two entries with the same URL resolve to the one
        // earlier in the list.
        AvatarLoadQueue avatarR = LoadingAvatars.Find(x => x.avatarUrl == e.Url);
        if (avatarR != null)
        {
            if (avatarR.isMe)
            {
                myAvatarLoaded = false;
            }
            LoadingAvatars.Remove(avatarR);
            avatarInQueues.Add(avatarR);
        }
        
        // The next Update picks again at once, and the failed entry, now at the end of the queue,
        // is weighed by distance with the rest.
        avatarLoadTimer = avatarLoadCooldown;
    }
    private void AvatarLoaderOnOnCompleted(object sender, CompletionEventArgs e)
    {
        // With no gamemanager the loaded avatar is thrown away, using DestroyImmediate outside
        // play mode, where Destroy cannot be used.
        if (gamemanager.Instance == null)
        {
            if (! Application.isPlaying)
                DestroyImmediate(e.Avatar);
            else
                Destroy(e.Avatar);
        }
        else
        {
            AvatarLoadQueue avatarR = LoadingAvatars.Find(x => x.avatarUrl == e.Url);
            if(avatarR == null)
                return;

            if (avatarR.isMe)
            {
                // For the local avatar, this marks the avatar as loaded, ends the loading screen
                // when one exists, and hides the player and its follow camera while building on a
                // land.
                InGamePermissionManager.Instance.AvatarLoaded = true;
                if(Loadinger.Instance)
                    Loadinger.Instance.EndLoadinger();


                if (InGamePermissionManager.Instance.IsBuildingOnLand)
                {
                    avatarR.playerMovements.gameObject.SetActive(false);
                    ReferenceManager.Instance.playerMovments.followCamera.gameObject.SetActive(false);
                }

                gamemanager.Instance.OnAvatarLoaded();

                // A land code from a deep link is lower-cased and moves the player to that land
                // when MeshCreator knows it; otherwise a test spawn point applies only in the
                // editor and for one player id.
                if (! string.IsNullOrEmpty(GameConfig.Get().landCodeFromDeeplink))
                {
                    string landId = GameConfig.Get().landCodeFromDeeplink.ToLower();
                    LandMeshCreateData createData = MeshCreator.Instance.ReturnLandByLandId(landId);
                    if (createData != null)
                    {
                        PlayerFeaturesManager.Instance.TeleportToLand(HomeBuilder.Instance.GetNearestPointOnNavMesh(createData.landObject.transform));
                        PlayerFeaturesManager.Instance.LookAtPosWithDelay(createData.landObject.transform.position, 1);
                    }
                } else if (GameConfig.Get().initialSpawnTestPoint != Vector3.zero && Application.isEditor && PlayerData.Get().id == "4843")
                {
                    ReferenceManager.Instance.playerMovments.transform.position = GameConfig.Get().initialSpawnTestPoint;
                }
            }

            if (avatarR.playerMovements != null)
            {
                avatarR.playerMovements.OnMyAvatarLoaded(e.Avatar, e.Metadata);
            }
            else
            {
                // The player object is gone, so the avatar has no owner and is destroyed.
                Destroy(e.Avatar);
            }
            LoadingAvatars.Remove(avatarR);
            avatarLoadTimer = avatarLoadCooldown;
        }
           
    }

    public AvatarConfig ReturnAvatarConfig()
    {
        // Mobile platforms get the low config, and all others get the high one.
        if (GameConfig.Get().IsMobilePlatform())
        {
            return _lowAvatarConfig;
        }
        return _highAvatarConfig;
    }
    public List<AvatarLandQueue> avatarLandQueues = new List<AvatarLandQueue>();
    /// <summary>
    /// Land avatars skip the queue and the cooldown: each call starts its load at once and records
    /// the component under the URL for the handlers.
    /// </summary>
    public void LoadAvatarForLand(NpcMeshComponentCode nmc,string avatarLink)
    {
        AvatarObjectLoader objLoader = new AvatarObjectLoader(true);
        objLoader.AvatarConfig = Instance.ReturnAvatarConfig();
        AvatarLandQueue avatarR = new AvatarLandQueue();
        avatarR.nmc = nmc;
        avatarR.avatarUrl = avatarLink;
        avatarLandQueues.Add(avatarR);
        objLoader.OnCompleted += AvatarLoaderForLandOnOnCompleted;
        objLoader.OnFailed += AvatarLoaderFailedLandOnOnCompleted;
        objLoader.LoadAvatar(avatarLink);
    }
    
    private void AvatarLoaderForLandOnOnCompleted(object sender, CompletionEventArgs e)
    {
        if (gamemanager.Instance == null)
        {
            if (! Application.isPlaying)
                DestroyImmediate(e.Avatar);
            else
                Destroy(e.Avatar);
        }
        else
        {
            // The avatar is hidden before the handoff; with no matching record, or no component
            // left, it is destroyed instead.
            e.Avatar.SetActive(false);
            AvatarLandQueue avatarR = avatarLandQueues.Find(x => x.avatarUrl == e.Url);
            avatarLandQueues.Remove(avatarR);
            if (avatarR != null)
            {
                if (avatarR.nmc != null)
                {
                    avatarR.nmc.AvatarLoaderOnOnCompleted(sender,e);
                }
                else
                {
                    Destroy(e.Avatar);
                }
            }
            else
            {
                Destroy(e.Avatar);
            }
        }
           
    }
    private void AvatarLoaderFailedLandOnOnCompleted(object sender, FailureEventArgs e)
    {
        // Failures are passed on to the component; this method starts no retry.
        AvatarLandQueue avatarR = avatarLandQueues.Find(x => x.avatarUrl == e.Url);
        if (avatarR != null)
        {
            avatarLandQueues.Remove(avatarR);
            if (avatarR.nmc != null)
            {
                avatarR.nmc.AvatarLoaderOnFailed(sender,e);
            }
        }
    }
}
[System.Serializable]
public class AvatarLoadQueue
{
    public string avatarUrl;
    public bool isMe;
    public PlayerMovments playerMovements;
}

[System.Serializable]
public class AvatarLandQueue
{
    public string avatarUrl;
    public NpcMeshComponentCode nmc;
}
