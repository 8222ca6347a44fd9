/*
 * Builds a list of UI rows that mirrors the builder's created models, filters it by a search box,
 * and shows and edits the current selection. Rows are pooled in allCreatedObjectHierarcheys.
 * CreateObjectLists hides every pooled row, then hands rows out in order through
 * ReturnNewHieracheyObject, which clones the first row when the pool runs out. FixedUpdate waits
 * for typing to settle before SearchObjects hides rows that don't match.
 * ShowSelectedObjectOnTheList highlights rows whose model is in Builder's selection, and
 * ModifySelectionOnThisObject turns a row click into a Builder selection change.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HierarcheyCode : MonoBehaviour
{
    public static HierarcheyCode Instance;
    public TMP_InputField searchBartField;
    
    [Header("Privates")]
    public List<SampleObjectHierarchey> allCreatedObjectHierarcheys = new List<SampleObjectHierarchey>();
    /// <summary>
    /// Cursor into the pool: the index of the next row ReturnNewHieracheyObject hands out, so after
    /// a rebuild it equals the number of rows in use.
    /// </summary>
    public int currentSelectedHieracheyNum;
    public List<SampleObjectHierarchey> selectedObjects = new List<SampleObjectHierarchey>();

    private void OnDestroy()
    {
        Instance = null;
    }

    public void OnEnable()
    {
        // Setting Instance here and rebuilding means the list is regenerated from Builder each
        // time the panel is enabled.
        Instance = this;
        CreateObjectLists();
        currentSelectedHieracheyNum = 0;
        // Clearing the last search means any text still in the search box no longer matches it, so
        // FixedUpdate filters the rebuilt rows again after its delay.
        lastSearchedObject = "";
    }

    public void CreateObjectLists()
    {
        currentSelectedHieracheyNum = 0;
        // Every pooled row is hidden and marked unused first, so rows for models that no longer
        // exist don't stay visible; the row objects are kept for reuse.
        for (var i = 0; i < allCreatedObjectHierarcheys.Count; i++)
        {
            allCreatedObjectHierarcheys[i].isBeingUsed = false;
            allCreatedObjectHierarcheys[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < Builder.Instance.builderCreatedModels.Count; i++)
        {
            // Null entries in the model list get no row.
            if (Builder.Instance.builderCreatedModels[i] == null) continue;
            BuilderCreatedModel firstModel = Builder.Instance.builderCreatedModels[i];

            SampleObjectHierarchey newUIObject = ReturnNewHieracheyObject();
            newUIObject.gameObject.SetActive(true);
            newUIObject.activeTikObject.SetActive(firstModel.gameObject.activeInHierarchy);
            var objName = firstModel.modelName;
            // Fallback name, e.g. "Chair(Clone)" becomes "chair(clone)" and then "chair".
            // Lowercasing first lets "(clone)" match. The name is written back to the model
            // because search reads modelName.
            if (String.IsNullOrEmpty(objName))
            {
                objName = firstModel.gameObject.name.ToLower().Replace("(clone)", "");
                firstModel.modelName = objName;
            }

            newUIObject.nameTextFiled.text = objName;
            newUIObject.relatedBcm = firstModel;
        }
        // Highlights are refreshed after every rebuild, since rows may now point at different
        // models.
        ShowSelectedObjectOnTheList();
    }

    /// <summary>
    /// Hands out the row at the cursor, marks it used and advances the cursor. When the pool is
    /// exhausted it clones row 0 under the same parent, so the pool needs at least one row to start
    /// with. Example: with 3 pooled rows and 5 models, rows 0 to 2 are reused, two clones are
    /// added, and the pool stays at 5 rows.
    /// </summary>
    public SampleObjectHierarchey ReturnNewHieracheyObject()
    {
        if (currentSelectedHieracheyNum >= allCreatedObjectHierarcheys.Count)
        {
            SampleObjectHierarchey newUIObj = Instantiate(allCreatedObjectHierarcheys[0].gameObject,
                allCreatedObjectHierarcheys[0].transform.parent).GetComponent<SampleObjectHierarchey>();
            allCreatedObjectHierarcheys.Add(newUIObj);
            SampleObjectHierarchey newOne = newUIObj;
            currentSelectedHieracheyNum++;
            newOne.isBeingUsed = true;
            return newOne;
        }

        SampleObjectHierarchey relatedNewUIObj = allCreatedObjectHierarcheys[currentSelectedHieracheyNum];
        relatedNewUIObj.isBeingUsed = true;
        currentSelectedHieracheyNum++;
        return relatedNewUIObj;
    }

    private string lastSearchedObject;

    float timerSearch;
    /// <summary>
    /// Search delay: text that has just become empty restores all rows at once. Changed non-empty
    /// text adds each step's Time.deltaTime (the fixed step inside FixedUpdate) until more than
    /// 0.25 s has built up. Example: at 0.02 s per step, the search runs on the 13th step (0.26 s).
    /// The timer isn't reset by further typing, so it counts from the first change.
    /// </summary>
    private void FixedUpdate()
    {
        if (String.IsNullOrEmpty(searchBartField.text))
        {
            if (searchBartField.text != lastSearchedObject)
            {
                lastSearchedObject = searchBartField.text;
                ActivateAllObjects();
            }
            return;
        }
        if (searchBartField.text == lastSearchedObject) return;
        
        timerSearch += Time.deltaTime;
        if (timerSearch <= 0.25f) return;
        lastSearchedObject = searchBartField.text;
        timerSearch = 0;
        SearchObjects();
    }

    /// <summary>
    /// Case-insensitive substring match on each used row's model name. Unused pool rows are skipped
    /// so they stay hidden, and rows whose model has an empty name are hidden.
    /// </summary>
    public void SearchObjects()
    {
        string toBeSearched = searchBartField.text.ToLower();
        foreach (var sample in allCreatedObjectHierarcheys)
        {
            if(!sample.isBeingUsed) continue;
            var toBeCheckedName = sample.relatedBcm.modelName;
            if (!string.IsNullOrEmpty(toBeCheckedName) && toBeCheckedName.ToLower().Contains(toBeSearched))
            {
                sample.gameObject.SetActive(true);
            }
            else
            {
                sample.gameObject.SetActive(false);
            }
        }
    }

    public void ActivateAllObjects()
    {
        foreach (var sample in allCreatedObjectHierarcheys)
        {
            if(!sample.isBeingUsed) continue;
            sample.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Highlighting uses each row's Image component. All rows are cleared first, then each selected
    /// GameObject lights the first row whose model matches it. Selected objects with no matching
    /// row are ignored.
    /// </summary>
    public void ShowSelectedObjectOnTheList()
    {
        selectedObjects.Clear();
        for (int i = 0; i < allCreatedObjectHierarcheys.Count; i++)
        {
            allCreatedObjectHierarcheys[i].GetComponent<Image>().enabled = false;
        }
        List<GameObject> selectedBuilderCreatedModels = Builder.Instance.rTObjectSelection.SelectedObjects;
        for (int i = 0; i < selectedBuilderCreatedModels.Count; i++)
        {
            for (int j = 0; j < allCreatedObjectHierarcheys.Count; j++)
            {
                if (allCreatedObjectHierarcheys[j].relatedBcm.gameObject == selectedBuilderCreatedModels[i])
                {
                    allCreatedObjectHierarcheys[j].GetComponent<Image>().enabled = true;
                    selectedObjects.Add(allCreatedObjectHierarcheys[j]);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// With Left Shift held, the click toggles this model in Builder's selection, based on whether
    /// its row is in selectedObjects. Without Shift, the selection is replaced by this model alone.
    /// selectedObjects is repopulated only when ShowSelectedObjectOnTheList runs again.
    /// </summary>
    public void ModifySelectionOnThisObject(BuilderCreatedModel relatedBcm)
    {
        SampleObjectHierarchey targetUI = selectedObjects.Find(x => x.relatedBcm == relatedBcm);
        if (Input.GetKey(KeyCode.LeftShift))
        {
            if (targetUI != null)
            {
                Builder.Instance.DeselectObjects(new List<GameObject>() {relatedBcm.gameObject});
            }
            else
            {
                Builder.Instance.AppeandSelectedObject(new List<GameObject>() {relatedBcm.gameObject});
            }
            return;
        }

        //clear opear then add as selected
        selectedObjects.Clear();
        Builder.Instance.ClearAllSelectedModels();
        Builder.Instance.AppeandSelectedObject(new List<GameObject>() {relatedBcm.gameObject});
    }
}
