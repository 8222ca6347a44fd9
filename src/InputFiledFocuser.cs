/*
 * Attached to a TMP input field, this component registers select and deselect handlers in Start
 * and marks the field as the builder's focused field while it is selected. On select it spawns at
 * most one suggestion popup, chosen by the first set flag among event, NFT, tag, layer and object.
 * On deselect it clears the focus, schedules each non-null suggester object for destruction after
 * 0.15 seconds and, when linked to a component UI, locks that name field and writes its text back
 * as the component's custom name. LimitNumbers and LimitForScale rewrite the field text through
 * the static rounding and clamping helpers, with the working flag raised while they do.
 */
using System.Globalization;
using UnityEngine;
using TMPro;

public class InputFiledFocuser : MonoBehaviour
{
    /// <summary>
    /// Fetched in Start, and fetched again in LimitNumbers and LimitForScale when they run before
    /// Start has assigned it.
    /// </summary>
    private TMP_InputField _field;
    public bool shouldLoadObjectSuggester;
    public bool shouldLoadEventSuggester;
    public bool shouldLoadNftSuggester;
    public bool shouldLoadTagSuggester;
    public bool shouldLoadLayerSuggester;
    /// <summary>
    /// OnSelect overwrites each of these, first with the prefab from Resources and then with its
    /// instantiated clone, which OnDeselect destroys.
    /// </summary>
    public GameObject eventSuggesterObject;
    public GameObject nftSuggesterObject;
    public GameObject tagSuggesterObject;
    public GameObject objectSuggesterObject;
    public GameObject layerSuggesterObject;
    /// <summary>
    /// Inclusive bounds that LimitNumbers applies through Mathf.Clamp.
    /// </summary>
    public float minLimit;
    public float maxLimit;
    /// <summary>
    /// True only while LimitNumbers or LimitForScale is writing the clamped text back into the
    /// field.
    /// </summary>
    public bool working;
    /// <summary>
    /// When set, deselecting this field commits the name field's text as the related component's
    /// customName.
    /// </summary>
    public IComponentCodeUI relatedComponentForNameFiled;

    void Start()
    {
        _field = GetComponent<TMP_InputField>();
        _field.onSelect.AddListener(OnSelect);
        _field.onDeselect.AddListener(OnDeselect);
    }
    public void LimitNumbers()
    {
        if (gameObject.name == "rotField")
        {
            print("here");
        }
        if (_field == null)
        {
            _field = GetComponent<TMP_InputField>();
        }
        working = true;
        if (gameObject.name == "rotField")
        {
            print("_field.text " + _field.text);
        }
        // Rounding comes before clamping, so clamping only sees three decimals; with limits 0 to
        // 10, the text "12.34567" becomes "12.346" and then "10".
        var value1 = RoundInputFieldFloatNumber(_field);


        if (gameObject.name == "rotField")
        {
            print("text1 " + value1);
        }
        var value2 = LimitInputFieldFloatValue(value1, minLimit, maxLimit);
        if (gameObject.name == "rotField")
        {
            print("text2 " + value2);
        }
        // TMP_InputField's text setter raises onValueChanged, so listeners run while working is
        // still true.
        _field.text = value2;
        working = false;
    }
    public void LimitForScale()
    {
        if (_field == null)
        {
            _field = GetComponent<TMP_InputField>();
        }
        working = true;
        // The rounding matches LimitNumbers, but the bounds come from the scale helper instead of
        // minLimit and maxLimit.
        var value1 = RoundInputFieldFloatNumber(_field);
        var value2 = LimitInputFieldForScaleFloatValue(value1);
        _field.text = value2;
        working = false;
    }

    bool selected;

