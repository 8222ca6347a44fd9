/*
 * Plays animations on the local player's Animator when land events match. A play event sets the
 * integer parameter "PlayerAnimations" to clipIndex + 1, and 0 is the value written to stop. A
 * non-looping play also starts StopAnimationWithDelay, which resets the parameter when the clip
 * ends and raises onFinishEvent. The event references, clip index and loop flag are saved as
 * "{"-separated text and read back in the same order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerAnimationComponentCode : MonoBehaviour, IComponentCode
{
    public string customName { get; set; }
    public string orderName { get; set; }
    public string id { get; set; }
    public ComponentType ComponentType { get; set; }
    public LandCode landCode { get; set; }
    private Animator animator;
    public EventComponent eventToPlay;
    public EventComponent eventToStop;
    public EventComponent onFinishEvent;
    public int clipIndex;
    public bool isLoop = true;
    private RigOnEventAnimation lastEventedAnimation;
    private int currIndex;
    private Coroutine stopCur = null;

    public void Start()
    {
        // We should set the land every where we need it because we don't know where the component will load first (LandCode will be null) 
        if (landCode == null)
        {
            landCode = LandCode.GetLandForComponents(gameObject);
        }
        // When the land's limit for this component type is reached, the component unregisters from
        // the model's list and destroys itself. The return skips the Animator lookup on the
        // destroyed component.
        if (landCode.HasReachedAllBiggerLimitComponentOnLand(ComponentType, GetComponent<BuilderCreatedModel>()))
        {
            BuilderCreatedModel buil = GetComponent<BuilderCreatedModel>();
            if (buil.attachedComponents.Contains(this))
            {
                buil.attachedComponents.Remove(this);
            }
            DestroyImmediate(this);
            return;
        }
        // The Animator is also looked up again wherever it is used if it is still null.
        animator = ReferenceManager.Instance.playerMovments.GetComponent<Animator>();
    }

    public void ApplyDuplication(IComponentCode icomComponentCode)
    {
        PlayerAnimationComponentCode componentCode = icomComponentCode as PlayerAnimationComponentCode;

        eventToPlay = HomeBuilder.DuplicateEventFromSource(componentCode.eventToPlay);
        eventToStop = HomeBuilder.DuplicateEventFromSource(componentCode.eventToStop);
        onFinishEvent = HomeBuilder.DuplicateEventFromSource(componentCode.onFinishEvent);
        clipIndex = componentCode.clipIndex;
        isLoop = componentCode.isLoop;
    }

    public void HandleEvent(EventComponent eventToRise)
    {
        if (animator == null)
        {
            animator = ReferenceManager.Instance.playerMovments.GetComponent<Animator>();
        }
        if (HomeBuilder.EventIsMatch(eventToRise, eventToPlay))
        {
            // The parameter gets clipIndex + 1 because 0 is the stop value; e.g. clipIndex 0 plays
            // with parameter 1. The two checks are independent, so one event matching both plays
            // and then stops at once.
            PlayAnimation(clipIndex + 1, isLoop);
        }
        
        if (HomeBuilder.EventIsMatch(eventToRise, eventToStop))
        {
            FastStop();
        }
    }

    public void PlayAnimation(int index, bool isLoop)
    {
        if (animator == null)
        {
            animator = ReferenceManager.Instance.playerMovments.GetComponent<Animator>();
        }
        // The index is kept in a field because PlayAnimationIE and StopAnimationWithDelay read it
        // from there.
        currIndex = index;
        StartCoroutine(PlayAnimationIE(isLoop));
    }

    public IEnumerator PlayAnimationIE(bool _loop)
    {
        // If another animation is running, its pending delayed stop is cancelled and the parameter
        // is reset with the "fastidle" trigger. One frame then passes before the new index is set.
        if (animator.GetInteger("PlayerAnimations") != 0)
        {
            if (stopCur != null)
            {
                StopCoroutine(stopCur);
            }
            animator.SetInteger("PlayerAnimations",0);
            animator.SetTrigger("fastidle");
            yield return null;
        }
        animator.SetInteger("PlayerAnimations",currIndex);
        if (!_loop)
        {
            stopCur = StartCoroutine(StopAnimationWithDelay());
        }
        yield return null;
    }

    public IEnumerator StopAnimationWithDelay()
    {
        // The starting index is captured so that a later play with a different index is not reset
        // by this older stop.
        int myinitialIndex = currIndex;
        // 0.1 second for trasitionsaving
        yield return new WaitForSeconds(1);
        // If the Animator is missing or has no current clip, the coroutine ends without resetting
        // or raising onFinishEvent.
        if (animator == null || animator.GetCurrentAnimatorClipInfo(0).Length == 0)
        {
            yield break;
        }
        float animationLenght = animator.GetCurrentAnimatorClipInfo(0)[0].clip.length;
        // The total wait is about the clip length minus 0.1 s: for a 3 s clip, 1 s and then 3 - 1
        // - 0.1 = 1.9 s.
        yield return new WaitForSeconds(animationLenght - 1 - 0.1f);
        if (animator.GetInteger("PlayerAnimations") == myinitialIndex)
        {
            animator.SetInteger("PlayerAnimations",0);
            // onFinishEvent is queued on the land only when it is valid and the component is still
            // set not to loop.
            if (HomeBuilder.EventIsValied(onFinishEvent) && !isLoop)
            {
                landCode.AddNewEventToList(onFinishEvent);
            }
        }
    }

    public void FastStop()
    {
        // Cancels every coroutine on this component, including any pending delayed stop, so
        // onFinishEvent is not raised after a fast stop.
        StopAllCoroutines();
        if (animator == null)
        {
            animator = ReferenceManager.Instance.playerMovments.GetComponent<Animator>();
        }
        
        // Without a current clip on layer 0 the parameter is left unchanged.
        if (animator == null || animator.GetCurrentAnimatorClipInfo(0).Length == 0)
        {
            return;
        }
        animator.SetInteger("PlayerAnimations",0);
    }


    public void OnPlayerEnterTheLand()
    {
    }

    public void OnDestroy()
    {
    }

    public List<EventComponent> MyEvents()
    {
        // Entries may be null when an event field is unset.
        return new List<EventComponent>() { eventToPlay, eventToStop,onFinishEvent };
    }


    public string ReturnValuesStringToSaveData()
    {
        // Each value is followed by "{". LoadValuesFromStringData reads them back from data[1] to
        // data[5]; data[0] is not read there.
        return "" + HomeBuilder.ReturnStringTypeOfComponentInformationData(this,gameObject) + "{"
               + HomeBuilder.EventToString(eventToPlay) + "{"
               + HomeBuilder.EventToString(eventToStop) + "{"
               + HomeBuilder.EventToString(onFinishEvent) + "{"
               + clipIndex.ToString() + "{"
               + isLoop.ToString() + "{";
    }

    public void LoadValuesFromStringData(string[] data)
    {
        eventToPlay = HomeBuilder.StringToEvent(data[1]);
        eventToStop = HomeBuilder.StringToEvent(data[2]);
        onFinishEvent = HomeBuilder.StringToEvent(data[3]);
        // Int32.Parse and bool.Parse throw on malformed text. isLoop is saved as "True" or
        // "False", which bool.Parse accepts.
        clipIndex = Int32.Parse(data[4]);
        isLoop = bool.Parse(data[5]);
    }

    public void SetInitialValuesForObject()
    {
    }

    public void LoadObjectBackToInitialValues()
    {
    }
}
