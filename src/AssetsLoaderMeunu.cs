/*
 * Builds one menu entry for each distinct land in SceneContent's MyLandsData by cloning a template
 * item. An entry's actions either show a navigation path to that land or teleport the player
 * there.
 */
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.Networking;


public class AssetsLoaderMeunu : MonoBehaviour
{
    public NftMenuShowItem sampleLandnftItem;
    private bool landsUiCreated;
    private void OnEnable()
    {
        CreateLandUis();
    }

    private void CreateLandUis()
    {
        // Entries are built once per component lifetime; later enables reuse them.
        if (landsUiCreated)
            return;
        List<string> list = new List<string>();
        for (int i = 0; i < SceneContent.Get().MyLandsData.Count; i++)
        {
            MyLandData myLandData = SceneContent.Get().MyLandsData[i];
            // Skips repeated land ids, so a land listed twice gets a single entry.
            if (list.Contains(myLandData.landId))
                continue;
            GameObject go = Instantiate(sampleLandnftItem.gameObject, sampleLandnftItem.transform.parent);
            go.GetComponent<NftMenuShowItem>().MyLandData = myLandData;
            go.GetComponent<NftMenuShowItem>().imageDownloadLink =
                GameConfig.Get().assetBaseURL + "lands/" + myLandData.landId + ".jpg";
            // Each new clone moves to the top of its parent, so the last land in the list appears
            // first.
            go.transform.SetSiblingIndex(0);
            list.Add(myLandData.landId);
            go.SetActive(true);
        }

        landsUiCreated = true;
    }

    public void ShowNavigationToPath(NftMenuShowItem nftMenuShowItem)
    {
        string landId = nftMenuShowItem.MyLandData.landId;
        LandMeshCreateData readyLand = MeshCreator.Instance.ReturnLandByLandId(landId);
        // The path target is the point HomeBuilder returns for the land object's transform.
        ReferenceManager.Instance.pathLand.position = HomeBuilder.Instance.GetNearestPointOnNavMesh(readyLand.landObject.transform);
        GameMenu.Instance.CloseMenu();
        ReferenceManager.Instance.playerMovments.ShowPathToLand();
    }

    
    public void TeleportToPath(NftMenuShowItem nftMenuShowItem)
    {
        string landId = nftMenuShowItem.MyLandData.landId;
        LandMeshCreateData readyLand = MeshCreator.Instance.ReturnLandByLandId(landId);
        GameMenu.Instance.TeleportToLand(HomeBuilder.Instance.GetNearestPointOnNavMesh(readyLand.landObject.transform));
        // After the teleport, the view turns toward the land object's position, with a delay
        // argument of 1.
        PlayerFeaturesManager.Instance.LookAtPosWithDelay(readyLand.landObject.transform.position,1);
        
    }
}
