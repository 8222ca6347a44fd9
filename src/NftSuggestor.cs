/*
 * Shows up to ten clickable NFT names from allSuggestionNfts that match the text typed into an
 * input field. It skips any name containing "test" in any letter case. Each change of the field
 * destroys the old rows and builds new ones from the hidden template. Clicking a row writes its
 * name into the field and destroys the suggestor's GameObject, whose OnDestroy unhooks the
 * listener.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class NftSuggestor : MonoBehaviour
{
    public GameObject sampleNftObject;
    public List<Nft_new> allSuggestionNfts;
    public TMP_InputField myField;

    public List<GameObject> allCreatedSampleNfts = new List<GameObject>();
    public List<string> alladdedIdNfts = new List<string>();

    /// <summary>
    /// The one-frame wait lets fields assigned after creation settle before myField is checked;
    /// without a field, the component removes itself. Existing text is matched at once; otherwise
    /// default suggestions are listed.
    /// </summary>
    IEnumerator Start()
    {
        yield return null;
        if (myField == null)
        {
            GameObject.Destroy(this);
            yield break;
        }

        myField.onValueChanged.AddListener(ValueChanged);

        if (myField.text.Length > 0)
        {
            ValueChanged(myField.text);
        }
        else
        {
            SuggestSomeNfts();
        }
    }

    private void ValueChanged(string value)
    {
        for (int j = 0; j < allCreatedSampleNfts.Count; j++)
        {
            GameObject.Destroy(allCreatedSampleNfts[j]);
        }

        allCreatedSampleNfts.Clear();
        alladdedIdNfts.Clear();

        if (value.Length <= 0)
        {
            SuggestSomeNfts();
            return;
        }

        // Matching is a case-sensitive substring test on the field text. The count is checked
        // before incrementing, so the eleventh match ends the loop and at most ten rows appear.
        int itemsAdded = 0;
        for (int i = 0; i < allSuggestionNfts.Count; i++)
        {
            if (!(allSuggestionNfts[i].AssetName.ToLower().Contains("test")) && allSuggestionNfts[i].AssetName.Contains(myField.text))
            {
                if (itemsAdded == 10)
                {
                    break;
                }
                itemsAdded++;

                GameObject newObject = GameObject.Instantiate(sampleNftObject, sampleNftObject.transform.parent);
                allCreatedSampleNfts.Add(newObject);
                newObject.SetActive(true);
                newObject.transform.GetChild(0).GetComponent<TMP_Text>().text = allSuggestionNfts[i].AssetName;
                alladdedIdNfts.Add(allSuggestionNfts[i].AssetName);

                // A fresh local per iteration gives each button's closure its own name rather than
                // whatever the loop holds later.
                string nameThis = allSuggestionNfts[i].AssetName;
                newObject.GetComponent<Button>().onClick.AddListener(() => {
                    ApplyIdToText(nameThis);
                });
            }
        }
    }

    /// <summary>
    /// Setting the text raises onValueChanged, so ValueChanged runs once more before the GameObject
    /// is destroyed.
    /// </summary>
    public void ApplyIdToText(string id)
    {
        myField.text = id;
        GameObject.Destroy(this.gameObject);
    }

    private void SuggestSomeNfts()
    {
        int itemsAdded = 0;

        for (int i = 0; i < allSuggestionNfts.Count; i++)
        {
            if (!(allSuggestionNfts[i].AssetName.ToLower().Contains("test")))
            {
                if (itemsAdded == 10)
                {
                    break;
                }
                itemsAdded++;

                GameObject newObject = GameObject.Instantiate(sampleNftObject, sampleNftObject.transform.parent);
                allCreatedSampleNfts.Add(newObject);
                newObject.SetActive(true);
                newObject.transform.GetChild(0).GetComponent<TMP_Text>().text = allSuggestionNfts[i].AssetName;

                string nameThis = allSuggestionNfts[i].AssetName;
                newObject.GetComponent<Button>().onClick.AddListener(() => {
                    ApplyIdToText(nameThis);
                });
            }
        }
    }

    void FixedUpdate()
    {
        // The background image shows only while at least one suggestion row exists.
        GetComponent<Image>().enabled = allCreatedSampleNfts.Count > 0;
    }

    void OnDestroy()
    {
        if (myField != null)
        {
            myField.onValueChanged.RemoveListener(ValueChanged);
        }
    }
}
