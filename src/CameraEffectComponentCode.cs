/*
 * Implements the component contract for a camera effect that holds no settings. It reacts to no
 * events, lists none, saves only the shared header followed by '{', and loads nothing. Start
 * removes it when the land's limit for its type is reached.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using UnityEngine;

public class CameraEffectComponentCode : MonoBehaviour, IComponentCode
{
    #region IComponentCode
    public string customName { get; set; }
    public string orderName { get; set; }
    public string id { get; set; }
    public ComponentType ComponentType { get; set; }
    public LandCode landCode { get; set; }
    public void Start()
    {
        if (landCode == null)
        {
            landCode = LandCode.GetLandForComponents(gameObject);
        }
        // When over the limit, it detaches from the model's attachedComponents before
        // DestroyImmediate, so the list keeps no destroyed entry.
        if (landCode.HasReachedAllBiggerLimitComponentOnLand(ComponentType, GetComponent<BuilderCreatedModel>()))
        {
            BuilderCreatedModel bcm = GetComponent<BuilderCreatedModel>();
            if (bcm.attachedComponents.Contains(this))
            {
                bcm.attachedComponents.Remove(this);
            }
            DestroyImmediate(this);
        }
    }

    public void ApplyDuplication(IComponentCode icomComponentCode)
    {
        
    }
    public void HandleEvent(EventComponent eventToRise)
    {

    }
    public void OnPlayerEnterTheLand()
    {
        return;
    }
    public void OnDestroy()
    {

    }
    public List<EventComponent> MyEvents()
    {
        // Returns an empty list rather than null, so callers can iterate it directly.
        return new List<EventComponent>();
    }
    #endregion

    #region IStorableCode
    public string ReturnValuesStringToSaveData()
    {
        #region My Values
        var resultData = "";
        // The header alone is the whole record, so loading has nothing to read.
        resultData += HomeBuilder.ReturnStringTypeOfComponentInformationData(this, gameObject)  + "{";
        return resultData;
        #endregion
    }
    public void LoadValuesFromStringData(string[] data)
    {
        #region My Values
        #endregion
    }
    public void SetInitialValuesForObject()
    {
    }

    public void LoadObjectBackToInitialValues()
    {
    }

    #endregion
}