    void OnSelect(string value)
    {
        // OnDeselect clears this registration only if it still points at this field.
        Builder.Instance.focusedInputField = _field;
        selected = true;
        // Only the first true flag in this chain is used, in the order event, NFT, tag, layer,
        // object.
        if (shouldLoadEventSuggester)
        {
            eventSuggesterObject = Resources.Load("Misc/Event Suggestor") as GameObject;
            // The clone is created under the field and then moved to this object's grandparent
            // while keeping its world position, so it starts where the field is.
            eventSuggesterObject = Instantiate(eventSuggesterObject, _field.transform);
            var suggester = eventSuggesterObject.GetComponent<EventSuggestor>();
            suggester.allSuggestionEvents = HomeBuilder.Instance.currentBuildingLand.GetAllActiveEvents();
            suggester.myField = _field;
            eventSuggesterObject.SetActive(true);
            eventSuggesterObject.transform.SetParent(transform.parent.parent, true);
        }
        else if (shouldLoadNftSuggester)
        {
            nftSuggesterObject = Resources.Load("Misc/Nft Suggestor") as GameObject;
            nftSuggesterObject = Instantiate(nftSuggesterObject, _field.transform);
            var suggester = nftSuggesterObject.GetComponent<NftSuggestor>();
            suggester.allSuggestionNfts = SceneContent.Get().allNfts;
            suggester.myField = _field;
            nftSuggesterObject.SetActive(true);
            nftSuggesterObject.transform.SetParent(transform.parent.parent, true);
        }
        else if (shouldLoadTagSuggester)
        {
            tagSuggesterObject = Resources.Load("Misc/Tag Suggestor") as GameObject;
            tagSuggesterObject = Instantiate(tagSuggesterObject, _field.transform);
            var suggester = tagSuggesterObject.GetComponent<TagSuggestor>();
            suggester.allSuggestionTags = HomeBuilder.Instance.currentBuildingLand.GetAllTags();
            suggester.myField = _field;
            tagSuggesterObject.SetActive(true);
            tagSuggesterObject.transform.SetParent(transform.parent.parent, true);
        }
        else if (shouldLoadLayerSuggester)
        {
            layerSuggesterObject = Resources.Load("Misc/Layer Suggestor") as GameObject;
            layerSuggesterObject = Instantiate(layerSuggesterObject, _field.transform);
            var suggester = layerSuggesterObject.GetComponent<LayerSuggestor>();
            // LayerSuggestor reads myField one frame after it is created, so assigning the field
            // and list right after Instantiate is early enough.
            suggester.allSuggestionLayers = HomeBuilder.Instance.currentBuildingLand.GetAllLayers();
            suggester.myField = _field;
            layerSuggesterObject.SetActive(true);
            layerSuggesterObject.transform.SetParent(transform.parent.parent, true);
        }
        else if (shouldLoadObjectSuggester)
        {
            objectSuggesterObject = Resources.Load("Misc/Object Suggestor") as GameObject;
            objectSuggesterObject = Instantiate(objectSuggesterObject, _field.transform);
            var suggester = objectSuggesterObject.GetComponent<ObjectSuggestor>();
            suggester.allSuggestionObjects = HomeBuilder.Instance.currentBuildingLand.GetAllObjectsNames();
            suggester.myField = _field;
            objectSuggesterObject.SetActive(true);
            objectSuggesterObject.transform.SetParent(transform.parent.parent, true);
        }
    }
    void OnDeselect(string value)
    {
        selected = false;
        // Only a focus that still belongs to this field is cleared, so another field's
        // registration is left in place.
        if (Builder.Instance.focusedInputField == _field)
        {
            Builder.Instance.focusedInputField = null;
        }
        if (eventSuggesterObject != null)
        {
            // Destruction is delayed by 0.15 seconds rather than done at once, so the popup and
            // its buttons stay in the scene briefly after focus leaves.
            Destroy(eventSuggesterObject, 0.15f);
        }
        if (layerSuggesterObject != null)
        {
            Destroy(layerSuggesterObject, 0.15f);
        }
        if (nftSuggesterObject != null)
        {
            Destroy(nftSuggesterObject, 0.15f);
        }
        if (objectSuggesterObject != null)
        {
            Destroy(objectSuggesterObject, 0.15f);
        }
        if (tagSuggesterObject != null)
        {
            Destroy(tagSuggesterObject, 0.15f);
        }
        if (relatedComponentForNameFiled != null)
        {
            // The name field must carry a CanvasGroup; turning off raycasts and interaction stops
            // it from being clicked or edited.
            relatedComponentForNameFiled.nameFiled.GetComponent<CanvasGroup>().blocksRaycasts = false;
            relatedComponentForNameFiled.nameFiled.GetComponent<CanvasGroup>().interactable = false;
            // An empty name falls back to the component type, a '#' and orderName; for example,
            // type X with orderName 3 gives "X#3".
            if (string.IsNullOrEmpty(relatedComponentForNameFiled.nameFiled.text))
            {
                relatedComponentForNameFiled.nameFiled.text = relatedComponentForNameFiled.relatedCodeComponent.ComponentType.ToString() + "#" + relatedComponentForNameFiled.relatedCodeComponent.orderName;
            }
            relatedComponentForNameFiled.relatedCodeComponent.customName = relatedComponentForNameFiled.nameFiled.text;
        }
    }

