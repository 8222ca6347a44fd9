/*
 * Edits a CameraShotComponentCode from a property panel. Input fields and a dropdown are copied
 * into the component by OnComponentValueChange, and OnComponentConfigPartOpen fills them back from
 * it. In shot-edit mode the main camera acts as a viewfinder: each FixedUpdate copies its pose
 * into the fields, which OnComponentValueChange then stores as the shot's pos and rot. The
 * configOpenChecked flag gates every handler that reads or writes the fields, so text this class
 * writes itself is not handled as input. Leaving edit mode, closing the panel or destroying it
 * zeroes the main camera's roll.
 */
using System.Globalization;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CameraShotComponentCodeUI : MonoBehaviour, IComponentCodeUI
{
    [field: SerializeField] public TMP_InputField nameFiled { get; set; }
    [field: SerializeField] public IComponentCode relatedCodeComponent { get; set; }
    [field: SerializeField] public ComponentType ComponentType { get; set; }
    [field: SerializeField] public bool IsOpen { get; set; }
    [field: SerializeField] public GameObject configPartObject { get; set; }
    [field: SerializeField] public ComponentArrow arrowController { get; set; }
    public Image SetShotPosButton;
    public CanvasGroup cgPosSet;
    public CanvasGroup cgRotSet;
    public TMP_InputField eventToSwitchToShot;
    public TMP_InputField onShotTransitionFinished;
    public TMP_InputField toggleEvent;
    public TMP_InputField onToSwitchBackToPlayerCamera;
    public TMP_InputField xPositionField;
    public TMP_InputField yPositionField;
    public TMP_InputField zPositionField;
    public TMP_InputField xRotationField;
    public TMP_InputField yRotationField;
    public TMP_InputField zRotationField;
    public TMP_InputField timeToCrossfade;
    public TMP_Dropdown crossfadeType;
    public GameObject cameraShotUI;

    /// <summary>
    /// Re-entry guard that is false while fields are being written or parsed. Any handler that runs
    /// while it is false returns at once, and each handler sets it back to true when done.
    /// </summary>
    private bool configOpenChecked;

    /// <summary>
    /// True while shot-edit mode is on. Only then are the position and rotation fields parsed and
    /// the main camera moved to them.
    /// </summary>
    private bool settingShotValues;

    /// <summary>
    /// Holds the crossfade type last applied to the layout, so the time row and layout are
    /// refreshed only when the dropdown value actually changes.
    /// </summary>
    private int lastCrossfadeType;

    /// <summary>
    /// configOpenChecked is cleared first so the field writes below do not trigger handlers. It is
    /// set back to true before OnComponentValueChange is called, so that call is not skipped.
    /// </summary>
    public void ToggleSetShotValues()
    {
        configOpenChecked = false;
        
        settingShotValues = !settingShotValues;

        cameraShotUI.SetActive(settingShotValues);

        var code = relatedCodeComponent as CameraShotComponentCode;
        
        if (settingShotValues)
        {
            SetShotPosButton.color = Color.red;
            cgPosSet.interactable = true;
            cgPosSet.blocksRaycasts = true;
            cgPosSet.alpha = 1;
            
            cgRotSet.interactable = true;
            cgRotSet.blocksRaycasts = true;
            cgRotSet.alpha = 1;

            // A pose of all zeros counts as unset, and the shot is seeded from the current main
            // camera; otherwise the camera jumps to the stored shot. Seeded values pass through F2
            // text, so once OnComponentValueChange parses them back, a camera x of 3.14159 is
            // stored as 3.14.
            if (code.pos == Vector3.zero && code.rot == Vector3.zero)
            {
                code.pos = Camera.main.transform.position;
                code.rot = Camera.main.transform.eulerAngles;
                
                xPositionField.text = code.pos.x.ToString("F2", CultureInfo.InvariantCulture);
                yPositionField.text = code.pos.y.ToString("F2", CultureInfo.InvariantCulture);
                zPositionField.text = code.pos.z.ToString("F2", CultureInfo.InvariantCulture);
                
                xRotationField.text = code.rot.x.ToString("F2", CultureInfo.InvariantCulture);
                yRotationField.text = code.rot.y.ToString("F2", CultureInfo.InvariantCulture);
                zRotationField.text = code.rot.z.ToString("F2", CultureInfo.InvariantCulture);
            }
            else
            {
                Camera.main.transform.position = code.pos;
                Camera.main.transform.eulerAngles = code.rot;
            }

            configOpenChecked = true;
            
            OnComponentValueChange();
        }
        else
        {
            SetShotPosButton.color = Color.white;
            cgPosSet.interactable = false;
            cgPosSet.blocksRaycasts = false;
            cgPosSet.alpha = 0.5f;
            cgRotSet.interactable = false;
            cgRotSet.blocksRaycasts = false;
            cgRotSet.alpha = 0.5f;

            // Only the roll is reset, leaving position, pitch and yaw where edit mode left the
            // camera.
            var resetRot = Camera.main.transform.eulerAngles;
            resetRot.z = 0;
            Camera.main.transform.eulerAngles = resetRot;
            configOpenChecked = true;
        }
    }

    /// <summary>
    /// Runs each physics step while edit mode is on and no other handler holds the guard, keeping
    /// the fields and the stored shot in step with the camera.
    /// </summary>
    private void FixedUpdate()
    {
        if(!settingShotValues || !configOpenChecked)
            return;

        SetPosAndRotToCamOnUpdate();
    }

    private void SetPosAndRotToCamOnUpdate()
    {
        if (!configOpenChecked)
        {
            return;
        }

        configOpenChecked = false;

        xPositionField.text = Camera.main.transform.position.x.ToString("F2", CultureInfo.InvariantCulture);
        yPositionField.text = Camera.main.transform.position.y.ToString("F2", CultureInfo.InvariantCulture);
        zPositionField.text = Camera.main.transform.position.z.ToString("F2", CultureInfo.InvariantCulture);

        xRotationField.text = Camera.main.transform.eulerAngles.x.ToString("F2", CultureInfo.InvariantCulture);
        yRotationField.text = Camera.main.transform.eulerAngles.y.ToString("F2", CultureInfo.InvariantCulture);
        zRotationField.text = Camera.main.transform.eulerAngles.z.ToString("F2", CultureInfo.InvariantCulture);
        
        configOpenChecked = true;
        
        OnComponentValueChange();
    }

    /// <summary>
    /// Parses the fields into the component. A failed parse is logged and stops the remaining
    /// assignments, so values before the bad field are kept and later ones are not. Pose fields are
    /// read only in edit mode, where the parsed pose is also pushed back onto the main camera.
    /// </summary>
    public void OnComponentValueChange()
    {
        if (!configOpenChecked)
        {
            return;
        }

        configOpenChecked = false;
        var code = relatedCodeComponent as CameraShotComponentCode;

        try
        {
            if (settingShotValues)
            {
                var posX = float.Parse(xPositionField.text, CultureInfo.InvariantCulture);
                var posY = float.Parse(yPositionField.text, CultureInfo.InvariantCulture);
                var posZ = float.Parse(zPositionField.text, CultureInfo.InvariantCulture);

                code.pos = new Vector3(posX, posY, posZ);

                var rotX = float.Parse(xRotationField.text, CultureInfo.InvariantCulture);
                var rotY = float.Parse(yRotationField.text, CultureInfo.InvariantCulture);
                var rotZ = float.Parse(zRotationField.text, CultureInfo.InvariantCulture);

                code.rot = new Vector3(rotX, rotY, rotZ);
            }

            code.timeToCrossfade = float.Parse(timeToCrossfade.text, CultureInfo.InvariantCulture);
            code.crossfadeType = crossfadeType.value;

            // Crossfade type 2 is instant, so the time field's parent row is hidden for it and the
            // property layout is rebuilt. Comparing with lastCrossfadeType limits this to real
            // changes.
            if (lastCrossfadeType != code.crossfadeType)
            {
                lastCrossfadeType = code.crossfadeType;
                timeToCrossfade.transform.parent.gameObject.SetActive(lastCrossfadeType != 2);
                PropertiesCode.Instance.ResetLayouts();
            }
            
            code.eventToSwitchToShot = HomeBuilder.InputFieldToEvent(eventToSwitchToShot, "");
            code.onShotTransitionFinished = HomeBuilder.InputFieldToEvent(onShotTransitionFinished, "");
            code.toggleEvent = HomeBuilder.InputFieldToEvent(toggleEvent, "");
            code.onToSwitchBackToPlayerCamera = HomeBuilder.InputFieldToEvent(onToSwitchBackToPlayerCamera, "");

            if (settingShotValues)
            {
                Camera.main.transform.position = code.pos;
                Camera.main.transform.eulerAngles = code.rot;
            }
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
        }

        configOpenChecked = true;
    }

    /// <summary>
    /// Moves the main camera to the typed pose, then lets OnComponentValueChange store the values
    /// on the component. A parse failure is logged, and the camera keeps whatever part of its pose
    /// had not yet been set.
    /// </summary>
    public void ChangeCameraPosOrRotFromInputField()
    {
        if(!configOpenChecked)
            return;

        configOpenChecked = false;

        try
        {
            var posX = float.Parse(xPositionField.text, CultureInfo.InvariantCulture);
            var posY = float.Parse(yPositionField.text, CultureInfo.InvariantCulture);
            var posZ = float.Parse(zPositionField.text, CultureInfo.InvariantCulture);

            Camera.main.transform.position = new Vector3(posX, posY, posZ);

            var rotX = float.Parse(xRotationField.text, CultureInfo.InvariantCulture);
            var rotY = float.Parse(yRotationField.text, CultureInfo.InvariantCulture);
            var rotZ = float.Parse(zRotationField.text, CultureInfo.InvariantCulture);

            Camera.main.transform.eulerAngles = new Vector3(rotX, rotY, rotZ);
        }
        catch (System.Exception e)
        {
            Debug.Log(e);
        }

        configOpenChecked = true;
        
        OnComponentValueChange();
    }

    /// <summary>
    /// Fills the fields from the component at full precision, unlike the two decimals used in edit
    /// mode. Null events leave their fields' previous text in place. lastCrossfadeType is synced to
    /// the dropdown so the next value change does not rebuild the layout needlessly.
    /// </summary>
    public void OnComponentConfigPartOpen()
    {
        configOpenChecked = false;
        var code = relatedCodeComponent as CameraShotComponentCode;

        xPositionField.text = code.pos.x.ToString(CultureInfo.InvariantCulture);
        yPositionField.text = code.pos.y.ToString(CultureInfo.InvariantCulture);
        zPositionField.text = code.pos.z.ToString(CultureInfo.InvariantCulture);

        xRotationField.text = code.rot.x.ToString(CultureInfo.InvariantCulture);
        yRotationField.text = code.rot.y.ToString(CultureInfo.InvariantCulture);
        zRotationField.text = code.rot.z.ToString(CultureInfo.InvariantCulture);

        crossfadeType.value = code.crossfadeType;
        timeToCrossfade.text = code.timeToCrossfade.ToString(CultureInfo.InvariantCulture);
        
        if (code.eventToSwitchToShot != null)
        {
            eventToSwitchToShot.text = code.eventToSwitchToShot.id;
        }

        if (code.onShotTransitionFinished != null)
        {
            onShotTransitionFinished.text = code.onShotTransitionFinished.id;
        }

        if (code.toggleEvent != null)
        {
            toggleEvent.text = code.toggleEvent.id;
        }

        if (code.onToSwitchBackToPlayerCamera != null)
        {
            onToSwitchBackToPlayerCamera.text = code.onToSwitchBackToPlayerCamera.id;
        }

        timeToCrossfade.transform.parent.gameObject.SetActive(crossfadeType.value != 2);
        lastCrossfadeType = crossfadeType.value;
        configOpenChecked = true;
    }

    /// <summary>
    /// Opening refreshes the fields from the component. Closing first leaves edit mode if it is on,
    /// which resets the button and canvas groups, then hides the shot UI and zeroes the camera's
    /// roll.
    /// </summary>
    public void ToggleOpeningConfigPart()
    {
        IsOpen = !IsOpen;
        configPartObject.SetActive(IsOpen);
        arrowController.SetOnOffArrowObject(IsOpen);

        if (IsOpen)
        {
            OnComponentConfigPartOpen();
            
            
        }
        else
        {
            if (settingShotValues)
            {
                ToggleSetShotValues();
            }
            cameraShotUI.SetActive(false);
            var resetRot = Camera.main.transform.eulerAngles;
            resetRot.z = 0;
            Camera.main.transform.eulerAngles = resetRot;
        }
    }

    /// <summary>
    /// The shot UI is hidden before the null check. When Camera.main is null, the roll reset is
    /// skipped.
    /// </summary>
    private void OnDestroy()
    {
        cameraShotUI.SetActive(false);
        if (Camera.main == null)
        {
            return;
        }
        var resetRot = Camera.main.transform.eulerAngles;
        resetRot.z = 0;
        Camera.main.transform.eulerAngles = resetRot;
    }

    /// <summary>
    /// Removes the component from the selected object, then rebuilds the attached component UI
    /// list.
    /// </summary>
    public void DeleteThisComponent()
    {
        PropertiesCode.Instance.SelectedObejct().RemoveComponent(relatedCodeComponent);
        PropertiesCode.Instance.ReAssignAttachedComponentUiObjects();
    }

    public void DuplicateThisComponent()
    {
        PropertiesCode.Instance.StoreThisComponentToBeDuplicatedLater(ComponentType, relatedCodeComponent);
    }

    public void SetInitialValues()
    {
        UpdateFieldName();
    }
    
    /// <summary>
    /// Shows customName when it is set. Otherwise it shows the component type and the order name
    /// joined by '#', so an order name of 2 gives the type's text followed by #2.
    /// </summary>
    private void UpdateFieldName()
    {
        if (!string.IsNullOrEmpty(relatedCodeComponent.customName))
        {
            nameFiled.text = relatedCodeComponent.customName;
        }
        else
        {
            nameFiled.text = relatedCodeComponent.ComponentType + "#" + relatedCodeComponent.orderName;
        }
    }

    public void OnOpenDo()
    {
        
    }
}
