/*
 * Holds the land records loaded from the mapdata JSON resource and gives each linked scene object
 * a box mesh sized from its record. RetriveDataFromList replaces the list. CleanNullLandsList
 * relinks entries whose scene object is missing, or drops them. StartBuilding then writes the
 * meshes and sets LandsCreated. Other code looks up records by id to switch a land on, or by
 * object name to queue its LandCode in lockedLandsToLoad. Instance points at the live component
 * between Awake and OnDestroy.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class MeshCreator : MonoBehaviour
{
    public static MeshCreator Instance;
    public List<LandMeshCreateData> landsMeshDataCreatedList = new List<LandMeshCreateData>();
    public List<LandCode> lockedLandsToLoad = new List<LandCode>();
    public bool LandsCreated;
    public Vector3 offsetPos;
    public Vector3 offsetScale;
    public Vector3 offsetRot;

    public Material defaultMat;

    public string pathMeshSave;
    public string pathPrefab;
    private int counter;
    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    public void CleanNullLandsList()
    {
        // An entry with no landObject is relinked by finding a scene object named after its id. If
        // none exists, the entry is removed and i steps back, so the entry that shifted into slot
        // i is not skipped.
        for (int i = 0; i < landsMeshDataCreatedList.Count; i++)
        {
            if (landsMeshDataCreatedList[i].landObject == null)
            {
                GameObject land = GameObject.Find(landsMeshDataCreatedList[i].id);
                if (land != null)
                {
                    landsMeshDataCreatedList[i].landObject = land;
                    print("Found");
                }
                else
                {
                    print("Removed : " + landsMeshDataCreatedList[i].id);
                    landsMeshDataCreatedList.RemoveAt(i);
                    i--;
                }
            }

        }
    }
    public void RetriveDataFromList()
    {
        // Reads the TextAsset at Resources/mapdata, whose JSON needs a data array of
        // LandMeshCreateData. The list is cleared only after loading and parsing succeed, so a
        // failure there leaves the old list in place.
        string jsonText = Resources.Load<TextAsset>("mapdata").text;
        LandMeshCreateData[] dataList = JsonConvert.DeserializeObject<MeshDataWrapper>(jsonText).data;
        landsMeshDataCreatedList.Clear();

        for (int i = 0; i < dataList.Length; i++)
        {
            LandMeshCreateData newData = dataList[i];
            landsMeshDataCreatedList.Add(newData);
        }

        Debug.Log(landsMeshDataCreatedList.Count.ToString() + " Land Data Imported !");
    }

  


    public void StartBuilding()
    {
        CreateMesh();
    }

    public void CheckLandSize()
    {
        // Size is the diagonal length of each mesh's bounds. With an empty list both searches find
        // nothing and both branches log the no-meshes message. Every entry needs a landObject with
        // a MeshFilter.
        float maxSize = 0f;
        GameObject largestObject = null;
        float minSize = float.MaxValue;

        GameObject smallestObject = null;

        foreach (var data in landsMeshDataCreatedList)
        {
            Bounds bounds = data.landObject.GetComponent<MeshFilter>().mesh.bounds;
            float size = bounds.size.magnitude;

            if (size > maxSize)
            {
                maxSize = size;
                largestObject = data.landObject;
            }
            if (size < minSize)
            {
                minSize = size;
                smallestObject = data.landObject;
            }
        }

        if (largestObject != null)
        {
            Debug.Log($"The largest mesh has a size of {maxSize} units."+largestObject.name);
        }
        else
        {
            Debug.Log("No meshes found in the list!");
        }
        if (smallestObject != null)
        {
            Debug.Log($"The smallest mesh has a size of {minSize} units." + smallestObject.name);
        }
        else
        {
            Debug.Log("No meshes found in the list!");
        }
    }
    void CreateMesh()
    {
        for (int i = 0; i < landsMeshDataCreatedList.Count; i++)
        {
            LandMeshCreateData tempData = landsMeshDataCreatedList[i];
            float height = tempData.H; 
            float width = tempData.W; 
            float length = tempData.L;

            // X and Z are stored as text and parsed with the invariant culture, so a dot is the
            // decimal separator on every device. Malformed text throws and ends the loop before
            // LandsCreated is set.
            float xPos = float.Parse(tempData.X, CultureInfo.InvariantCulture);
            float zPos = float.Parse(tempData.Z, CultureInfo.InvariantCulture);

            // Define the vertices of the box
            Vector3[] vertices = new Vector3[]
            {
            new Vector3(0f, 0f, 0f),     // 0 - Bottom left front
            new Vector3(0f, height, 0f), // 1 - Top left front
            new Vector3(width, height, 0f), // 2 - Top right front
            new Vector3(width, 0f, 0f),    // 3 - Bottom right front
            new Vector3(0f, 0f, length),   // 4 - Bottom left back
            new Vector3(0f, height, length), // 5 - Top left back
            new Vector3(width, height, length), // 6 - Top right back
            new Vector3(width, 0f, length)  // 7 - Bottom right back
            };

            // Define the triangles forming the box faces
            int[] triangles = new int[]
            {
            // Front face
            0, 1, 2,
            0, 2, 3,
            // Back face
            4, 7, 6,
            4, 6, 5,
            // Left face
            0, 4, 5,
            0, 5, 1,
            // Top face
            1, 5, 6,
            1, 6, 2,
            // Right face
            2, 6, 7,
            2, 7, 3,
            // Bottom face
            3, 7, 4,
            3, 4, 0
            };

            // Create a new mesh object
            Mesh mesh = new Mesh();
            // The box has one corner at the object's local origin and spans W on x, H on y and L
            // on z. For example, W 4, H 1, L 2 puts vertex 6 at (4, 1, 2).
            mesh.vertices = vertices;
            mesh.triangles = triangles;
            // All twelve triangles share the eight corners, so RecalculateNormals averages each
            // corner's normal over the faces that meet there instead of giving each face flat
            // normals.
            mesh.RecalculateNormals();
            // Replaces the mesh on the land's MeshFilter. The entry's landObject must be set,
            // which CleanNullLandsList ensures for every entry it keeps.
            landsMeshDataCreatedList[i].landObject.GetComponent<MeshFilter>().mesh = mesh;

          }
        LandsCreated = true;
    }

    public LandMeshCreateData ReturnLandByLandId(string landId)
    {

        // List.Find returns null when no record has this id.
        return landsMeshDataCreatedList.Find(x => x.id == landId);
    }
    public void EnableLandById(string landId)
    {
        // A missing record, object or component throws here and the exception is swallowed, so an
        // unknown id does nothing.
        try
        {
            var lnd = landsMeshDataCreatedList.Find(x => x.id == landId).landObject;
            lnd.GetComponent<LandCode>().isMyLand = true;
            lnd.GetComponent<BoxCollider>().enabled = true;
            lnd.GetComponent<MeshRenderer>().enabled = true;
        }
        catch (Exception)
        {

        }
    }

    public void EnableColliderOnAllActiveLands(string allLandsData)
    {
        // Takes a comma-separated list of land object names; empty pieces, as in "a,,b,", are
        // skipped. Each match only adds its LandCode to lockedLandsToLoad, and a name listed twice
        // is added twice.
        string[] splited = allLandsData.Split(',');
        for (int i = 0; i < splited.Length; i++)
        {
            if (string.IsNullOrEmpty(splited[i]))
            {
                continue;
            }
            // Matches on landObject.name, not id. Every entry's landObject must be non-null, or
            // the lambda throws.
            var c=landsMeshDataCreatedList.Find(x => x.landObject.name==splited[i]);
            if(c!=null)
                lockedLandsToLoad.Add(c.landObject.GetComponent<LandCode>());
        }
    }
}

[Serializable]
public class MeshDataWrapper
{
    public LandMeshCreateData[] data;
}
