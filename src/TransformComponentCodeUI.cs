/*
 * Provides the editor panel for a transform-animation component: it copies the component's
 * settings and animation keys into input widgets, writes edits back, and previews the animation.
 * Opening the panel builds one opener row per key. Opening a key adds a details row whose fields
 * OnComponentValueChange parses back into that key's config. The configOpenChecked flag is shared
 * by these methods so that values set from code are not written back while a view is being filled.
 * A coroutine plays the keys in turn according to the wrap mode, and Update draws the key path as
 * a line while the panel is open and idle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class TransformComponentCodeUI : MonoBehaviour, IComponentCodeUI
{
  [field: SerializeField] public TMP_InputField nameFiled { get; set; }
  [field: SerializeField] public IComponentCode relatedCodeComponent { get; set; }
  [field: SerializeField] public ComponentType ComponentType { get; set; }
  [field: SerializeField] public bool IsOpen { get; set; }
  [field: SerializeField] public GameObject configPartObject { get; set; }
  [field: SerializeField] public ComponentArrow arrowController { get; set; }


  /// <summary>
  /// Shown while no full preview runs; hidden while one does, when fullPreviwing is shown instead.
  /// </summary>
  public GameObject FullPreviwe;
  /// <summary>
  /// GameObject indicator shown during a full preview; not to be confused with the bool
  /// fullPreviewing, which tracks the running state.
  /// </summary>
  public GameObject fullPreviwing;
  public LineRenderer line;

  public TogglePartComponent enableToggle;
  public TMP_InputField eventToEnableField;
  public TMP_InputField eventToDisableField;
  public TMP_Dropdown wrapeModeDp;
  public TogglePartComponent autoPlayToggle;
  public TMP_InputField eventToPlayField;

  public SampleAnimCompKeyOpeneter sampleAnimCompKeyOpeneter;
  public SamplePartTransformAnimationComponent _samplePartTransformAnimationComponent;

  /// <summary>
  /// Index i in this list matches keyTransformConfigs[i] on the component, and each opener's
  /// myKeyNumber equals its index; add, delete and open all keep that alignment.
  /// </summary>
  public List<SampleAnimCompKeyOpeneter> _allSampleAnimCompKeyOpeneters = new List<SampleAnimCompKeyOpeneter>();
  /// <summary>
  /// The single open details row, or null; its myKeyNumber selects which key config
  /// OnComponentValueChange writes to.
  /// </summary>
  public SamplePartTransformAnimationComponent _currentActiveTransformComponent;
  /// <summary>
  /// While false, OnComponentValueChange returns at once. The populate methods clear it while they
  /// set widgets from code and set it again when done.
  /// </summary>
  bool configOpenChecked;
  private Transform _transform;

  /// <summary>
  /// Tweens of the key currently being previewed; replaced for each key, and completed and cleared
  /// when the preview is stopped.
  /// </summary>
  private List<Tween> currentOnGoingTweens = new List<Tween>();
  private Coroutine fullPreviewCo;
  private bool fullPreviewing;
  private TransformComponentCode tcc;
  private BuilderCreatedModel bcc;
  private DefaultComponentCode dcc;

  private void Start()
  {
    // Stays null if the related component is not a TransformComponentCode; Update needs it for
    // keys of the set-position type.
    _transform = (relatedCodeComponent as TransformComponentCode)?.transform;
    
  }

  public void PreviewTransformAnimation()
  {
    // Acts as a toggle: a second call stops the running preview instead of starting another.
    if (fullPreviewing)
    {
      DisableFullPreview();
      return;
    }

    fullPreviewing = true;
    fullPreviewCo = StartCoroutine(PreviewFullTransformAnimation());
  }

  public void DisableFullPreview()
  {
    // Returns early when idle, so OnDisable and OnDestroy can call this freely; it then also
    // leaves playingSequence untouched.
    if (!fullPreviewing) return;
    fullPreviewing = false;
    if (fullPreviewCo != null)
    {
      StopCoroutine(fullPreviewCo);
    }

    if (currentOnGoingTweens != null)
    {
      // Complete jumps each still-playing tween to its end state instead of leaving the object
      // partway through a move.
      for (int i = 0; i < currentOnGoingTweens.Count; i++)
      {
        if (currentOnGoingTweens[i].IsPlaying())
          currentOnGoingTweens[i].Complete();
      }
    }

    if (currentOnGoingTweens != null)
    {
      currentOnGoingTweens.Clear();
    }

    (relatedCodeComponent as TransformComponentCode).OnCompleteSequence(true);
    FullPreviwe.SetActive(true);
    fullPreviwing.SetActive(false);
    Builder.Instance.playingSequence = false;
  }

  /// <summary>
  /// Plays the keys one at a time. Before each key it waits one frame, then polls every frame until
  /// none of that key's tweens is playing; null entries are skipped, and an empty list counts as
  /// finished. Modes 1 and 3 never leave their outer loop, so they end only when DisableFullPreview
  /// stops the coroutine. The restore code at the end runs only after modes 0 and 2, or after an
  /// unlisted mode value.
  /// </summary>
  public IEnumerator PreviewFullTransformAnimation()
  {
    TransformComponentCode acc = relatedCodeComponent as TransformComponentCode;
    Builder.Instance.DisableGizmoTransform();
    currentOnGoingTweens.Clear();
    FullPreviwe.SetActive(false);
    fullPreviwing.SetActive(true);

    if (acc.wrapMode == 0) //no wrape
    {
      for (int i = 0; i < acc.keyTransformConfigs.Count; i++)
      {
        yield return null;
        // With keys 0..2, only key 2 gets resetAtEnd true, so the object is restored once after
        // the whole pass rather than after each key.
        bool resetAtEnd = i == acc.keyTransformConfigs.Count - 1;
        currentOnGoingTweens = PreviewKeyTransformAnimation(i, resetAtEnd); //only reset the last object
        while (true)
        {
          bool allComplete = true;
          for (int j = 0; j < currentOnGoingTweens.Count; j++)
          {
            if (currentOnGoingTweens[j] == null) continue;
            if (currentOnGoingTweens[j].IsPlaying())
            {
              allComplete = false;
              break;
            }
          }

          if (allComplete) break;

          yield return null;
        }
      }
    }
    else if (acc.wrapMode == 1) //return
    {
      while (true)
      {
        // With no keys, this yields once per pass, so the endless loop waits a frame instead of
        // spinning within one frame.
        if (acc.keyTransformConfigs.Count == 0) yield return null;
        for (int i = 0; i < acc.keyTransformConfigs.Count; i++)
        {
          yield return null;
          bool resetAtEnd = i == acc.keyTransformConfigs.Count - 1;
          currentOnGoingTweens = PreviewKeyTransformAnimation(i, resetAtEnd); //only reset the last object

          while (true)
          {
            bool allComplete = true;
            for (int j = 0; j < currentOnGoingTweens.Count; j++)
            {
              if (currentOnGoingTweens[j] == null) continue;
              if (currentOnGoingTweens[j].IsPlaying())
              {
                allComplete = false;
                break;
              }
            }

            if (allComplete) break;

            yield return null;
          }
        }
      }
    }
    else if (acc.wrapMode == 2) //ping pong
    {
      for (int i = 0; i < acc.keyTransformConfigs.Count; i++)
      {
        yield return null;
        // The forward pass never resets, so the backward pass starts from where the last key left
        // the object.
        currentOnGoingTweens = PreviewKeyTransformAnimation(i, false);
        while (true)
        {
          bool allComplete = true;
          for (int j = 0; j < currentOnGoingTweens.Count; j++)
          {
            if (currentOnGoingTweens[j] == null) continue;
            if (currentOnGoingTweens[j].IsPlaying())
            {
              allComplete = false;
              break;
            }
          }

          if (allComplete) break;
          yield return null;
        }
      }

      for (int i = acc.keyTransformConfigs.Count - 1; i >= 0; i--)
      {
        yield return null;
        // Going backward, key 0 is played last, so it is the one that resets the object.
        bool resetAtEnd = i == 0;
        currentOnGoingTweens = PreviewKeyTransformAnimation(i, resetAtEnd, true);
        while (true)
        {
          bool allComplete = true;
          for (int j = 0; j < currentOnGoingTweens.Count; j++)
          {
            if (currentOnGoingTweens[j] == null) continue;
            if (currentOnGoingTweens[j].IsPlaying())
            {
              allComplete = false;
              break;
            }
          }

          if (allComplete) break;
          yield return null;
        }
      }
    }
    else if (acc.wrapMode == 3) //loop back
    {
      while (true)
      {
        if (acc.keyTransformConfigs.Count == 0) yield return null;
        for (int i = 0; i < acc.keyTransformConfigs.Count; i++)
        {
          yield return null;
          currentOnGoingTweens = PreviewKeyTransformAnimation(i, false);
          while (true)
          {
            bool allComplete = true;
            for (int j = 0; j < currentOnGoingTweens.Count; j++)
            {
              if (currentOnGoingTweens[j] == null) continue;
              if (currentOnGoingTweens[j].IsPlaying())
              {
                allComplete = false;
                break;
              }
            }

            if (allComplete) break;
            yield return null;
          }
        }

        for (int i = acc.keyTransformConfigs.Count - 1; i >= 0; i--)
        {
          yield return null;
          bool resetAtEnd = i == 0;
          currentOnGoingTweens = PreviewKeyTransformAnimation(i, resetAtEnd, true);
          while (true)
          {
            bool allComplete = true;
            for (int j = 0; j < currentOnGoingTweens.Count; j++)
            {
              if (currentOnGoingTweens[j] == null) continue;
              if (currentOnGoingTweens[j].IsPlaying())
              {
                allComplete = false;
                break;
              }
            }

            if (allComplete) break;
            yield return null;
          }
        }
      }
    }

    FullPreviwe.SetActive(true);
    fullPreviwing.SetActive(false);
    fullPreviewing = false;
    yield return null;
  }

  /// <summary>
  /// StartCoroutine runs the key coroutine up to its first yield before returning, so the list read
  /// afterwards is whatever previewingPartTweens holds at that point. The caller polls that list to
  /// tell when the key is done.
  /// </summary>
  public List<Tween> PreviewKeyTransformAnimation(int keyNumber, bool resetAtEnd = true, bool reverse = false)
  {
    Builder.Instance.DisableGizmoTransform();
    TransformComponentCode acc = relatedCodeComponent as TransformComponentCode;
    StartCoroutine(acc.PreviewPartKeyAnimation(keyNumber, resetAtEnd, reverse));
    return acc.previewingPartTweens;
  }


  public void AddNewAnimationKey()
  {
    DestroyCurrentTransformComponentDetailsShower();
    //create config sample object
    GameObject go = Instantiate(sampleAnimCompKeyOpeneter.gameObject, sampleAnimCompKeyOpeneter.transform.parent);
    go.SetActive(true);
    //change config name from kye number
    SampleAnimCompKeyOpeneter sac = go.GetComponent<SampleAnimCompKeyOpeneter>();
    _allSampleAnimCompKeyOpeneters.Add(sac);
    // The new opener's index is the list count minus one. For example, with keys 0, 1 and 2
    // present the new one becomes 3, matching the config appended below.
    int newKeyNumber = _allSampleAnimCompKeyOpeneters.Count - 1;
    sac.SetMyText(newKeyNumber);
    sac.myKeyNumber = newKeyNumber;
    //create new component config
    TransformComponentCode acc = relatedCodeComponent as TransformComponentCode;
    KeyTransformConfig keyTransformConfig = new KeyTransformConfig();
    acc.keyTransformConfigs.Add(keyTransformConfig);
    // Rebuilds the layout with the new row, then scrolls to 0, the bottom of a vertical
    // ScrollRect, where the new key appears.
    StartCoroutine(ResetLayout());
    StartCoroutine(SnapTo(0f));
  }

  public void DeleteAnimationKey(SampleAnimCompKeyOpeneter sac)
  {
    // Must run before the removals: it indexes the opener list with the open row's key number,
    // which would be stale or out of range afterwards.
    DestroyCurrentTransformComponentDetailsShower();
    int numberInList = sac.myKeyNumber;
    Destroy(_allSampleAnimCompKeyOpeneters[numberInList].gameObject);
    _allSampleAnimCompKeyOpeneters.RemoveAt(numberInList);
    (relatedCodeComponent as TransformComponentCode).keyTransformConfigs.RemoveAt(numberInList);
    // Renumbers after removal. For example, deleting key 1 from 0, 1, 2 turns the old key 2 into
    // key 1, so openers and configs stay index-aligned.
    for (int i = 0; i < _allSampleAnimCompKeyOpeneters.Count; i++)
    {
      _allSampleAnimCompKeyOpeneters[i].SetMyText(i);
      _allSampleAnimCompKeyOpeneters[i].myKeyNumber = i;
    }

    StartCoroutine(ResetLayout());
    StartCoroutine(SnapTo(0f));
  }

  public void OnComponentValueChange()
  {
    if (!configOpenChecked) return;
    // Cleared while writing so that widget changes made below, such as toggling the speed and time
    // rows, do not re-enter this method.
    configOpenChecked = false;
    TransformComponentCode acc = relatedCodeComponent as TransformComponentCode;

    acc.isOn = enableToggle.isOn;
    acc.eventToEnable = HomeBuilder.InputFieldToEvent(eventToEnableField);
    acc.eventToDisable = HomeBuilder.InputFieldToEvent(eventToDisableField);
    acc.wrapMode = wrapeModeDp.value;
    acc.autoPlay = autoPlayToggle.isOn;
    acc.eventToPlay = HomeBuilder.InputFieldToEvent(eventToPlayField);


    if (_currentActiveTransformComponent != null)
    {
      SamplePartTransformAnimationComponent spta = _currentActiveTransformComponent;
      int myKeyNum = spta.myKeyNumber;
      KeyTransformConfig keyConfig = acc.keyTransformConfigs[myKeyNum];
      keyConfig.initialTransformType = spta.initialTransformDp.value;
      keyConfig.ChangeValueType = spta.changeValueTypeDp.value;
      // Type 0 shows the add-offset widgets and type 1 the set-position widgets. setPosObjects is
      // read with the same index, so it needs at least as many entries as addPosObjects.
      for (int i = 0; i < spta.addPosObjects.Count; i++)
      {
        spta.addPosObjects[i].SetActive(keyConfig.ChangeValueType == 0);
        spta.setPosObjects[i].SetActive(keyConfig.ChangeValueType == 1);
      }

      // One failing parse skips the rest of this block. For example, if speed is "abc", delay is
      // already stored but speed and time keep their old values. The invariant culture means "."
      // is the decimal separator.
      try
      {
        keyConfig.delay = float.Parse(spta.delayField.text, System.Globalization.CultureInfo.InvariantCulture);
        keyConfig.speed = float.Parse(spta.speedField.text, System.Globalization.CultureInfo.InvariantCulture);
        keyConfig.time = float.Parse(spta.timeField.text, System.Globalization.CultureInfo.InvariantCulture);
      }
      catch (Exception e)
      {
      }

      keyConfig.easeModelField = spta.easeModelField.value;
      keyConfig.easeTypeField = spta.easeTypeField.value;

      keyConfig.animateByTypeNumber = spta.animateByDp.value;
      // Animate-by 0 shows the speed row and 1 shows the time row. The rows are flipped only when
      // the wanted one is not already active.
      if (keyConfig.animateByTypeNumber == 0 && !spta.speedField.transform.parent.gameObject.activeInHierarchy)
      {
        spta.speedField.transform.parent.gameObject.SetActive(true);
        spta.timeField.transform.parent.gameObject.SetActive(false);
      }
      else if (keyConfig.animateByTypeNumber == 1 && !spta.timeField.transform.parent.gameObject.activeInHierarchy)
      {
        spta.speedField.transform.parent.gameObject.SetActive(false);
        spta.timeField.transform.parent.gameObject.SetActive(true);
      }

      keyConfig.onFinishPlayingEventField = HomeBuilder.InputFieldToEvent(spta.onFinishPlayingEventField);
      keyConfig.onStartPlayingEventField = HomeBuilder.InputFieldToEvent(spta.onStartPlayingEventField);

      // Vector3 is a struct, so v is a copy. Components parsed before a failure still get stored
      // below: x "1.5" with an empty y updates x to 1.5 and keeps y and z.
      var v = keyConfig.targetPos;
      try
      {
        v.x = float.Parse(spta.posXField.text, System.Globalization.CultureInfo.InvariantCulture);
        v.y = float.Parse(spta.posYField.text, System.Globalization.CultureInfo.InvariantCulture);
        v.z = float.Parse(spta.posZField.text, System.Globalization.CultureInfo.InvariantCulture);
      }
      catch (Exception e)
      {
      }

      keyConfig.targetPos = v;

      var r = keyConfig.targetRot;
      try
      {
        r.x = float.Parse(spta.rotXField.text, System.Globalization.CultureInfo.InvariantCulture);
        r.y = float.Parse(spta.rotYField.text, System.Globalization.CultureInfo.InvariantCulture);
        r.z = float.Parse(spta.rotZField.text, System.Globalization.CultureInfo.InvariantCulture);
      }
      catch (Exception e)
      {
      }

      keyConfig.targetRot = r;

      var s = keyConfig.targetScale;
      try
      {
        s.x = float.Parse(spta.scaleXField.text, System.Globalization.CultureInfo.InvariantCulture);
        s.y = float.Parse(spta.scaleYField.text, System.Globalization.CultureInfo.InvariantCulture);
        s.z = float.Parse(spta.scaleZField.text, System.Globalization.CultureInfo.InvariantCulture);
      }
      catch (Exception e)
      {
      }

      keyConfig.targetScale = s;
    }

    configOpenChecked = true;
  }

  /// <summary>
  /// Called when the panel opens. It closes any details row, fills the component-level widgets,
  /// then rebuilds the opener rows from scratch so that they match keyTransformConfigs one for one.
  /// </summary>
  public void OnComponentConfigPartOpen()
  {
    configOpenChecked = false;
    TransformComponentCode acc = relatedCodeComponent as TransformComponentCode;

    DestroyCurrentTransformComponentDetailsShower();
    enableToggle.SetOnOrOff(acc.isOn);
    // A null event leaves the field's previous text in place rather than clearing it.
    if (acc.eventToEnable != null)
      eventToEnableField.text = acc.eventToEnable.id;
    if (acc.eventToDisable != null)
      eventToDisableField.text = acc.eventToDisable.id;
    wrapeModeDp.value = acc.wrapMode;
    autoPlayToggle.SetOnOrOff(acc.autoPlay);
    if (HomeBuilder.EventIsValied(acc.eventToPlay))
      eventToPlayField.text = acc.eventToPlay.id;


    //add the transformation keys--------------
    for (int i = 0; i < _allSampleAnimCompKeyOpeneters.Count; i++)
    {
      Destroy(_allSampleAnimCompKeyOpeneters[i].gameObject);
    }

    _allSampleAnimCompKeyOpeneters.Clear();
    for (int i = 0; i < acc.keyTransformConfigs.Count; i++)
    {
      GameObject go = Instantiate(sampleAnimCompKeyOpeneter.gameObject, sampleAnimCompKeyOpeneter.transform.parent);
      go.SetActive(true);
      SampleAnimCompKeyOpeneter sac = go.GetComponent<SampleAnimCompKeyOpeneter>();
      _allSampleAnimCompKeyOpeneters.Add(sac);
      sac.SetMyText(i);
      sac.myKeyNumber = i;
    }


    configOpenChecked = true;
  }

  /// <summary>
  /// Shows the editable details of key number, inserted as the sibling right after that key's
  /// opener row. It fills every field from the stored config while the flag is off, then scrolls to
  /// the middle of the list.
  /// </summary>
  public void CreateTransformComponentDetailsShower(int number)
  {
    configOpenChecked = false;
    DestroyCurrentTransformComponentDetailsShower();
    TransformComponentCode acc = relatedCodeComponent as TransformComponentCode;

    GameObject go = Instantiate(_samplePartTransformAnimationComponent.gameObject,
      _samplePartTransformAnimationComponent.transform.parent);
    go.SetActive(true);
    var spta = go.GetComponent<SamplePartTransformAnimationComponent>();
    _currentActiveTransformComponent = spta;
    go.transform.SetSiblingIndex(_allSampleAnimCompKeyOpeneters[number].transform.GetSiblingIndex() + 1);
    spta.myKeyNumber = number;
    spta.SetMyText(number);

    // Widgets are filled in the same units OnComponentValueChange reads back, with
    // invariant-culture numbers, so a round trip through the fields keeps each value.
    spta.easeTypeField.value = acc.keyTransformConfigs[number].easeTypeField;
    spta.easeModelField.value = acc.keyTransformConfigs[number].easeModelField;
    if (HomeBuilder.EventIsValied(acc.keyTransformConfigs[number].onStartPlayingEventField))
      spta.onStartPlayingEventField.text = acc.keyTransformConfigs[number].onStartPlayingEventField.id;
    if (HomeBuilder.EventIsValied(acc.keyTransformConfigs[number].onFinishPlayingEventField))
      spta.onFinishPlayingEventField.text = acc.keyTransformConfigs[number].onFinishPlayingEventField.id;

    spta.animateByDp.value = acc.keyTransformConfigs[number].animateByTypeNumber;
    if (spta.animateByDp.value == 0)
    {
      spta.speedField.transform.parent.gameObject.SetActive(true);
      spta.timeField.transform.parent.gameObject.SetActive(false);
    }
    else if (spta.animateByDp.value == 1)
    {
      spta.speedField.transform.parent.gameObject.SetActive(false);
      spta.timeField.transform.parent.gameObject.SetActive(true);
    }


    spta.speedField.text = acc.keyTransformConfigs[number].speed.ToString(CultureInfo.InvariantCulture);
    spta.timeField.text = acc.keyTransformConfigs[number].time.ToString(CultureInfo.InvariantCulture);
    spta.delayField.text = acc.keyTransformConfigs[number].delay.ToString(CultureInfo.InvariantCulture);
    spta.posXField.text = acc.keyTransformConfigs[number].targetPos.x.ToString(CultureInfo.InvariantCulture);
    spta.posYField.text = acc.keyTransformConfigs[number].targetPos.y.ToString(CultureInfo.InvariantCulture);
    spta.posZField.text = acc.keyTransformConfigs[number].targetPos.z.ToString(CultureInfo.InvariantCulture);
    spta.rotXField.text = acc.keyTransformConfigs[number].targetRot.x.ToString(CultureInfo.InvariantCulture);
    spta.rotYField.text = acc.keyTransformConfigs[number].targetRot.y.ToString(CultureInfo.InvariantCulture);
    spta.rotZField.text = acc.keyTransformConfigs[number].targetRot.z.ToString(CultureInfo.InvariantCulture);
    spta.scaleXField.text = acc.keyTransformConfigs[number].targetScale.x.ToString(CultureInfo.InvariantCulture);
    spta.scaleYField.text = acc.keyTransformConfigs[number].targetScale.y.ToString(CultureInfo.InvariantCulture);
    spta.scaleZField.text = acc.keyTransformConfigs[number].targetScale.z.ToString(CultureInfo.InvariantCulture);

    spta.changeValueTypeDp.value = acc.keyTransformConfigs[number].ChangeValueType;
    spta.initialTransformDp.value = acc.keyTransformConfigs[number].initialTransformType;
    for (int i = 0; i < spta.addPosObjects.Count; i++)
    {
      spta.addPosObjects[i].SetActive(acc.keyTransformConfigs[number].ChangeValueType == 0);
      spta.setPosObjects[i].SetActive(acc.keyTransformConfigs[number].ChangeValueType == 1);
    }

    spta.ToggleEdit();
    StartCoroutine(ResetLayout());
    StartCoroutine(SnapTo(0.5f));
    configOpenChecked = true;
  }

  private void Update()
  {
    // Caches the component and its sibling components once, on the first frame, because
    // relatedCodeComponent may not be assigned yet when Start runs.
    if (tcc == null)
    {
      tcc = relatedCodeComponent as TransformComponentCode;
      bcc = tcc.GetComponent<BuilderCreatedModel>();
      dcc = tcc.GetComponent<DefaultComponentCode>();
    }

    // The path line is hidden while the panel is closed or during any preview, since the object is
    // moving then.
    if (!IsOpen || fullPreviewing || tcc.keyPreviewing)
    {
      line.enabled = false;
      return;
    }

    line.enabled = true;
    List<Vector3> positions = new List<Vector3>();
    // The path starts at the parent's position plus initialPosition, added as a plain offset
    // without the parent's rotation or scale.
    Vector3 currentPoint = bcc.transform.parent.position + bcc.initialPosition;
    positions.Add(currentPoint);
    // Each key adds one point, so the line has count + 1 points. Example: start (1,0,0); an add
    // key of (0,2,0) gives (1,2,0); a set key of (5,0,0) under a parent at the origin with no
    // rotation or scale gives (5,0,0).
    for (int i = 0; i < tcc.keyTransformConfigs.Count; i++)
    {
      if (tcc.keyTransformConfigs[i].ChangeValueType == 0)
      {
        currentPoint += tcc.keyTransformConfigs[i].targetPos; //new position gos by change value
      }
      else
      {
        //new position go to set local point
        currentPoint = _transform.parent.localToWorldMatrix.MultiplyPoint3x4(tcc.keyTransformConfigs[i].targetPos);
      }

      positions.Add(currentPoint);
    }

    line.positionCount = positions.Count;
    line.SetPositions(positions.ToArray());
  }

  public void DestroyCurrentTransformComponentDetailsShower()
  {
    if (_currentActiveTransformComponent == null) return;
    // Closes the matching opener before destroying the row. The field is not nulled here, and
    // Destroy takes effect at the end of the frame.
    _allSampleAnimCompKeyOpeneters[_currentActiveTransformComponent.myKeyNumber].ForceClose();
    Destroy(_currentActiveTransformComponent.gameObject);
  }


  public void OnDisable()
  {
    DisableFullPreview();
    // Cleared here as well because DisableFullPreview returns early when no preview is running.
    Builder.Instance.playingSequence = false;
  }

  public void OnDestroy()
  {
    DisableFullPreview();
  }

  public void ToggleOpeningConfigPart()
  {
    IsOpen = !IsOpen;
    configPartObject.SetActive(IsOpen);
    arrowController.SetOnOffArrowObject(IsOpen);
    if (IsOpen)
      OnComponentConfigPartOpen();
  }

  public void DeleteThisComponent()
  {
    PropertiesCode.Instance.SelectedObejct().RemoveComponent(relatedCodeComponent);
    PropertiesCode.Instance.ReAssignAttachedComponentUiObjects();
  }

  public void DuplicateThisComponent()
  {
    PropertiesCode.Instance.StoreThisComponentToBeDuplicatedLater(ComponentType, relatedCodeComponent);
  }

  public void SetInitialValues()
  {
    UpdateFieldName();
  }

  private void UpdateFieldName()
  {
    if (!string.IsNullOrEmpty(relatedCodeComponent.customName))
    {
      nameFiled.text = relatedCodeComponent.customName;
    }
    else
    {
      // Without a custom name, the label is the component type, then "#", then its order name.
      nameFiled.text = relatedCodeComponent.ComponentType + "#" + relatedCodeComponent.orderName;
    }
  }

  public void OnOpenDo()
  {
  }

  /// <summary>
  /// Turns off every active LayoutGroup under this panel for one frame and then turns them on
  /// again, forcing a re-layout after rows are added or removed. The null checks skip groups
  /// destroyed during that frame.
  /// </summary>
  public IEnumerator ResetLayout()
  {
    var list = GetComponentsInChildren<LayoutGroup>().ToList();
    for (int i = 0; i < list.Count; i++)
    {
      if (!list[i].gameObject.activeSelf)
      {
        list.RemoveAt(i);
        i--;
      }
    }

    for (int i = 0; i < list.Count; i++)
    {
      if (list[i] == null) continue;
      list[i].enabled = false;
    }

    yield return null;
    for (int i = 0; i < list.Count; i++)
    {
      if (list[i] == null) continue;
      list[i].enabled = true;
    }
  }


  public IEnumerator SnapTo(float value)
  {
    // The ScrollRect is found three parents up. The 0.1 second wait lets the layout rebuild first;
    // 0 is the bottom and 1 the top.
    var rect = transform.parent.parent.parent.GetComponent<ScrollRect>();
    yield return new WaitForSeconds(0.1f);
    rect.verticalNormalizedPosition = value;
  }
}
