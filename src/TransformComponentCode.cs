/*
 * Animates a placed model through a list of keyframes by tweening a temporary parent object with
 * DOTween, and saves and loads those keys as delimited text. PlayInGameFullAnimation starts the
 * PlayFullAnimationInGame coroutine, which walks the keys in the order that wrapMode selects and
 * runs PreviewPartKeyAnimation for each one. That method snaps the model to the key's start pose,
 * moves it under a fresh temp parent placed at its pivot, and tweens the parent;
 * OnCompleteSequence then moves the model back under the land's object parent. Every step shares
 * the LandCode found by walking up the hierarchy and the initial pose held by BuilderCreatedModel.
 * Events routed through HandleEvent switch the component on or off or start playback, and each key
 * can raise its own start and finish events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using DG.Tweening;
using Mirror;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TransformComponentCode : MonoBehaviour, IComponentCode
{
    /// <summary>
    /// Gates playback: PlayInGameFullAnimation returns early while this is false, and a disable
    /// event sets it false and stops the running sequence.
    /// </summary>
    public bool isOn = true;

    public EventComponent eventToEnable;
    public EventComponent eventToDisable;

    /// <summary>
    /// Selects the traversal in PlayFullAnimationInGame: 0 plays the keys forward once, 1 repeats
    /// forward forever, 2 plays forward then backward once, and 3 repeats forward-backward forever;
    /// any other value plays no key.
    /// </summary>
    public int wrapMode;

    /// <summary>
    /// When set, Start begins playback unless InGamePermissionManager reports building on the land.
    /// </summary>
    public bool autoPlay;
    public EventComponent eventToPlay;

    /// <summary>
    /// Set by PlayInGameFullAnimation and cleared by StopAnimation, which does nothing while this
    /// is false.
    /// </summary>
    public bool animating;

    public List<KeyTransformConfig> keyTransformConfigs = new List<KeyTransformConfig>();
    /// <summary>
    /// Holds the move, rotate and scale tweens of the key now playing. It is cleared at the start
    /// of each key, so only the latest three are completed on restart or killed on disable.
    /// </summary>
    public List<Tween> previewingPartTweens = new List<Tween>();

    private BuilderCreatedModel _builderCreatedModel;
    /// <summary>
    /// Scene object that copies this model's position and accumulated yaw in Update; it is created
    /// lazily and destroyed in OnDestroy.
    /// </summary>
    public GameObject followerobject;

    /// <summary>
    /// Set at the end of the first Start. Because OnEnable runs before Start the first time, this
    /// flag makes OnEnable rerun Start only on later re-enables.
    /// </summary>
    private bool started;
    /// <summary>
    /// Yaw seen in the previous Update, used to turn the follower by each frame's change.
    /// </summary>
    private float prevYAngle;

    /// <summary>
    /// Handle of the outer sequence coroutine; PlayInGameFullAnimation stops it before starting
    /// another, so two sequences do not drive the same key list.
    /// </summary>
    private Coroutine currentPlayingInGameCo;
    /// <summary>
    /// True while a single key's tweens run inside PreviewPartKeyAnimation.
    /// </summary>
    public bool keyPreviewing;

    public string customName { get; set; }
    public string orderName { get; set; }
    public string id { get; set; }
    public ComponentType ComponentType { get; set; }

    public LandCode landCode { get; set; }

    /// <summary>
    /// Re-enabling reruns Start, so an autoplay sequence restarts after the object comes back.
    /// </summary>
    private void OnEnable()
    {
        if (started)
        {
            Start();
        }
    }

    public void Start()
    {
        // The land and the model are resolved once; later calls, such as those from OnEnable, skip
        // both the search and the limit check.
        if (landCode == null || _builderCreatedModel == null)
        {
            // Walks up the parents until a LandCode is found or the root is passed.
            for (var parentTransform = transform.parent;
                parentTransform != null && landCode == null;
                parentTransform = parentTransform.parent)
                landCode = parentTransform.GetComponent<LandCode>();
            //destroy if limits are reached in the current land
            if (landCode.HasReachedAllBiggerLimitComponentOnLand(ComponentType, GetComponent<BuilderCreatedModel>()))
            {
                // When the land already holds its limit for this component type, the component
                // removes itself from the model's list and is destroyed at once, so it never
                // plays.
                var bcm = GetComponent<BuilderCreatedModel>();
                if (bcm.attachedComponents.Contains(this)) bcm.attachedComponents.Remove(this);
                DestroyImmediate(this);
                return;
            }

            // Cached because SetTransformBasedOnKeyNumber and OnCompleteSequence read the model's
            // initial position, rotation and scale from it.
            _builderCreatedModel = GetComponent<BuilderCreatedModel>();
        }

        // Autoplay starts only outside building mode, and only after the model has been cached.
        if (autoPlay && !InGamePermissionManager.Instance.IsBuildingOnLand) PlayInGameFullAnimation();

        started = true;
    }

    private void OnDisable()
    {
        // Stops playback coroutines. It then kills the current key's tweens with Kill(true), which
        // completes them at their end values first, so a disabled model is not left partway
        // through a move.
        StopAllCoroutines();
        for (var index = 0; index < previewingPartTweens.Count; index++)
        {
            var previewingPartTween = previewingPartTweens[index];
            previewingPartTween.Kill(true);
        }

        previewingPartTweens.Clear();
    }

    private void Update()
    {
        // Created on the first Update under the second child of ReferenceManager's transform, and
        // recreated if it is ever destroyed.
        if (followerobject == null)
        {
            followerobject = new GameObject("Follower Object");
            followerobject.transform.parent = ReferenceManager.Instance.transform.GetChild(1);
        }

        followerobject.transform.position = transform.position;
        // The follower copies position directly but rotation only as a delta, so it picks up yaw
        // changes alone. Example: a prevYAngle of 350 and a current angle of 10 give a delta of
        // -340, which as an Euler angle turns the follower the same as +20.
        var delta_y_rot = transform.eulerAngles.y - prevYAngle;
        followerobject.transform.eulerAngles += new Vector3(0, delta_y_rot, 0);
        prevYAngle = transform.eulerAngles.y;
    }

    /// <summary>
    /// Copies settings from another instance of this class and clones each event through
    /// HomeBuilder; the cast assumes the argument is a TransformComponentCode.
    /// </summary>
    public void ApplyDuplication(IComponentCode icomComponentCode)
    {
        var tcc = icomComponentCode as TransformComponentCode;

        isOn = tcc.isOn;

        eventToEnable = HomeBuilder.DuplicateEventFromSource(tcc.eventToEnable);
        eventToDisable = HomeBuilder.DuplicateEventFromSource(tcc.eventToDisable);

        wrapMode = tcc.wrapMode;

        autoPlay = tcc.autoPlay;
        eventToPlay = HomeBuilder.DuplicateEventFromSource(tcc.eventToPlay);

        // Keys are rebuilt field by field and appended. Keys already in this list stay in front of
        // the copies, and the two lists share no KeyTransformConfig objects.
        for (var i = 0; i < tcc.keyTransformConfigs.Count; i++)
        {
            var keyTransformConfig = tcc.keyTransformConfigs[i];

            var newKeyTransformConfig = new KeyTransformConfig();

            newKeyTransformConfig.delay = keyTransformConfig.delay;
            newKeyTransformConfig.speed = keyTransformConfig.speed;
            newKeyTransformConfig.time = keyTransformConfig.time;
            newKeyTransformConfig.targetPos = keyTransformConfig.targetPos;
            newKeyTransformConfig.targetRot = keyTransformConfig.targetRot;
            newKeyTransformConfig.targetScale = keyTransformConfig.targetScale;
            newKeyTransformConfig.easeModelField = keyTransformConfig.easeModelField;
            newKeyTransformConfig.easeTypeField = keyTransformConfig.easeTypeField;
            newKeyTransformConfig.initialTransformType = keyTransformConfig.initialTransformType;
            newKeyTransformConfig.animateByTypeNumber = keyTransformConfig.animateByTypeNumber;
            newKeyTransformConfig.ChangeValueType = keyTransformConfig.ChangeValueType;

            newKeyTransformConfig.onFinishPlayingEventField =
                HomeBuilder.DuplicateEventFromSource(keyTransformConfig.onFinishPlayingEventField);
            newKeyTransformConfig.onStartPlayingEventField =
                HomeBuilder.DuplicateEventFromSource(keyTransformConfig.onStartPlayingEventField);


            keyTransformConfigs.Add(newKeyTransformConfig);
        }
    }

    /// <summary>
    /// The three checks are independent, so one event can match several of them. If an event
    /// matches both disable and play, isOn is already false when PlayInGameFullAnimation runs, and
    /// playback does not restart.
    /// </summary>
    public void HandleEvent(EventComponent eventToRise)
    {
        if (HomeBuilder.EventIsMatch(eventToRise, eventToEnable)) isOn = true;

        if (HomeBuilder.EventIsMatch(eventToRise, eventToDisable))
        {
            isOn = false;
            StopAnimation();
        }

        if (HomeBuilder.EventIsMatch(eventToRise, eventToPlay)) PlayInGameFullAnimation();
    }

    public void PlayInGameFullAnimation()
    {
        // Coroutines cannot start on an inactive object, and a switched-off component must not
        // move.
        if (!gameObject.activeInHierarchy) return;
        if (isOn == false) return;

        //reset all part animations if it's animating currently
        if (animating || currentPlayingInGameCo != null)
            for (var i = 0; i < previewingPartTweens.Count; i++)
            {
                // Completing the current key's tweens jumps the model to that key's end pose, so
                // the new run starts from a settled pose rather than from the middle of a tween.
                var tween = previewingPartTweens[i];
                tween.Complete();
            }

        if (currentPlayingInGameCo != null) StopCoroutine(currentPlayingInGameCo);
        animating = true;
        currentPlayingInGameCo = StartCoroutine(PlayFullAnimationInGame());
    }

    /// <summary>
    /// Each key waits one frame and is then awaited to its end. Example with three keys in mode 2:
    /// keys 0, 1 and 2 play forward, then 2, 1 and 0 play reversed, and only the final key 0 asks
    /// for a reset.
    /// </summary>
    public IEnumerator PlayFullAnimationInGame()
    {
        //wait for one frame
        yield return null;

        switch (wrapMode)
        {
            case 0:
            {
                for (var i = 0; i < keyTransformConfigs.Count; i++)
                {
                    yield return null;
                    // Only the last key passes resetAtEnd in this mode; OnCompleteSequence acts on
                    // it only when a Builder exists.
                    var reset = i == keyTransformConfigs.Count - 1;
                    yield return StartCoroutine(PreviewPartKeyAnimation(i, reset, inGame: true));
                }

                break;
            }
            case 1:
            {
                while (true)
                {
                    // With no keys, the loop yields once per pass so that the endless loop does
                    // not freeze the frame.
                    if (keyTransformConfigs.Count == 0) yield return null;
                    for (var i = 0; i < keyTransformConfigs.Count; i++)
                    {
                        yield return null;
                        var reset = i == keyTransformConfigs.Count - 1;
                        // Mode 1 is the only in-game mode in which OnCompleteSequence returns the
                        // model to its initial pose after the last key, so each lap starts again
                        // from the placement pose.
                        yield return StartCoroutine(PreviewPartKeyAnimation(i, reset));
                    }
                }
            }
            case 2:
            {
                for (var i = 0; i < keyTransformConfigs.Count; i++)
                {
                    yield return null;
                    yield return StartCoroutine(PreviewPartKeyAnimation(i));
                }

                // The backward pass replays the same keys with reverse set, which negates relative
                // offsets and rotations.
                for (var i = keyTransformConfigs.Count - 1; i >= 0; i--)
                {
                    yield return null;
                    var reset = i == 0;
                    yield return StartCoroutine(PreviewPartKeyAnimation(i, reset, true));
                }

                break;
            }
            case 3:
            {
                while (true)
                {
                    if (keyTransformConfigs.Count == 0) yield return null;
                    for (var i = 0; i < keyTransformConfigs.Count; i++)
                    {
                        yield return null;
                        yield return StartCoroutine(PreviewPartKeyAnimation(i));
                    }

                    for (var i = keyTransformConfigs.Count - 1; i >= 0; i--)
                    {
                        yield return null;
                        var reset = i == 0;
                        yield return StartCoroutine(PreviewPartKeyAnimation(i, reset, true));
                    }
                }
            }
        }

        //wait for one frame
        yield return null;
        // Reached only by modes 0 and 2; the looping modes end only when the coroutine is stopped.
        currentPlayingInGameCo = null;
    }

    /// <summary>
    /// Plays one key. It places the model at the key's start pose, moves it under a new temp parent
    /// at its pivot, and tweens that parent's local position, rotation and scale. It then waits
    /// until a tween ends, reparents the model and raises the finish event. Callers yield on it, so
    /// the keys run one after another.
    /// </summary>
    public IEnumerator PreviewPartKeyAnimation(int keyNumber, bool resetAtEnd = false, bool reverse = false,
        bool inGame = false)
    {
        if (landCode == null)
        {
            for (var parentTransform = transform.parent;
                parentTransform != null && landCode == null;
                parentTransform = parentTransform.parent)
                landCode = parentTransform.GetComponent<LandCode>();
        }

        // From here on, only this key's three tweens are tracked.
        previewingPartTweens.Clear();

        keyPreviewing = true;

        // Runs before the temp parent exists, so the key's local values refer to the model's
        // current parent.
        SetTransformBasedOnKeyNumber(keyNumber, reverse, inGame);

        var ktf = keyTransformConfigs[keyNumber];

        var selectedEase = ReturnEaseByNumber(ktf.easeTypeField);
        // An animateByTypeNumber of 0 means speed-based: the speed value goes in as the tween's
        // duration argument, and SetSpeedBased(true) makes DOTween read it as units per second.
        // Otherwise time is a duration in seconds.
        var isMobile = ktf.animateByTypeNumber == 0;

        var time =
            isMobile
                ? ktf.speed
                : ktf.time;

        // The temp parent sits at the model's pivot, so rotating and scaling it turns and grows
        // the model around that pivot rather than around its transform origin.
        CreateNewTempParentObject();

        Vector3 moveValue;
        Quaternion rotateValue;
        Vector3 scaleValue;

        var currentParentRot = _tempParentObject.transform.localRotation;

        // Relative keys (ChangeValueType 0) add the offset to the temp parent's current value, and
        // absolute keys use the target as it is. Example: a parent at local (1,0,0) with targetPos
        // (0,2,0) moves to (1,2,0), or to (1,-2,0) in reverse. Rotation is always composed onto
        // the current rotation.
        if (!reverse)
        {
            if (ktf.ChangeValueType == 0)
            {
                moveValue = _tempParentObject.transform.localPosition + ktf.targetPos;
                rotateValue = currentParentRot * Quaternion.Euler(ktf.targetRot);
                scaleValue = _tempParentObject.transform.localScale + ktf.targetScale;
            }
            else
            {
                moveValue = keyTransformConfigs[keyNumber].targetPos;
                rotateValue = currentParentRot * Quaternion.Euler(keyTransformConfigs[keyNumber].targetRot);
                scaleValue = keyTransformConfigs[keyNumber].targetScale;
            }
        }
        else
        {
            if (ktf.ChangeValueType == 0)
            {
                moveValue = _tempParentObject.transform.localPosition - ktf.targetPos;
                rotateValue = currentParentRot * Quaternion.Euler(-ktf.targetRot);
                scaleValue = _tempParentObject.transform.localScale - ktf.targetScale;
            }
            else
            {
                // In absolute mode, reverse negates only the rotation; the position and scale
                // targets match the forward ones.
                moveValue = keyTransformConfigs[keyNumber].targetPos;
                rotateValue = currentParentRot * Quaternion.Euler(-keyTransformConfigs[keyNumber].targetRot);
                scaleValue = keyTransformConfigs[keyNumber].targetScale;
            }
        }

        // All three tweens share the delay, the ease and the timing mode, so they start together.
        Tween moveTween = _tempParentObject.transform.DOLocalMove(moveValue, time).SetDelay(ktf.delay)
            .SetSpeedBased(isMobile).SetEase(selectedEase);

        Tween rotateTween = _tempParentObject.transform.DOLocalRotateQuaternion(rotateValue, time)
            .SetDelay(ktf.delay)
            .SetSpeedBased(isMobile).SetEase(selectedEase);

        Tween scaleTween = _tempParentObject.transform.DOScale(scaleValue, time).SetDelay(ktf.delay)
            .SetSpeedBased(isMobile).SetEase(selectedEase);

        previewingPartTweens.Add(moveTween);
        previewingPartTweens.Add(rotateTween);
        previewingPartTweens.Add(scaleTween);

        moveTween.Play();
        rotateTween.Play();
        scaleTween.Play();

        // Waiting the same delay as the tweens lines the start event up with the moment motion
        // begins. Start and finish events go to the land's event list only when Builder.Instance
        // is null.
        yield return new WaitForSeconds(ktf.delay);

        //Play Event on Start
        if (HomeBuilder.EventIsValied(ktf.onStartPlayingEventField))
            if (Builder.Instance == null)
                landCode.AddNewEventToList(ktf.onStartPlayingEventField);

        // Polls once per frame until any tween stops being active, either because it finished and
        // was killed or because a restart completed it. On every pass the model is kept inside the
        // land bounds.
        while (moveTween != null && rotateTween != null && scaleTween != null)
        {
            if (moveTween.active == false || rotateTween.active == false || scaleTween.active == false) break;

            yield return null;
            HomeBuilder.Instance.LimitModelBasedOnLandBound(landCode, transform, 1f);
        }

        keyPreviewing = false;

        // Reparents the model and destroys the temp parent before any finish event is raised.
        OnCompleteSequence(resetAtEnd);

        // When a Builder is present, the finish event is not raised; instead the builder's flag is
        // set and its transform gizmo is disabled.
        if (Builder.Instance)
        {
            Builder.Instance.playingSequence = true;
            Builder.Instance.DisableGizmoTransform();
        }
        else
        {
            if (HomeBuilder.EventIsValied(ktf.onFinishPlayingEventField))
            {
                landCode.AddNewEventToList(ktf.onFinishPlayingEventField);
            }
        }
    }

    //Just use for preview + In Game
    public void OnCompleteSequence(bool resetAtEnd)
    {
        if (landCode == null)
        {
            for (var parentTransform = transform.parent;
                parentTransform != null && landCode == null;
                parentTransform = parentTransform.parent)
            {
                landCode = parentTransform.GetComponent<LandCode>();
            }
        }

        // The model is moved back under the land's object parent before the temp parent is
        // destroyed, because destroying a parent also destroys its children.
        if (_tempParentObject)
            transform.parent = landCode.landObjectsParent.transform;

        if (resetAtEnd)
        {
            // The reset runs only in the builder or in wrap mode 1, so in the other in-game modes
            // the model stays at the last key's end pose.
            if (Builder.Instance != null || wrapMode == 1)
            {
                transform.localPosition = _builderCreatedModel.initialPosition;
                transform.localEulerAngles = _builderCreatedModel.initialRotation;
                transform.localScale = _builderCreatedModel.initialScale;
            }
        }

        if (Builder.Instance)
            Builder.Instance.playingSequence = false;

        if (_tempParentObject)
        {
            if (transform.parent == _tempParentObject.transform)
                transform.parent = landCode.landObjectsParent.transform;

            // Destroy takes effect at the end of the frame; the model has already been moved out.
            Destroy(_tempParentObject);
        }
    }

    /// <summary>
    /// Clears the flag and stops the outer sequence coroutine; it does not clear
    /// currentPlayingInGameCo.
    /// </summary>
    public void StopAnimation()
    {
        if (animating == false) return;
        animating = false;
        if (currentPlayingInGameCo != null) StopCoroutine(currentPlayingInGameCo);
    }

    /// <summary>
    /// Places the model where a key starts: at the end of the previous key when going forward, or
    /// at the end of this key when going backward.
    /// </summary>
    public void SetTransformBasedOnKeyNumber(int keyNumber,
        bool reversed = false, bool inGame = false)
    {
        // An initialTransformType of 0 lets the key continue from wherever the model is now.
        if (keyTransformConfigs[keyNumber].initialTransformType == 0) return;

        if (reversed == false)
        {
            //if we are on the first key and we want to place the object to the same position he is when we place it in the scene
            if (keyNumber == 0)
            {
                // Key 0 going forward starts at the placement pose.
                transform.localPosition = _builderCreatedModel.initialPosition;
                transform.localEulerAngles = _builderCreatedModel.initialRotation;
                transform.localScale = _builderCreatedModel.initialScale;
            }
            else if (keyTransformConfigs[keyNumber].ChangeValueType == 0)
            {
                // Relative keys accumulate: key n starts at the initial pose plus the offsets of
                // keys 0 to n-1. Example: keys with targetPos (1,0,0) and (0,2,0) put the start of
                // key 2 at the initial position plus (1,2,0). Rotations are summed as Euler
                // angles.
                var keysPositionSum = Vector3.zero;
                var keysRotationSum = Vector3.zero;
                var keysScaleSum = Vector3.zero;
                for (var i = 0; i < keyNumber; i++)
                {
                    keysPositionSum += keyTransformConfigs[i].targetPos;
                    keysRotationSum += keyTransformConfigs[i].targetRot;
                    keysScaleSum += keyTransformConfigs[i].targetScale;
                }

                transform.localPosition = _builderCreatedModel.initialPosition + keysPositionSum;
                transform.localEulerAngles = _builderCreatedModel.initialRotation + keysRotationSum;
                transform.localScale = _builderCreatedModel.initialScale + keysScaleSum;
            }
            else if (keyTransformConfigs[keyNumber].ChangeValueType == 1)
            {
                Vector3 resultPosition = Vector3.zero;
                Vector3 resultRotation = Vector3.zero;

                // In absolute mode the key values are passed through the parent's local-to-world
                // matrix and the results are written as world values.
                Matrix4x4 mx = transform.parent.localToWorldMatrix;
                // The absolute target is read in the parent's space and written as world position
                // and rotation; scale is written as a local value.
                resultPosition = mx.MultiplyPoint3x4(keyTransformConfigs[keyNumber].targetPos);
                resultRotation = (transform.parent.rotation * Quaternion.Euler(keyTransformConfigs[keyNumber].targetRot)).eulerAngles;
                transform.position = resultPosition;
                transform.eulerAngles = resultRotation;
                transform.localScale = keyTransformConfigs[keyNumber].targetScale;
            }
        }
        else
        {
            //if we are on the first key and we are previewing in reverse mode, to continue the animation we need to place the object at the end of the first key
            if (keyNumber == 0)
            {
                // Reversed key 0 starts at the end of key 0, whatever its ChangeValueType.
                transform.localPosition =
                    _builderCreatedModel.initialPosition + keyTransformConfigs[0].targetPos;
                transform.localEulerAngles =
                    _builderCreatedModel.initialRotation + keyTransformConfigs[0].targetRot;
                transform.localScale =
                    _builderCreatedModel.initialScale + keyTransformConfigs[0].targetScale;
            }
            else if (keyTransformConfigs[keyNumber].ChangeValueType == 0)
            {
                // A reversed relative key starts after its own offset, so keys 0 to n are summed
                // inclusively. Example with the offsets above: reversed key 1 starts at the
                // initial position plus (1,2,0), and its tween subtracts (0,2,0) to land on the
                // end of key 0.
                var keysPositionSum = _builderCreatedModel.initialPosition;
                var keysRotationSum = _builderCreatedModel.initialRotation;
                var keysScaleSum = _builderCreatedModel.initialScale;
                for (var i = keyNumber; i >= 0; i--)
                {
                    keysPositionSum += keyTransformConfigs[i].targetPos;
                    keysRotationSum += keyTransformConfigs[i].targetRot;
                    keysScaleSum += keyTransformConfigs[i].targetScale;
                }

                transform.localPosition = keysPositionSum;
                transform.localEulerAngles = keysRotationSum;
                transform.localScale = keysScaleSum;
            }
            else if (keyTransformConfigs[keyNumber].ChangeValueType == 1)
            {
                Vector3 resultPosition = Vector3.zero;
                Vector3 resultRotation = Vector3.zero;

                // Going backward, an absolute key starts at its own target, exactly as it does
                // going forward.
                Matrix4x4 mx = transform.parent.localToWorldMatrix;
                resultPosition = mx.MultiplyPoint3x4(keyTransformConfigs[keyNumber].targetPos);
                resultRotation = (transform.parent.rotation * Quaternion.Euler(keyTransformConfigs[keyNumber].targetRot)).eulerAngles;
                transform.position = resultPosition;
                transform.eulerAngles = resultRotation;
                transform.localScale = keyTransformConfigs[keyNumber].targetScale;
            }
        }
    }

    public void OnPlayerEnterTheLand()
    {
    }

    /// <summary>
    /// Stops the sequence and removes the follower, which lives outside this model's hierarchy.
    /// </summary>
    public void OnDestroy()
    {
        StopAnimation();

        if (followerobject != null) Destroy(followerobject);
    }

    /// <summary>
    /// Order: enable, disable, each key's start and finish events, then play.
    /// </summary>
    public List<EventComponent> MyEvents()
    {
        var myEvents = new List<EventComponent>();

        myEvents.Add(eventToEnable);
        myEvents.Add(eventToDisable);

        for (var i = 0; i < keyTransformConfigs.Count; i++)
        {
            myEvents.Add(keyTransformConfigs[i].onStartPlayingEventField);
            myEvents.Add(keyTransformConfigs[i].onFinishPlayingEventField);
        }

        myEvents.Add(eventToPlay);

        return myEvents;
    }

    /// <summary>
    /// Top-level fields end with '{', and each key is a run of '['-terminated fields closed by ']'.
    /// Field 0 is the HomeBuilder header, so LoadValuesFromStringData reads isOn from index 1, the
    /// keys from 5, autoPlay from 6 and eventToPlay from 7.
    /// </summary>
    public string ReturnValuesStringToSaveData()
    {
        var dataString = "";

        dataString += HomeBuilder.ReturnStringTypeOfComponentInformationData(this, gameObject) + "{";

        // Concatenating a bool writes "True" or "False", which bool.Parse reads back.
        dataString += isOn + "{";

        dataString += HomeBuilder.EventToString(eventToEnable) + "{";
        dataString += HomeBuilder.EventToString(eventToDisable) + "{";

        dataString += wrapMode + "{";

        for (var i = 0; i < keyTransformConfigs.Count; i++)
        {
            var ktf = keyTransformConfigs[i];

            dataString += ktf.easeTypeField + "["; //0
            dataString += ktf.easeModelField + "["; //1

            dataString += HomeBuilder.EventToString(ktf.onStartPlayingEventField) + "["; //2
            dataString += HomeBuilder.EventToString(ktf.onFinishPlayingEventField) + "["; //3

            // Invariant culture keeps a point as the decimal separator, so 0.5 is written as "0.5"
            // in any locale and is parsed back the same way.
            dataString += ktf.delay.ToString(CultureInfo.InvariantCulture) + "["; //4
            dataString += ktf.animateByTypeNumber + "["; //5

            dataString += ktf.speed.ToString(CultureInfo.InvariantCulture) + "["; //6
            dataString += ktf.time.ToString(CultureInfo.InvariantCulture) + "["; //7

            // Vectors are rounded to 6 decimals and written as "(x,y,z)" in fields 8, 9 and 10 for
            // HomeBuilder.ConvertStringToVector3.
            var posititon = HomeBuilder.RoundVector(ktf.targetPos, 6);

            var posX = posititon.x.ToString(CultureInfo.InvariantCulture);
            var posY = posititon.y.ToString(CultureInfo.InvariantCulture);
            var posZ = posititon.z.ToString(CultureInfo.InvariantCulture);

            dataString += "(" + posX + "," + posY + "," + posZ + ")[";

            var rotation = HomeBuilder.RoundVector(ktf.targetRot, 6);
            var rotX = rotation.x.ToString(CultureInfo.InvariantCulture);
            var rotY = rotation.y.ToString(CultureInfo.InvariantCulture);
            var rotZ = rotation.z.ToString(CultureInfo.InvariantCulture);

            dataString += "(" + rotX + "," + rotY + "," + rotZ + ")[";

            var scale = HomeBuilder.RoundVector(ktf.targetScale, 6);
            var scaleX = scale.x.ToString(CultureInfo.InvariantCulture);
            var scaleY = scale.y.ToString(CultureInfo.InvariantCulture);
            var scaleZ = scale.z.ToString(CultureInfo.InvariantCulture);

            dataString += "(" + scaleX + "," + scaleY + "," + scaleZ + ")[";

            dataString += ktf.initialTransformType + "["; //11
            dataString += ktf.ChangeValueType + "["; //12

            // Field 12 also ends with '[', so splitting a key on '[' leaves an empty item after
            // index 12.
            dataString += "]";
        }

        dataString += "{";

        dataString += autoPlay + "{";
        dataString += HomeBuilder.EventToString(eventToPlay) + "{";

        return dataString;
    }

    /// <summary>
    /// Indices match the '{'-separated fields written by ReturnValuesStringToSaveData. Keys are
    /// appended to any keys already in the list.
    /// </summary>
    public void LoadValuesFromStringData(string[] data)
    {
        isOn = bool.Parse(data[1]);

        eventToEnable = HomeBuilder.StringToEvent(data[2]);
        eventToDisable = HomeBuilder.StringToEvent(data[3]);

        wrapMode = int.Parse(data[4]);

        // The final ']' leaves an empty last piece, which is skipped below.
        var configData = data[5].Split(']');

        // A key that fails to parse stops the reading of the remaining keys, while keys already
        // added stay. autoPlay and eventToPlay are still read afterwards.
        try
        {
            for (var i = 0; i < configData.Length; i++)
            {
                if (configData[i] == "") continue;
                if (configData[i] == " ") continue;

                var values = configData[i].Split('[');
                var keyTransformConfig = new KeyTransformConfig();

                keyTransformConfig.easeTypeField = int.Parse(values[0]);
                keyTransformConfig.easeModelField = int.Parse(values[1]);

                keyTransformConfig.onStartPlayingEventField = HomeBuilder.StringToEvent(values[2]);
                keyTransformConfig.onFinishPlayingEventField = HomeBuilder.StringToEvent(values[3]);

                keyTransformConfig.delay = float.Parse(values[4], CultureInfo.InvariantCulture);
                keyTransformConfig.animateByTypeNumber = int.Parse(values[5]);

                keyTransformConfig.speed = float.Parse(values[6], CultureInfo.InvariantCulture);
                keyTransformConfig.time = float.Parse(values[7], CultureInfo.InvariantCulture);

                keyTransformConfig.targetPos = HomeBuilder.ConvertStringToVector3(values[8]);
                keyTransformConfig.targetRot = HomeBuilder.ConvertStringToVector3(values[9]);
                keyTransformConfig.targetScale = HomeBuilder.ConvertStringToVector3(values[10]);
                keyTransformConfig.initialTransformType =
                    int.Parse(values[11]);
                keyTransformConfig.ChangeValueType = int.Parse(values[12]);

                keyTransformConfigs.Add(keyTransformConfig);
            }
        }
        catch (Exception) { }

        autoPlay = bool.Parse(data[6]);
        eventToPlay = HomeBuilder.StringToEvent(data[7]);
    }

    public void SetInitialValuesForObject()
    {
    }

    public void LoadObjectBackToInitialValues()
    {
    }

    /// <summary>
    /// Any previous temp parent is emptied and destroyed first, so each component keeps at most
    /// one. The new one is placed at the pivot reported by DefaultComponentCode on this GameObject
    /// and takes the model's local scale and world rotation. SetParent then keeps the model's world
    /// pose while it becomes a child.
    /// </summary>
    public void CreateNewTempParentObject()
    {
        if (landCode == null)
            for (var parentTransform = transform.parent;
                parentTransform != null && landCode == null;
                parentTransform = parentTransform.parent)
                landCode = parentTransform.GetComponent<LandCode>();

        if (_tempParentObject != null)
        {
            if (transform.parent == _tempParentObject.transform)
                transform.parent = landCode.landObjectsParent.transform;

            Destroy(_tempParentObject);
        }

        _tempParentObject = new GameObject("Temp Parent");

        // Placed under landObjectsParent, the same parent the model returns to in
        // OnCompleteSequence.
        _tempParentObject.transform.parent = landCode.landObjectsParent.transform;
        _tempParentObject.transform.position =
            GetComponent<DefaultComponentCode>().ReturnCurrentPivotPosition(false, true);
        _tempParentObject.transform.localScale = transform.localScale;
        _tempParentObject.transform.eulerAngles = transform.eulerAngles;

        transform.SetParent(_tempParentObject.transform);
    }

    private GameObject _tempParentObject;

    /// <summary>
    /// Maps the saved ease index to a DOTween Ease; indices outside 0 to 35 fall back to Linear, as
    /// index 0 does.
    /// </summary>
    public Ease ReturnEaseByNumber(int number)
    {
        switch (number)
        {
            case 0:
                return Ease.Linear;
            case 1:
                return Ease.Flash;
            case 2:
                return Ease.Unset;
            case 3:
                return Ease.InBack;
            case 4:
                return Ease.OutBack;
            case 5:
                return Ease.InOutBack;
            case 6:
                return Ease.InBounce;
            case 7:
                return Ease.OutBounce;
            case 8:
                return Ease.InOutBounce;
            case 9:
                return Ease.InCirc;
            case 10:
                return Ease.OutCirc;
            case 11:
                return Ease.InOutCirc;
            case 12:
                return Ease.InCubic;
            case 13:
                return Ease.OutCubic;
            case 14:
                return Ease.InOutCubic;
            case 15:
                return Ease.InElastic;
            case 16:
                return Ease.OutElastic;
            case 17:
                return Ease.InOutElastic;
            case 18:
                return Ease.InExpo;
            case 19:
                return Ease.OutExpo;
            case 20:
                return Ease.InOutExpo;
            case 21:
                return Ease.InFlash;
            case 22:
                return Ease.OutFlash;
            case 23:
                return Ease.InOutFlash;
            case 24:
                return Ease.InQuad;
            case 25:
                return Ease.OutQuad;
            case 26:
                return Ease.InOutQuad;
            case 27:
                return Ease.InQuart;
            case 28:
                return Ease.OutQuart;
            case 29:
                return Ease.InOutQuart;
            case 30:
                return Ease.InQuint;
            case 31:
                return Ease.OutQuint;
            case 32:
                return Ease.InOutQuint;
            case 33:
                return Ease.InSine;
            case 34:
                return Ease.OutSine;
            case 35:
                return Ease.InOutSine;
            default:
                return Ease.Linear;
        }
    }

    public string ReturnMyComponentName()
    {
        // Example: with no customName and an orderName of "2", the result is the ComponentType
        // name followed by "#2".
        if (!string.IsNullOrEmpty(customName)) return customName;
        return ComponentType + "#" + orderName;
    }
}

/// <summary>
/// Settings for one keyframe, saved as one ']'-terminated group.
/// </summary>
[Serializable]
public class KeyTransformConfig
{
    public int easeTypeField;
    public int easeModelField;

    public EventComponent onStartPlayingEventField;
    public EventComponent onFinishPlayingEventField;

    public float delay;

    //type 0 => speed | type 1 => time
    public int animateByTypeNumber = 1;

    /// <summary>
    /// 0 treats the targets as offsets from the current pose; 1 treats them as absolute values in
    /// the parent's space.
    /// </summary>
    public  int ChangeValueType;

    /// <summary>
    /// speed is used when animateByTypeNumber is 0, and time in every other case.
    /// </summary>
    public float speed = 1f;
    public float time = 2f;

    /// <summary>
    /// 0 starts the key from the current pose; any other value snaps the model to the start pose
    /// computed by SetTransformBasedOnKeyNumber.
    /// </summary>
    public int initialTransformType;

    /// <summary>
    /// Offsets or absolute targets, depending on ChangeValueType; in relative mode they are summed
    /// across keys to find start poses.
    /// </summary>
    public Vector3 targetPos;
    public Vector3 targetRot;
    public Vector3 targetScale;
}
