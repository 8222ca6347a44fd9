/*
 * Places 3D text built by a FontEngine3D prefab, loaded from Resources, under this object. The
 * text uses a per-instance copy of the builder's default font material. OnEnable spawns the text
 * object, and Start finds the owning LandCode up the hierarchy. If that land's component limit is
 * reached, Start removes this component; otherwise it generates the text. GenerateText pushes all
 * settings into the engine, and a quarter second later CheckInvoke adds mesh colliders and passes
 * each glyph renderer to LimitMeshRenderer. Settings round-trip through a '{'-separated save
 * string, and three events enable, disable or toggle visibility.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using Object = UnityEngine.Object;

public class Text3DComponentCode : MonoBehaviour, IComponentCode
{
    public EventComponent eventToEnable;
    public EventComponent eventToDisable;
    public EventComponent eventToToggle;

    public string mainText = "Your Text!";

    public int fontStyle = 0;

    /// <summary>
    /// Kept as a string, converted by HomeBuilder.ConvertStringToColor, and saved verbatim.
    /// </summary>
    public string textColor = "0.4980392|0.003921569|0.003921569|1";
    public float metalic = 0.5f;
    public float smoothness = 0.5f;

    public Vector3 pos = new Vector3(-1.2f, 1, 0);
    public Vector3 rot = new Vector3(0, 0, 0);
    public Vector3 scale = new Vector3(1, 1, 1);


    /// <summary>
    /// A per-instance copy, so metallic and smoothness edits never change the shared source
    /// material.
    /// </summary>
    private Material defaultMat;
    public FontEngine3D font3dObject;

    /// <summary>
    /// Character objects found by the last CheckInvoke. Their first-child meshes are destroyed
    /// before each regeneration.
    /// </summary>
    private Chars3D[] chars3Ds;

    public bool isOn = true;

    public string customName { get; set; }
    public string orderName { get; set; }
    public string id { get; set; }
    public ComponentType ComponentType { get; set; }
    public LandCode landCode { get; set; }

    public void Start()
    {
        if (landCode == null)
        {
            Transform parent = this.transform.parent;

            // Walks up parents until one carries a LandCode, stopping at the root.
            while (parent != null && landCode == null)
            {
                landCode = parent.GetComponent<LandCode>();
                parent = parent.parent;
            }
        }

        if (defaultMat == null)
            defaultMat = Instantiate(HomeBuilder.Instance.textFontDefaultMat);
        // Over the land limit: the component detaches from the model's component list and destroys
        // itself immediately, so the text is never generated. OnDisable and OnDestroy then remove
        // the spawned font object.
        if (landCode.HasReachedAllBiggerLimitComponentOnLand(ComponentType, GetComponent<BuilderCreatedModel>()))
        {
            var bcm = GetComponent<BuilderCreatedModel>();
            if (bcm.attachedComponents.Contains(this))
            {
                bcm.attachedComponents.Remove(this);
            }

            DestroyImmediate(this);
            return;
        }


        GenerateText();
    }

    /// <summary>
    /// OnEnable runs before Start, so every enable spawns a fresh font object, and OnDisable
    /// destroys it again.
    /// </summary>
    private void OnEnable()
    {
        font3dObject =
            (Instantiate(Resources.Load("HomeBuilder/3D Text Object")) as GameObject).GetComponent<FontEngine3D>();
        font3dObject.transform.parent = this.transform;
        font3dObject.gameObject.SetActive(isOn);


        GenerateText();
    }


    public void GenerateText()
    {
        // Lazy setup for calls that arrive before Start, such as the one from OnEnable.
        if (defaultMat == null)
        {
            defaultMat = Instantiate(HomeBuilder.Instance.textFontDefaultMat);
            if (landCode == null)
            {
                Transform parent = this.transform.parent;

                while (parent != null && landCode == null)
                {
                    landCode = parent.GetComponent<LandCode>();
                    parent = parent.parent;
                }
            }
        }

        font3dObject.gameObject.SetActive(isOn);
        // Clears the previous glyph meshes so regenerated text does not overlap old text.
        if (chars3Ds != null)
            for (int i = 0; i < chars3Ds.Length; i++)
            {
                if (chars3Ds[i] == null) continue;
                if (chars3Ds[i].transform.childCount > 0)
                    Destroy(chars3Ds[i].transform.GetChild(0).gameObject);
            }


        defaultMat.SetFloat("_Metallic", metalic);
        defaultMat.SetFloat("_Glossiness", smoothness);

        font3dObject.transform.localEulerAngles = rot;
        // A scale of (1,1,1) gives a local scale of (36.783, 36.783, 30), from 122.61 × 0.3 and
        // 100 × 0.3.
        font3dObject.transform.localScale = new Vector3(122.61f * scale.x * 0.3f, 122.61f * scale.y * 0.3f,
            100f * scale.z * 0.3f);
        font3dObject.transform.localPosition = pos;
        font3dObject._fontMaterial = defaultMat;
        font3dObject._text = mainText;
        font3dObject._font = BuilderData.Get().font3dObjects[fontStyle];
        font3dObject._fontColor = HomeBuilder.ConvertStringToColor(textColor);

        font3dObject.GenerateText();
        // Each call schedules its own check, so glyph children exist before colliders and limits
        // are applied.
        Invoke(nameof(CheckInvoke), 0.25f);
    }

    void CheckInvoke()
    {
        // The font object may have been destroyed by OnDisable during the delay.
        if (font3dObject == null)
        {
            return;
        }

        chars3Ds = font3dObject.GetComponentsInChildren<Chars3D>();
        for (int i = 0; i < chars3Ds.Length; i++)
        {
            if (chars3Ds[i].transform.childCount > 0)
            {
                var mr = chars3Ds[i].transform.GetChild(0).GetComponent<MeshRenderer>();


                // A collider is added only once per glyph mesh, even across repeated checks.
                if (!mr.gameObject.GetComponent<MeshCollider>())
                {
                    mr.gameObject.AddComponent<MeshCollider>();
                }

                HomeBuilder.Instance.LimitMeshRenderer(landCode, mr);
            }
        }
    }

    public void UpdateTransformValues()
    {
        // GenerateText below reapplies these same transform values.
        font3dObject.transform.localPosition = pos;
        font3dObject.transform.localEulerAngles = rot;
        font3dObject.transform.localScale = new Vector3(122.61f * scale.x * 0.3f, 122.61f * scale.y * 0.3f,
            100f * scale.z * 0.3f);

        GenerateText();
    }

    public void ApplyDuplication(IComponentCode icomComponentCode)
    {
        // Copies values only, with each event duplicated through HomeBuilder. The text is not
        // regenerated here.
        var selectedComponent = (icomComponentCode as Text3DComponentCode)!;
        isOn = selectedComponent.isOn;
        eventToEnable = HomeBuilder.DuplicateEventFromSource(selectedComponent.eventToEnable);
        eventToDisable = HomeBuilder.DuplicateEventFromSource(selectedComponent.eventToDisable);
        eventToToggle = HomeBuilder.DuplicateEventFromSource(selectedComponent.eventToToggle);
        pos = selectedComponent.pos;
        rot = selectedComponent.rot;
        scale = selectedComponent.scale;
        mainText = selectedComponent.mainText;
        fontStyle = selectedComponent.fontStyle;
        textColor = selectedComponent.textColor;
        metalic = selectedComponent.metalic;
        smoothness = selectedComponent.smoothness;
    }

    public string ReturnValuesStringToSaveData()
    {
        // Index 0 holds the type information. It is followed by isOn, enable, disable, pos, rot,
        // scale, toggle, text, fontStyle, color, metallic and smoothness, which the loader reads
        // at indices 1 to 12.
        string data = "";

        data += HomeBuilder.ReturnStringTypeOfComponentInformationData(this, this.gameObject) + "{";

        data += isOn + "{";
        data += HomeBuilder.EventToString(eventToEnable) + "{";
        data += HomeBuilder.EventToString(eventToDisable) + "{";
        // Vectors are rounded to three decimals and written with invariant culture, so the comma
        // stays a pure separator. The default pos gives "(-1.2,1,0)".
        var rPos = HomeBuilder.RoundVector(pos, 3);
        var rxPos = rPos.x.ToString(CultureInfo.InvariantCulture);
        var ryPos = rPos.y.ToString(CultureInfo.InvariantCulture);
        var rzPos = rPos.z.ToString(CultureInfo.InvariantCulture);
        data += "(" + rxPos + "," + ryPos + "," + rzPos + "){";
        var rRot = HomeBuilder.RoundVector(rot, 3);
        var rxRot = rRot.x.ToString(CultureInfo.InvariantCulture);
        var ryRot = rRot.y.ToString(CultureInfo.InvariantCulture);
        var rzRot = rRot.z.ToString(CultureInfo.InvariantCulture);

        data += "(" + rxRot + "," + ryRot + "," + rzRot + "){";
        var rScale = HomeBuilder.RoundVector(scale, 3);
        var rxScale = rScale.x.ToString(CultureInfo.InvariantCulture);
        var ryScale = rScale.y.ToString(CultureInfo.InvariantCulture);
        var rzScale = rScale.z.ToString(CultureInfo.InvariantCulture);

        data += "(" + rxScale + "," + ryScale + "," + rzScale + "){";
        data += HomeBuilder.EventToString(eventToToggle) + "{";
        // TextToString keeps a '{' in the text from moving the following fields when the string
        // is split.
        data += HomeBuilder.TextToString(mainText) + "{";
        data += fontStyle + "{";
        data += textColor + "{";
        data += metalic.ToString(CultureInfo.InvariantCulture) + "{";
        data += smoothness.ToString(CultureInfo.InvariantCulture) + "{";

        return data;
    }

    public void LoadValuesFromStringData(string[] data)
    {
        // The font object must already exist, which OnEnable ensures. Text is not regenerated
        // here.
        try
        {
            isOn = bool.Parse(data[1]);
            font3dObject.gameObject.SetActive(isOn);
            eventToEnable = HomeBuilder.StringToEvent(data[2]);
            eventToDisable = HomeBuilder.StringToEvent(data[3]);
            pos = HomeBuilder.ConvertStringToVector3(data[4]);
            rot = HomeBuilder.ConvertStringToVector3(data[5]);
            scale = HomeBuilder.ConvertStringToVector3(data[6]);
            eventToToggle = HomeBuilder.StringToEvent(data[7]);
            mainText = HomeBuilder.StringToText(data[8]);
            fontStyle = int.Parse(data[9]);
            textColor = data[10];
            metalic = float.Parse(data[11], CultureInfo.InvariantCulture);
            smoothness = float.Parse(data[12], CultureInfo.InvariantCulture);
        }
        catch (System.Exception)
        {
        }
    }

    public void HandleEvent(EventComponent eventToRise)
    {
        if (HomeBuilder.EventIsMatch(eventToRise, eventToEnable))
        {
            isOn = true;
            // GenerateText also re-activates the font object from isOn.
            GenerateText();
        }

        if (HomeBuilder.EventIsMatch(eventToRise, eventToDisable))
        {
            // Disabling only hides the font object; it does not destroy the glyphs.
            font3dObject.gameObject.SetActive(false);
            isOn = false;
        }

        // Each event is checked on its own, so one event matching several slots applies each
        // effect in order.
        if (HomeBuilder.EventIsMatch(eventToRise, eventToToggle))
        {
            isOn = !isOn;

            if (isOn)
            {
                GenerateText();
            }
            else font3dObject.gameObject.SetActive(false);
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
        if (font3dObject) Destroy(font3dObject.gameObject);
    }

    private void OnDisable()
    {
        if (font3dObject) Destroy(font3dObject.gameObject);
    }

    public List<EventComponent> MyEvents()
    {
        // A fixed order of three entries, any of which may be null.
        return new List<EventComponent>() { eventToEnable, eventToDisable, eventToToggle };
    }
}
