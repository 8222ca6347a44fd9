/*
 * Shows a TextMeshPro label as a child of this object. The label is created from a Resources
 * prefab in OnEnable and destroyed in OnDisable and OnDestroy, so each enable makes a fresh
 * instance. GenerateText pushes every stored setting onto that instance: visibility, local pose,
 * text, color, font, size, styles and alignment. HandleEvent shows, hides or toggles the label.
 * The save string's field order must match the indices read in LoadValuesFromStringData.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PlanarTextComponentCode : MonoBehaviour, IComponentCode
{
    /// <summary>
    /// Visibility of the label. GenerateText applies it on each call, so regenerating also shows or
    /// hides the label.
    /// </summary>
    public bool isOn = true;
    public EventComponent eventToEnable;
    public EventComponent eventToDisable;
    public EventComponent eventToToggle;


    public string mainText = "Your Text Here !";
    public int fontStyle;
    public string textColor = "1|1|1|1";
    /// <summary>
    /// 0 is centre, 1 left and 2 right; any other value leaves the label's current alignment as it
    /// is.
    /// </summary>
    public int alignment = 0;

    public bool bold;
    public bool italic;
    public bool underline;

    /// <summary>
    /// Used directly as the TextMeshPro font size.
    /// </summary>
    public float scale = 5f;
    public Vector3 pos = new Vector3(0, 1f, 0);
    public Vector3 rot = new Vector3(0, 180f, 0);

    public TextMeshPro textMesh;
    Chars3D[] chars3Ds;


    public string customName { get; set; }
    public string orderName { get; set; }
    public string id { get; set; }

    public ComponentType ComponentType { get; set; }

    public LandCode landCode { get; set; }

    // Start is called before the first frame update
    public void Start()
    {
        // OnEnable has already run and generated the text once by this point. If the land's limit
        // is reached, DestroyImmediate triggers OnDisable and OnDestroy, which remove the label,
        // and the return skips a second GenerateText on a destroyed component.
        if (landCode == null)
        {
            landCode = LandCode.GetLandForComponents(this.gameObject);
        }
        if (landCode.HasReachedAllBiggerLimitComponentOnLand(ComponentType, GetComponent<BuilderCreatedModel>()))
        {
            BuilderCreatedModel builderModel = GetComponent<BuilderCreatedModel>();
            if (builderModel.attachedComponents.Contains(this))
            {
                builderModel.attachedComponents.Remove(this);
            }
            DestroyImmediate(this);
            return;
        }
        GenerateText();
    }

    /// <summary>
    /// The prefab instance is re-parented under this object, and GenerateText then sets its local
    /// pose. Because OnDisable destroys the label, textMesh always refers to the instance made by
    /// the latest enable.
    /// </summary>
    private void OnEnable()
    {
        GameObject textMeshObj = Instantiate(Resources.Load("HomeBuilder/Planar Text") as GameObject);
        textMesh = textMeshObj.GetComponent<TextMeshPro>();
        textMesh.transform.parent = this.transform;
        textMesh.gameObject.SetActive(isOn);
        GenerateText();
    }


    /// <summary>
    /// fontStyle must be a valid index into palanarFonts. The local pose is written before the
    /// text, so a label that was moved is put back at pos and rot each time.
    /// </summary>
    public void GenerateText()
    {
        if (landCode == null)
        {
            landCode = LandCode.GetLandForComponents(this.gameObject);
        }
        textMesh.gameObject.SetActive(isOn);
        //deleting other tmp 3d
        if (chars3Ds != null)
        {
            for (int i = 0; i < chars3Ds.Length; i++)
            {
                if (chars3Ds[i] != null)
                {
                    if (chars3Ds[i].transform.childCount > 0)
                    {
                        Destroy(chars3Ds[i].transform.GetChild(0).gameObject);
                    }
                }
            }
        }

        textMesh.transform.localEulerAngles = rot;
        textMesh.transform.localPosition = pos;
        textMesh.text = mainText;
        textMesh.color = HomeBuilder.ConvertStringToColor(textColor);
        textMesh.font = BuilderData.Get().palanarFonts[fontStyle];
        textMesh.fontSize = scale;
        HomeBuilder.ApplyTextStyles(textMesh, bold, italic, underline);

        switch (alignment)
        {
            case 0:
                {

                    textMesh.alignment = TextAlignmentOptions.Center;
                    break;
                }
            case 1:
                {
                    textMesh.alignment = TextAlignmentOptions.Left;
                    break;
                }
            case 2:
                {
                    textMesh.alignment = TextAlignmentOptions.Right;
                    break;
                }
        }

    }

    /// <summary>
    /// GenerateText sets the same pose again, so this call is equivalent to GenerateText alone.
    /// </summary>
    public void UpdateTransformValues()
    {

        textMesh.transform.localPosition = pos;
        textMesh.transform.localEulerAngles = rot;
        GenerateText();
    }

    /// <summary>
    /// Only the stored values are copied; the label keeps showing its old content until
    /// GenerateText next runs.
    /// </summary>
    public void ApplyDuplication(IComponentCode icomComponentCode)
    {
        PlanarTextComponentCode comp = icomComponentCode as PlanarTextComponentCode;
        isOn = comp.isOn;
        eventToEnable = HomeBuilder.DuplicateEventFromSource(comp.eventToEnable);
        eventToDisable = HomeBuilder.DuplicateEventFromSource(comp.eventToDisable);
        eventToToggle = HomeBuilder.DuplicateEventFromSource(comp.eventToToggle);
        pos = comp.pos;
        rot = comp.rot;
        mainText = comp.mainText;
        textColor = comp.textColor;
        fontStyle = comp.fontStyle;
        alignment = comp.alignment;
        bold = comp.bold;
        italic = comp.italic;
        underline = comp.underline;
        scale = comp.scale;
    }


    /// <summary>
    /// Indices after splitting on "{": 0 type info, 1 isOn, 2 enable event, 3 disable event, 4 pos,
    /// 5 rot, 6 toggle event, 7 text, 8 font, 9 color, 10 alignment, 11 to 13 bold, italic and
    /// underline, 14 scale. The toggle event follows pos and rot rather than the other two events,
    /// and the loader must keep that order.
    /// </summary>
    public string ReturnValuesStringToSaveData()
    {
        string result = "";
        result += HomeBuilder.ReturnStringTypeOfComponentInformationData(this, this.gameObject) + "{";
        result += isOn.ToString() + "{";
        result += HomeBuilder.EventToString(eventToEnable) + "{";
        result += HomeBuilder.EventToString(eventToDisable) + "{";
        Vector3 roundPos = HomeBuilder.RoundVector(pos, 3);
        string xposString = roundPos.x.ToString(CultureInfo.InvariantCulture);
        string yposString = roundPos.y.ToString(CultureInfo.InvariantCulture);
        string zposString = roundPos.z.ToString(CultureInfo.InvariantCulture);
        result += "(" + xposString + "," + yposString + "," + zposString + ")" + "{";
        Vector3 roundRot = HomeBuilder.RoundVector(rot, 3);
        string xrotString = roundRot.x.ToString(CultureInfo.InvariantCulture);
        string yrotString = roundRot.y.ToString(CultureInfo.InvariantCulture);
        string zrotString = roundRot.z.ToString(CultureInfo.InvariantCulture);
        result += "(" + xrotString + "," + yrotString + "," + zrotString + ")" + "{";
        result += HomeBuilder.EventToString(eventToToggle) + "{";


        result += HomeBuilder.TextToString(mainText) + "{";
        result += fontStyle.ToString() + "{";
        result += textColor + "{";
        result += alignment.ToString() + "{";
        result += bold.ToString() + "{";
        result += italic.ToString() + "{";
        result += underline.ToString() + "{";
        result += scale.ToString(CultureInfo.InvariantCulture) + "{";
        return result;
    }

    /// <summary>
    /// Any exception is swallowed after the earlier fields have been assigned. For example, data
    /// with seven entries loads up to eventToToggle, while the text and style fields keep their
    /// current values.
    /// </summary>
    public void LoadValuesFromStringData(string[] data)
    {
        try
        {
            isOn = bool.Parse(data[1]);
            eventToEnable = HomeBuilder.StringToEvent(data[2]);
            eventToDisable = HomeBuilder.StringToEvent(data[3]);
            pos = HomeBuilder.ConvertStringToVector3(data[4]);
            rot = HomeBuilder.ConvertStringToVector3(data[5]);
            eventToToggle = HomeBuilder.StringToEvent(data[6]);
            mainText = HomeBuilder.StringToText(data[7]);
            fontStyle = int.Parse(data[8]);
            textColor = data[9];
            alignment = int.Parse(data[10]);
            bold = bool.Parse(data[11]);
            italic = bool.Parse(data[12]);
            underline = bool.Parse(data[13]);
            scale = float.Parse(data[14], CultureInfo.InvariantCulture);
        }
        catch (Exception) { }
    }



    /// <summary>
    /// Enabling goes through GenerateText, which reapplies every setting and reactivates the label.
    /// Disabling only deactivates the label without regenerating it.
    /// </summary>
    public void HandleEvent(EventComponent eventToRise)
    {
        if (HomeBuilder.EventIsMatch(eventToRise, eventToEnable))
        {
            isOn = true;
            GenerateText();
        }
        if (HomeBuilder.EventIsMatch(eventToRise, eventToDisable))
        {
            textMesh.gameObject.SetActive(false);
            isOn = false;
        }
        if (HomeBuilder.EventIsMatch(eventToRise, eventToToggle))
        {
            isOn = !isOn;
            if (isOn)
            {
                GenerateText();
            }
            else
            {
                textMesh.gameObject.SetActive(false);
            }
        }
    }

    public void OnPlayerEnterTheLand()
    {

    }

    public void SetInitialValuesForObject()
    {

    }



    public void LoadObjectBackToInitialValues()
    {
    }
    public void OnDestroy()
    {
        if (textMesh)
        {
            Destroy(textMesh.gameObject);
        }
    }


    /// <summary>
    /// Destroying the label here pairs with OnEnable creating a new one, so disabling and
    /// re-enabling the component never leaves two labels.
    /// </summary>
    private void OnDisable()
    {
        if (textMesh)
        {
            Destroy(textMesh.gameObject);
        }
    }

    /// <summary>
    /// The order matches the enable, disable, toggle slots.
    /// </summary>
    public List<EventComponent> MyEvents()
    {
        return new List<EventComponent>() { eventToEnable, eventToDisable, eventToToggle };
    }
}
