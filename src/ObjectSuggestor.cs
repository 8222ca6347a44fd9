/*
 * Shows up to ten clickable suggestion buttons under a text field, cloned from a template and
 * filtered from allSuggestionObjects by substring as the field's text changes. Picking a button
 * writes its string into the field and destroys the whole suggestor object. Its own Image is shown
 * only while buttons exist.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ObjectSuggestor : MonoBehaviour
{
    public List<GameObject> allCreatedSampleSuggestObjects = new List<GameObject>();
    public GameObject sampleSuggestObject;
    public List<string> allSuggestionObjects;
    public TMP_InputField myField;
    IEnumerator Start()
    {
        // Checking after one frame lets myField be assigned in the same frame the object is
        // created.
        yield return null;

        if (myField == null)
        {
            Destroy(this);
            yield break;
        }

        myField.onValueChanged.AddListener(ValueChanged);

        // Existing text is filtered at once; empty text shows the first entries unfiltered.
        if (myField.text.Length > 0)
        {
            ValueChanged(myField.text);
        }
        else
        {
            SuggestSomeObjects();
        }

    }

    private void ValueChanged(string value)
    {
        // Every change discards the previous buttons before building new ones.
        for (int i = 0; i < allCreatedSampleSuggestObjects.Count; i++)
        {
            Destroy(allCreatedSampleSuggestObjects[i]);
        }
        allCreatedSampleSuggestObjects.Clear();

        if (value.Length <= 0)
        {
            SuggestSomeObjects();
            return;
        }

        int maxSugestion = 0;
        for (int i = 0; i < allSuggestionObjects.Count; i++)
        {
            if(string.IsNullOrEmpty(allSuggestionObjects[i]))
            {
                continue;
            }

            // Contains is ordinal and case-sensitive, so "Lamp" does not match the text "lamp".
            if (allSuggestionObjects[i].Contains(myField.text))
            {
                // The check comes before the increment: the eleventh match returns, giving at most
                // 10 buttons. Null or empty entries are not counted.
                if (maxSugestion == 10)
                {
                    return;
                }
                maxSugestion++;

                var newObje = Instantiate(sampleSuggestObject, sampleSuggestObject.transform.parent);
                allCreatedSampleSuggestObjects.Add(newObje);
                newObje.SetActive(true);
                newObje.transform.GetChild(0).GetComponent<TMP_Text>().text = allSuggestionObjects[i];
                // A per-iteration copy gives each click listener its own string.
                var nameThis = allSuggestionObjects[i];
                newObje.GetComponent<Button>().onClick.AddListener(() => { ApplyIdToText(nameThis); });
            }
        }
    }

    public void ApplyIdToText(string id)
    {
        myField.text = id;

        // Destroying the object also runs OnDestroy, which unhooks the field listener.
        Destroy(this.gameObject);
    }

    private void SuggestSomeObjects()
    {
        int maxSugestion = 0;

        for (int i = 0; i < allSuggestionObjects.Count; i++)
        {
            if(string.IsNullOrEmpty(allSuggestionObjects[i]))
            {
                continue;
            }

            if (maxSugestion == 10)
            {
                return;
            }
            maxSugestion++;

            var newObje = Instantiate(sampleSuggestObject, sampleSuggestObject.transform.parent);
            allCreatedSampleSuggestObjects.Add(newObje);
            newObje.SetActive(true);
            newObje.transform.GetChild(0).GetComponent<TMP_Text>().text = allSuggestionObjects[i];
            var nameThis = allSuggestionObjects[i];
            newObje.GetComponent<Button>().onClick.AddListener(() => { ApplyIdToText(nameThis); });
        }
    }

    void FixedUpdate()
    {
        GetComponent<Image>().enabled = allCreatedSampleSuggestObjects.Count > 0;

        // If the field is destroyed, the suggestor removes itself too.
        if (myField == null)
        {
            Destroy(this.gameObject);
        }
    }

    private void OnDestroy()
    {
        if(myField != null)
        {
            myField.onValueChanged.RemoveListener(ValueChanged);
        }
    }
}
