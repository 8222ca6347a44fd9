/*
 * When enabled, fills each sample profile slot by index from the current building land's profiles;
 * with 5 slots and 3 profiles, slots 3 and 4 get null.
 */
using System.Collections.Generic;
using UnityEngine;

public class SettingsLandProfile : MonoBehaviour
{
    public List<SampleLandProfile> sampleLandProfiles = new List<SampleLandProfile>();

    private void OnEnable()
    {
        List<LandProfilesData> landProfiles = HomeBuilder.Instance.currentBuildingLand.landProfilesDatas;
        for (int i = 0; i < sampleLandProfiles.Count; i++)
        {
            if (i < landProfiles.Count)
            {
                sampleLandProfiles[i].SetData(landProfiles[i]);
            }
            else
            {
                sampleLandProfiles[i].SetData(null);
            }
        }
    }
}
