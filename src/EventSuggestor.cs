/*
 * Shows up to ten clickable rows of event ids under an input field and writes a clicked id into
 * that field. Start waits one frame, then removes itself if no field is assigned; otherwise it
 * subscribes to the field's edits and fills the list once. Each edit destroys the old rows and
 * lists either ids containing the typed text or, for empty text, the first valid ids.
 * alladdedIdEvents keeps an id from appearing twice in one pass, and FixedUpdate shows the
 * background image only while rows exist.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class EventSuggestor : MonoBehaviour
{
    public GameObject sampleEventObject;
    /// <summary>
    /// Rows currently shown; destroyed and cleared on every edit.
    /// </summary>
    public List<GameObject> allCreatedSampleEvnts = new List<GameObject>();
    public List<EventComponent> allSuggestionEvents;
    public List<string> alladdedIdEvents = new List<string>();
    public TMP_InputField myField = null;
    IEnumerator Start()
    {
       
        // Defers the checks one frame, so a myField assigned after creation in the same frame is
        // still seen.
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
            yield break;
        }
        else
        {
            SuggestSomeEvents();
        }

    }

    void ValueChanged(string value)
    {

        for (int i = 0; i < allCreatedSampleEvnts.Count; i++)
        {

            Destroy(allCreatedSampleEvnts[i]);
        }
        allCreatedSampleEvnts.Clear();
        alladdedIdEvents.Clear();
        if (value.Length <= 0)
        {
            SuggestSomeEvents();
            return;
        }

        int _totalCreated = 0;
        for (int i = 0; i < allSuggestionEvents.Count; i++)
        {


            if (HomeBuilder.EventIsValied(allSuggestionEvents[i]) && (!alladdedIdEvents.Contains(allSuggestionEvents[i].id)))
            {
                // Case-sensitive substring test against the field's current text, e.g. typing
                // "door" lists "doorOpen" but not "DoorOpen".
                if (allSuggestionEvents[i].id.Contains(myField.text))
                {
                    // The check comes before creating a row, so the eleventh match ends the search
                    // with exactly ten rows.
                    if (_totalCreated == 10)//max spawn Events
                    {
                        return;
                    }
                    _totalCreated++;

                    GameObject _instantiatedItem = Instantiate(sampleEventObject, sampleEventObject.transform.parent);
                    allCreatedSampleEvnts.Add(_instantiatedItem);
                    _instantiatedItem.SetActive(true);

                    _instantiatedItem.transform.GetChild(0).GetComponent<TMP_Text>().text = allSuggestionEvents[i].id;
                    alladdedIdEvents.Add(allSuggestionEvents[i].id);
                    // Copied into a local so each click handler captures its own id instead of the
                    // shared loop index.
                    string _suggestion = allSuggestionEvents[i].id;
                    _instantiatedItem.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
                    {
                        ApplyIdToText(_suggestion);
                    });
                }
            }

        }

    }

    public void ApplyIdToText(string id)
    {
        myField.text = id;
    }

    /// <summary>
    /// Same as the filter path without the text test: the first ten valid, distinct ids in list
    /// order.
    /// </summary>
    void SuggestSomeEvents()
    {
        int _totalCreated = 0;
        for (int i = 0; i < allSuggestionEvents.Count; i++)
        {


            if (HomeBuilder.EventIsValied(allSuggestionEvents[i]) && (!alladdedIdEvents.Contains(allSuggestionEvents[i].id)))
            {
                
                    if (_totalCreated == 10)//max spawn Events
                    {
                        return;
                    }
                    _totalCreated++;

                    GameObject _instantiatedItem = Instantiate(sampleEventObject, sampleEventObject.transform.parent);
                    allCreatedSampleEvnts.Add(_instantiatedItem);
                    _instantiatedItem.SetActive(true);

                    _instantiatedItem.transform.GetChild(0).GetComponent<TMP_Text>().text = allSuggestionEvents[i].id;
                    alladdedIdEvents.Add(allSuggestionEvents[i].id);
                    string _suggestion = allSuggestionEvents[i].id;
                    _instantiatedItem.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
                    {
                        ApplyIdToText(_suggestion);
                    });
                
            }
        }
        
    }



    private void FixedUpdate()
    {
        GetComponent<UnityEngine.UI.Image>().enabled = (allCreatedSampleEvnts.Count>0);
    }

    /// <summary>
    /// Unsubscribes so the field stops calling into this destroyed component.
    /// </summary>
    private void OnDestroy()
    {
        if (myField != null)
        {
            myField.onValueChanged.RemoveListener(ValueChanged);
        }
    }
}
