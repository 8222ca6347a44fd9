/*
 * Shows up to ten clickable tag suggestions under an input field and fills the field when one is
 * picked. Start subscribes ValueChanged to the field. After that, every edit destroys the previous
 * suggestion buttons and builds new ones from allSuggestionTags: entries containing the typed
 * text, or the first non-empty entries when the field is empty. Each button is a clone of
 * sampleTagObject, and clicking it writes its tag into the field and destroys this whole
 * suggestion object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TagSuggestor : MonoBehaviour
{
    public GameObject sampleTagObject;
    public List<GameObject> allCreatedSampleTags=new List<GameObject>();

    public List<string> alladdedIdTags=new List<string>();

    public List<string> allSuggestionTags;

    public TMP_InputField myField;


    // Start is called before the first frame update
    IEnumerator Start()
    {
        yield return null;//wait for a frame incase tags just reset and field still not emptied out, but only displayed
        
        // Without a field there is nothing to listen to, so the component removes itself and the
        // coroutine ends.
        if(myField==null)
        {
            Destroy(this);
            yield break;
        }

        myField.onValueChanged.AddListener(ValueChanged);

        if(myField.text.Length>0)
        {
            //if field have something,we should directly load suitable key words
             ValueChanged(myField.text);

        }
        else
        {
            SuggestSomeTags();
        }
    }

    void ValueChanged(string value)
    {
        //clear previous ones
        for (int i = 0; i < allCreatedSampleTags.Count; i++)
        {
            Destroy(allCreatedSampleTags[i]);
        }
        allCreatedSampleTags.Clear();
        alladdedIdTags.Clear();

        if(value.Length==0)
        {
            SuggestSomeTags();
            return;
        }


        int amountOfTimes=0;

        for (int i = 0; i < allSuggestionTags.Count; i++)
        {

            // Matching is a case-sensitive substring test against the field's current text; with
            // the text "pl", "player" matches but "Player" does not.
            if(!string.IsNullOrEmpty(allSuggestionTags[i]) && allSuggestionTags[i].Contains(myField.text))
            {

                //not to make it long lasted
                if(amountOfTimes==10){return;}

                // The limit check runs before the increment, so at most ten buttons are created
                // and the eleventh match returns.
                amountOfTimes+=1;


                GameObject cloned=Instantiate(sampleTagObject,sampleTagObject.transform.parent);

                allCreatedSampleTags.Add(cloned);
                cloned.SetActive(true);

                cloned.transform.GetChild(0).GetComponent<TMP_Text>().text=allSuggestionTags[i];

                alladdedIdTags.Add(allSuggestionTags[i]);


                //to register careful for local instancing for loops
                string nameThis=allSuggestionTags[i];
                // The local copy is required because a lambda that captured allSuggestionTags[i]
                // would read i at click time, when the loop has already left it at Count.
                cloned.GetComponent<Button>().onClick.AddListener(()=>{
                    ApplyIdToText(nameThis);
                    });
            }


                    }
    }

    public void ApplyIdToText(string id)
    {
        myField.text=id;

        // Removes the entire GameObject, not just this component; OnDestroy then takes the
        // listener off the field.
        Destroy(this.gameObject);
       
    }


    private void SuggestSomeTags()
    {
        int amountOfTimes=0;

        for (int i = 0; i < allSuggestionTags.Count; i++)
        {

            if(string.IsNullOrEmpty(allSuggestionTags[i]))
            {

                continue;
            }

                //not to make it long lasted
                if(amountOfTimes==10){return;}

                amountOfTimes+=1;


                GameObject cloned=Instantiate(sampleTagObject,sampleTagObject.transform.parent);

                allCreatedSampleTags.Add(cloned);
                cloned.SetActive(true);

                cloned.transform.GetChild(0).GetComponent<TMP_Text>().text=allSuggestionTags[i];

                //to register careful for local instancing for loops
                string nameThis=allSuggestionTags[i];
                cloned.GetComponent<Button>().onClick.AddListener(()=>{
                    ApplyIdToText(nameThis);
                    });
            
        }

    }


    private void FixedUpdate() {
        
        // The background Image is visible only while at least one suggestion button exists.
        GetComponent<Image>().enabled=allCreatedSampleTags.Count>0;

    }

    private void OnDestroy() {

        if(myField!=null)
        myField.onValueChanged.RemoveListener(ValueChanged);

    }

}
