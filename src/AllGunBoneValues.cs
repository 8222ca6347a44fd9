using System;
using System.Collections.Generic;

/// <summary>
/// Bone rotation ranges for holding one weapon, indexed by weapon number in PlayerGunManager and
/// handed to BoneIkManager when that weapon is selected.
/// </summary>
[Serializable]
public class AllGunBoneValues
{
    public List<GunBoneValues> gunBoneValues = new List<GunBoneValues>();
}