    /// <summary>
    /// Rounds to three decimals in invariant culture, so "1.23456" becomes "1.235". Unparseable
    /// text is returned unchanged, including "", and so is "1,5" because NumberStyles.Float does
    /// not allow thousands separators.
    /// </summary>
    public static string RoundInputFieldFloatNumber(TMP_InputField inputField)
    {
        // A trailing dot or a lone minus is a number still being typed; parsing "5." would give
        // "5" and remove the dot the user just typed.
        if (inputField.text.EndsWith(".")) return inputField.text;
        if (inputField.text.StartsWith("-") && inputField.text.Length == 1) return inputField.text;
        var ifp = CultureInfo.InvariantCulture;
        var valuee = float.TryParse(inputField.text, NumberStyles.Float, ifp, out var value);
        if (valuee)
        {
            return ((float)System.Math.Round(value, 3)).ToString(ifp);
        }
        else
        {
            return inputField.text;
        }
    }
    /// <summary>
    /// Clamps to [min, max] with the same pass-through rules but no rounding, so "-5" with limits 0
    /// to 360 gives "0"; LimitNumbers feeds it the rounded text.
    /// </summary>
    public static string LimitInputFieldFloatValue(string textt, float min, float max)
    {
        if (textt.EndsWith(".")) return textt;
        if (textt.StartsWith("-") && textt.Length == 1) return textt;
        var ifp = CultureInfo.InvariantCulture;
        var valuee = float.TryParse(textt, NumberStyles.Float, ifp, out var value);
        if (valuee)
        {
            value = Mathf.Clamp(value, min, max);
            return value.ToString(ifp);
        }
        else
        {
            return textt;
        }
    }
    /// <summary>
    /// Clamps to [0.1, max], where max is 2 unless the nearest DefaultComponentUI parent links a
    /// DefaultComponentCode, in which case HomeBuilder gives a per-model maximum. The upper bound
    /// is applied before the lower one, so with the default max "5" gives "2" and "0" gives "0.1".
    /// </summary>
    public string LimitInputFieldForScaleFloatValue(string textt)
    {
        var compUI = GetComponentInParent<DefaultComponentUI>();
        DefaultComponentCode comp = null;
        if (compUI != null)
        {
            comp = compUI.relatedCodeComponent as DefaultComponentCode;
        }
        // Partial input passes through unclamped, as in the other helpers.
        if (textt.EndsWith(".")) return textt;
        if (textt.StartsWith("-") && textt.Length == 1) return textt;
        var max = 2f;
        if (comp != null)
        {
            max = HomeBuilder.Instance.ReturnMaxModelScale(comp.transform);
        }
        var ifp = CultureInfo.InvariantCulture;
        var valuee = float.TryParse(textt, NumberStyles.Float, ifp, out var value);
        if (valuee)
        {
            if (value > max)
            {
                value = max;
            }
            if (value < 0.1f)
            {
                value = 0.1f;
            }
            return value.ToString(ifp);
        }
        else
        {
            return textt;
        }
    }

}
