/*
 * A popup that shows up to ten layer names as buttons cloned from sampleLayerObject. The list is
 * filtered by substring against the bound field's text and rebuilt on every change. Clicking a
 * button writes that name into the field and destroys the popup. The creator sets myField and
 * allSuggestionLayers; if myField is still null after one frame, Start removes this component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LayerSuggestor : MonoBehaviour
{
    public GameObject sampleLayerObject;
    public List<GameObject> allCreatedSampleLayers = new List<GameObject>();
    public List<string> allSuggestionLayers;
    /// <summary>
    /// Filled only by ValueChanged, in step with the filtered buttons it creates.
    /// </summary>
    public List<string> alladdedIdLayers = new List<string>();
    public TMP_InputField myField;

    IEnumerator Start()
    {
        // Waiting a frame lets the creator assign myField and the list right after Instantiate.
        yield return null;
        if (myField == null)
        {
            Destroy(this);
            yield break;
        }
        myField.onValueChanged.AddListener(ValueChanged);
        if (myField.text.Length > 0)
        {
            ValueChanged(myField.text);
        }
        else
        {
            SuggestSomeLayers();
        }
    }
    private void ValueChanged(string value)
    {
        // Every change removes all earlier buttons first, and empty text falls back to the
        // unfiltered list.
        for (int i = 0; i < allCreatedSampleLayers.Count; i++)
        {
            Destroy(allCreatedSampleLayers[i]);
        }
        allCreatedSampleLayers.Clear();
        alladdedIdLayers.Clear();
        if (value.Length <= 0)
        {
            SuggestSomeLayers();
            return;
        }
        var counter = 0;
        for (int i = 0; i < allSuggestionLayers.Count; i++)
        {
            // The match is a case-sensitive Contains against the field's current text; on the
            // eleventh match the method returns, so no more than ten buttons appear.
            if (!string.IsNullOrEmpty(allSuggestionLayers[i]) && allSuggestionLayers[i].Contains(myField.text))
            {
                if (counter == 10) return;
                counter++;
                var sampleT = Instantiate(sampleLayerObject, sampleLayerObject.transform.parent);
                allCreatedSampleLayers.Add(sampleT);
                sampleT.SetActive(true);
                sampleT.transform.GetChild(0).GetComponent<TMP_Text>().text = (allSuggestionLayers[i]);
                alladdedIdLayers.Add(allSuggestionLayers[i]);
                // Copying into a local gives each button's closure its own name instead of a
                // shared loop variable.
                string nameThis = allSuggestionLayers[i];
                sampleT.GetComponent<Button>().onClick.AddListener(() => ApplyIdToText(nameThis));
            }
        }
    }
    public void ApplyIdToText(string id)
    {
        myField.text = (id);
        Destroy(gameObject);
    }

    void SuggestSomeLayers()
    {
        var counter = 0;
        for (int i = 0; i < allSuggestionLayers.Count; i++)
        {
            if (!string.IsNullOrEmpty(allSuggestionLayers[i]))
            {
                if (counter == 10) return;
                counter++;
                var sampleT = Instantiate(sampleLayerObject, sampleLayerObject.transform.parent);
                allCreatedSampleLayers.Add(sampleT);
                sampleT.SetActive(true);
                sampleT.transform.GetChild(0).GetComponent<TMP_Text>().text = (allSuggestionLayers[i]);
                string nameThis = allSuggestionLayers[i];
                sampleT.GetComponent<Button>().onClick.AddListener(() => ApplyIdToText(nameThis));
            }
        }
    }
    private void FixedUpdate()
    {
        // The background image is shown only while at least one suggestion button exists.
        GetComponent<Image>().enabled = allCreatedSampleLayers.Count > 0;
    }

    private void OnDestroy()
    {
        if (myField != null)
        {
            // The listener is removed because the field can outlive this popup.
            myField.onValueChanged.RemoveListener(ValueChanged);
        }
    }
}
