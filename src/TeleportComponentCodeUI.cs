/*
 * Editor panel for a TeleportComponentCode that also keeps a dummy model in the scene as a preview
 * of the teleport target. Opening the config part fills the event and rotation fields and places
 * the dummy at the stored pos and rot. While settingRecord is on, Update keeps dropping the dummy
 * onto the ground in front of the camera, turns it to the typed yaw and writes its position and
 * rotation into the component every frame. Closing the panel, or disabling or destroying this
 * object, removes the dummy.
 */
using System;
using System.Globalization;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using RLD;

public class TeleportComponentCodeUI : MonoBehaviour, IComponentCodeUI
{

    public GameObject dummy;

    public TMP_InputField startTeleport;
    public TMP_InputField onTeleportEnd;

    public TMP_InputField rotation;

    public Image dummyImageSetting;


    public bool settingRecord=false;

    private bool configOpenChecked = false;

    private TeleportComponentCode accMin;
    [field: SerializeField]
    public TMP_InputField nameFiled { get; set; }

    [field: SerializeField]
    public IComponentCode relatedCodeComponent { get; set; }

    [field: SerializeField]
    public ComponentType ComponentType { get; set; }

    [field: SerializeField]
    public bool IsOpen { get; set; }


    [field: SerializeField]
    public GameObject configPartObject { get; set; }


    [field: SerializeField]
    public ComponentArrow arrowController { get; set; }

    public void OnComponentValueChange()
    {
        if (!configOpenChecked) { return; } // to prevent calling this method when ready component open, because all inputsFields updates
        // The flag is cleared during the assignments and restored afterwards, so the handler does
        // not act on writes made while it runs. The rotation field is not read here; only Update
        // reads it, and only while recording.
        configOpenChecked=false;
        TeleportComponentCode myComponentScript = relatedCodeComponent as TeleportComponentCode;


        try
        {
            myComponentScript.startTeleport=HomeBuilder.InputFieldToEvent(startTeleport,"");
            myComponentScript.onTeleportEnd=HomeBuilder.InputFieldToEvent(onTeleportEnd,"");

        }

        catch (Exception asd)
        {
            Debug.Log(asd);
        }

         configOpenChecked=true;

    }

    public void OnComponentConfigPartOpen()
    {
        configOpenChecked = false;

        TeleportComponentCode myComponentScript = relatedCodeComponent as TeleportComponentCode;

        if (myComponentScript.startTeleport != null)
        {
            startTeleport.text = myComponentScript.startTeleport.id;

        }

        if(myComponentScript.onTeleportEnd!=null)
        {
            onTeleportEnd.text=myComponentScript.onTeleportEnd.id;
        }


        // Only the yaw is shown, because Update rebuilds the rotation as (0, yaw, 0).
        rotation.text=myComponentScript.rot.y.ToString(CultureInfo.InvariantCulture);

        LoadDummyObject();
        dummy.transform.position=myComponentScript.pos;
        dummy.transform.eulerAngles=myComponentScript.rot;

        configOpenChecked = true;
    }

    private void Update() {
        dummyImageSetting.color= settingRecord ? Color.red : Color.white;
        // The indicator turns red while recording; without a dummy, or with recording off, nothing
        // else happens.
        if(dummy==null || !settingRecord) return;

        if(accMin==null)
        {
            accMin=relatedCodeComponent as TeleportComponentCode;
        }
        ObjectSpawnUtil.SetDummyModelOnGround(dummy, MonoSingleton<RTFocusCamera>.Get.TargetCamera, ObjectSpawnUtil.DefaultConfig);

        // The rotation field must hold an invariant-culture number such as "90" or "45.5". It
        // becomes the dummy's yaw, with pitch and roll set to zero.
        float rotationone=float.Parse(rotation.text,CultureInfo.InvariantCulture);
        dummy.transform.eulerAngles=new Vector3(0,rotationone,0);

        // The dummy's transform is copied into the component every frame, so turning recording off
        // keeps the last placed position and rotation.
        accMin.pos=dummy.transform.position;
        accMin.rot=dummy.transform.eulerAngles;
    }

    public void EditTeleportPoint()
    {
        settingRecord=!settingRecord;

        LoadDummyObject();
    }

    public void LoadDummyObject()
    {
        // At most one dummy exists per panel. The loaded prefab reference is replaced by the
        // spawned instance, so later calls return early.
        if(dummy!=null){return;}


        dummy=Resources.Load("HomeBuilder/Dummy") as GameObject;
        dummy=ObjectSpawnUtil.SpawnModel(dummy,MonoSingleton<RTFocusCamera>.Get.TargetCamera,ObjectSpawnUtil.DefaultConfig);
        
    }

    public void DestroyDummy()
    {
        if(dummy!=null)
        Destroy(dummy);
    }

    #region SAME FOR ALL

    public void ToggleOpeningConfigPart()
    {
        IsOpen = !IsOpen;

        configPartObject.SetActive(IsOpen);

        arrowController.SetOnOffArrowObject(IsOpen);

        if (IsOpen)
        OnComponentConfigPartOpen();
        else
        {
            // Closing destroys the dummy, so reopening spawns a fresh one through
            // OnComponentConfigPartOpen.
            DestroyDummy();
        }
    }

    private void OnDestroy()
    {
        DestroyDummy();
    }

    private void OnDisable()
    {
        DestroyDummy();
    }

    public void DeleteThisComponent()
    {
        PropertiesCode.Instance.SelectedObejct().RemoveComponent(relatedCodeComponent);

        PropertiesCode.Instance.ReAssignAttachedComponentUiObjects();
    }

    public void DuplicateThisComponent()
    {
        PropertiesCode.Instance.StoreThisComponentToBeDuplicatedLater(this.ComponentType, this.relatedCodeComponent);
    }

    public void SetInitialValues()
    {
        UpdateFieldName();
    }

    private void UpdateFieldName()
    {
        if (!string.IsNullOrEmpty(relatedCodeComponent.customName))
        {
            nameFiled.text = relatedCodeComponent.customName;
        }
        else
        {
            nameFiled.text = relatedCodeComponent.ComponentType.ToString() + "#" + relatedCodeComponent.orderName;
        }
    }

    public void OnOpenDo() { }
    #endregion

}
