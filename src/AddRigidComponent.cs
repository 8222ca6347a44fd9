/*
 * Each time Space is pressed, a new RayfireRigid is added to targetObject with dynamic simulation,
 * runtime demolition and mesh object type, then initialized. Repeated presses add another
 * RayfireRigid each time, and nothing happens while targetObject is null.
 */
using UnityEngine;
using RayFire;

public class AddRigidComponent : MonoBehaviour 
    {
    public GameObject targetObject;
    // Update is called once per frame
    void Update() 
        {
        if (Input.GetKeyDown("space"))
        {
            if (targetObject != null)
            {
                RayfireRigid add_rigid = targetObject.AddComponent<RayfireRigid>() as RayfireRigid;
                add_rigid.simulationType = RayFire.SimType.Dynamic;
                add_rigid.demolitionType = RayFire.DemolitionType.Runtime;
                add_rigid.objectType = RayFire.ObjectType.Mesh;
                add_rigid.Initialize();
            }
        }
        }

    }
