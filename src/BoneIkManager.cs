/*
 * Applies procedural rotation offsets to configured bones of a networked character, driven by one
 * shared boneValue. The local player's client sends its boneValue to the server about every 0.01
 * seconds; the server stores it in a SyncVar, and other clients take it from the hook. On each
 * client frame, when DoBoneIk is on, three control values per axis are blended by boneValue and
 * the result is added to each bone's rotation. Bone transforms must first be resolved by
 * AssignGunBoneIkTransforms.
 */
using System;
using System.Collections.Generic;
using Mirror;
using UnityEngine;
using UnityEngine.Serialization;

public class BoneIkManager : NetworkBehaviour
{

    [SerializeField] public List<BoneConfig> bonesConfig;
    public bool DoBoneIk;
    [SyncVar(hook ="OnBoneValueChanged")]public float boneValue;
    GameConfig _gameConfig;

    void Start()
    {
        _gameConfig = GameConfig.Get();
    }

    /// <summary>
    /// Looks each bone up by path under this transform, falling back to bonePath2. A bone found by
    /// neither path keeps a null transform.
    /// </summary>
    public void AssignGunBoneIkTransforms()
    {
        for (int i = 0; i < bonesConfig.Count; i++)
        {
            bonesConfig[i].boneTransform = transform.Find(bonesConfig[i].bonePath);
            if (bonesConfig[i].boneTransform == null)
            {
                bonesConfig[i].boneTransform = transform.Find(bonesConfig[i].bonePath2);
            }
          
        }
    }
    
    
    public void SetActivationOnGunBones(bool _Activate)
    {
        DoBoneIk = _Activate;
    }

    
    
    float timerToSyncBokeVal;
    /// <summary>
    /// Runs only on clients, and only once a local player exists.
    /// </summary>
    public void LateUpdate()
    {
        if (_gameConfig.IsServer())
        {
            return;
        }
        if (ReferenceManager.Instance.playerMovments == null)
        {
            return;
        }
        
        UpdateBones();
        LerpBoneValues();
    }
    private void UpdateBones()
    {
        // Only the local player's own object sends its value. The timer resets on each send, so at
        // most one command goes out per frame, which means every frame whenever frames take longer
        // than 0.01 s.
        if (gameObject == ReferenceManager.Instance.playerMovments.gameObject)
        {
            timerToSyncBokeVal += Time.deltaTime;
            if (timerToSyncBokeVal > 0.01f)
            {
                timerToSyncBokeVal = 0;
                CmdChangeMyBoneIkValueOnServer(boneValue);

            }
        }
     
    }

    /// <summary>
    /// requiresAuthority = false lets any client call this on any object's manager.
    /// </summary>
    [Command(requiresAuthority = false)]
    private void CmdChangeMyBoneIkValueOnServer(float _boneValue)
    {
        boneValue = _boneValue;
    }

    /// <summary>
    /// On objects other than the local player's, stores the value received from the server; on the
    /// local player's object, the locally set value is left alone.
    /// </summary>
    void OnBoneValueChanged(float oldValue,float newValue)
    {
        if (ReferenceManager.Instance.playerMovments == null)
        {
            return;
        }
        if (gameObject == ReferenceManager.Instance.playerMovments.gameObject) //we dont need to return us value if its our value
        {
           return; 
        }
        boneValue = newValue;
    }
    /// <summary>
    /// Matches each entry to the first bone config with the same boneType and overwrites its three
    /// ranges. Entries with no matching bone are ignored.
    /// </summary>
    public void SetGunBoneValues(List<GunBoneValues> gunBoneValues)
    {
        for(int i = 0; i < gunBoneValues.Count; i++)
        {
            GunBoneValues val = gunBoneValues[i];
            BoneConfig bonecon = bonesConfig.Find(x=>x.boneType == val.boneType);
            if (bonecon != null)
            {
                bonecon.rangeRotateOnX = val.xRange;
                bonecon.rangeRotateOnY = val.yRange;
                bonecon.rangeRotateOnZ = val.zRange;

            }
        }
    }

    private void LerpBoneValues()
    {
        if (!DoBoneIk)
        {
            return;
        }
        
        for (int i = 0; i < bonesConfig.Count; i++)
        {
            float x = Lerp3Numbers(bonesConfig[i].rangeRotateOnX.x,bonesConfig[i].rangeRotateOnX.y,bonesConfig[i].rangeRotateOnX.z,boneValue);
            float y = Lerp3Numbers(bonesConfig[i].rangeRotateOnY.x,bonesConfig[i].rangeRotateOnY.y,bonesConfig[i].rangeRotateOnY.z,boneValue);
            float z = Lerp3Numbers(bonesConfig[i].rangeRotateOnZ.x,bonesConfig[i].rangeRotateOnZ.y,bonesConfig[i].rangeRotateOnZ.z,boneValue);
            var t = bonesConfig[i].boneTransform;
            Vector3 local = t.eulerAngles;
            // The blended offset is added to the bone's current world rotation on each call.
            Vector3 finalVal = t.eulerAngles = local + new Vector3(x, y, z);
            bonesConfig[i].boneTransform.eulerAngles = finalVal;
        }
    }

    /// <summary>
    /// Quadratic Bezier through x, y and z, with Mathf.Lerp clamping t to 0..1. For x=0, y=10, z=20
    /// and t=0.5: xy=5, yz=15, result 10. t=0 gives x and t=1 gives z.
    /// </summary>
    float Lerp3Numbers(float x, float y, float z, float t)
    {
        if (x == 0 && y == 0 && z == 0)
        {
            return 0;
        }
        float xy = Mathf.Lerp(x, y, t);
        float yz = Mathf.Lerp(y, z, t);
        return Mathf.Lerp(xy, yz, t);

    }

    

}
[Serializable]
public class AssignGunBoneValues
{
    public List<GunBoneValues> gunBoneValues;
}

[Serializable]
public class GunBoneValues
{
    public BoneType boneType;
    public Vector3 xRange;
    public Vector3 yRange;
    public Vector3 zRange;
    
}
[Serializable]
public class BoneConfig
{
    
    
    public BoneType boneType;
    [TextArea]
    public string bonePath;
    [TextArea]
    public string bonePath2;

    public Transform boneTransform;
    /// <summary>
    /// Three control values (the vector's x, y and z) that are blended by boneValue into the offset
    /// about X; the Y and Z fields below work the same way.
    /// </summary>
    public Vector3 rangeRotateOnX;
    public Vector3 rangeRotateOnY;
    public Vector3 rangeRotateOnZ;
}
