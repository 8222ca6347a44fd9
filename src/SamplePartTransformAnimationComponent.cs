/*
 * Controls one key of a transform animation in the editor, with two modes that exclude each other.
 * Preview plays the key's tweens from transformComponentCodeUI and waits for them to finish; edit
 * unlocks the key's field groups and turns on the work gizmo. Starting a preview stops editing and
 * remembers that it was on, and ending the preview turns editing back on. Disabling or destroying
 * the row ends both modes and clears Builder's playingSequence.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SamplePartTransformAnimationComponent : MonoBehaviour
{
    public TransformComponentCodeUI transformComponentCodeUI;

    public List<CanvasGroup> canvasGroups = new List<CanvasGroup>();
    public List<GameObject> addPosObjects = new List<GameObject>();
    public List<GameObject> setPosObjects = new List<GameObject>();

    public int myKeyNumber;

    public bool previewing;
    public bool editing;

    public GameObject previewObject, previewingObject;
    public GameObject editObject, editingObject;

    public TMP_Text keyText;

    #region transformationPart
    //first part is information about time and others
    public TMP_Dropdown easeTypeField, easeModelField;
    public TMP_InputField onStartPlayingEventField, onFinishPlayingEventField;
    public TMP_Dropdown animateByDp;
    public TMP_InputField speedField, timeField, delayField;

    public TMP_InputField posXField, posYField, posZField;
    public TMP_InputField rotXField, rotYField, rotZField;
    public TMP_InputField scaleXField, scaleYField, scaleZField;

    //initial transform
    public TMP_Dropdown initialTransformDp;

    public TMP_Dropdown changeValueTypeDp;
    #endregion

    /// <summary>
    /// Set when a preview starts during editing, so DisablePreview can turn editing back on.
    /// </summary>
    private bool wasEditing = false;

    /// <summary>
    /// Holds the tweens of the running preview; emptied when the preview ends.
    /// </summary>
    List<Tween> playingTweens = new List<Tween>();

    private Coroutine previewIE;

    public void TogglePreview()
    {
        previewing = !previewing;
        previewObject.SetActive(!previewing);
        previewingObject.SetActive(previewing);

        if (previewing)
        {
            wasEditing = editing;
            DisableEdit();

            DoPreview();
        }
        else
        {
            DisablePreview();
        }
    }
    public void DoPreview()
    {
        playingTweens = transformComponentCodeUI.PreviewKeyTransformAnimation(myKeyNumber, true);

        previewIE = StartCoroutine(DoPreviewIE());
    }
    IEnumerator DoPreviewIE()
    {
        while (true)
        {
            // Polled once per frame. Null tweens count as finished, so an empty list ends the
            // preview on the first check.
            bool areAllDone = true;
            for(int i = 0; i < playingTweens.Count; i++)
            {
                if(playingTweens[i] != null && playingTweens[i].IsPlaying())
                {
                    areAllDone = false;
                    break;
                }
            }

            if (areAllDone) break;

            yield return null;
        }

        DisablePreview();
    }

    public void DisablePreview()
    {
        if(previewIE != null) StopCoroutine(previewIE);

        for (int i = 0; i < playingTweens.Count; i++)
        {
            // Tweens still playing are completed rather than left running, so their targets end at
            // the key's final values.
            if (playingTweens[i] != null && playingTweens[i].IsPlaying()) playingTweens[i].Complete();
        }

        playingTweens.Clear();

        previewing = false;
        previewObject.SetActive(true);
        previewingObject.SetActive(false);

        // The flag is cleared before ToggleEdit because ToggleEdit calls DisablePreview again.
        // With the flag already false, that second call does not toggle a second time.
        if(wasEditing)
        {
            wasEditing= false;
            ToggleEdit();
        }
    }

    public void ToggleEdit()
    {
        editing = !editing;
        editObject.SetActive(!editing);
        editingObject.SetActive(editing);

        if (editing)
        {
            DisablePreview();

            DoEdit();
        }
        else
        {
            DisableEdit();
        }
    }
    public void DoEdit()
    {
        for(int i = 0; i < canvasGroups.Count; i++)
        {
            canvasGroups[i].blocksRaycasts = true;
            canvasGroups[i].interactable = true;
            canvasGroups[i].alpha = 1f;
        }      

        Builder.Instance.rtObjectSelectionGizmos.EnableWorkGizmo();
    }
    public void DisableEdit()
    {
        // Sets the flag and buttons directly rather than toggling, so repeated calls leave the
        // same off state. The groups are dimmed to 0.65 alpha and stop taking input.
        editing = false;
        editObject.SetActive(true);
        editingObject.SetActive(false);

        for (int i = 0; i < canvasGroups.Count; i++)
        {
            canvasGroups[i].blocksRaycasts = false;
            canvasGroups[i].interactable = false;
            canvasGroups[i].alpha = 0.65f;
        }
    }

    private void OnDisable()
    {
        DisablePreview();
        DisableEdit();

        // The Unity null check skips the reset when no live Builder instance exists, such as
        // during teardown.
        if(Builder.Instance)
            Builder.Instance.playingSequence = false;
    }

    private void OnDestroy()
    {
        DisablePreview();
        DisableEdit();

        if (Builder.Instance)
            Builder.Instance.playingSequence = false;
    }

    /// <summary>
    /// using this to support sorting
    /// </summary>
    public void SetMyText(int number)
    {
        // Uses the same numbering as the key headers: index 11 shows as "Key 12" and index 3 as
        // "Key 04".
        number += 1;

        string numberS = number.ToString();

        if (number < 10 && number > 0) numberS = "0" + numberS;

        keyText.text = "Key " + numberS;
    }
}
