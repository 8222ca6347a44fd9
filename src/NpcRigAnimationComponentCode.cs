/*
 * Drives an NPC's Animator from a default idle clip plus a list of event-triggered clips, and
 * saves and restores that setup as a bracket-delimited string. HandleEvent checks an incoming
 * event against resetToDefaultEvent and each entry's eventToEnable. A matching entry starts
 * PlayAnimationIE, which waits until the sibling NpcMeshComponentCode reports its avatar loaded
 * and then calls PlayShotAnimation. FixedUpdate then polls the layer-0 state's normalized time.
 * When a clip finishes, it raises the entry's end event, returns to the default idle, or restarts
 * a loop. Every clip change goes through AttachAndGenerateAnimatorController, and the fields
 * waitAmount, isPausedAtEnd, playingLoop and lastEventedAnimation carry state between these calls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NpcRigAnimationComponentCode : MonoBehaviour, IComponentCode
{

    public string customName { get; set; }
    public string orderName { get; set; }

    /// <summary>
    /// Index into category 0 of GameConfig's idle animations; every return to the default clip uses
    /// ReturnIdleAnimation(0, this).
    /// </summary>
    public int selectedDefaultAnimationIndex;
    public List<RigOnEventAnimation> rigOnEventAnimations = new List<RigOnEventAnimation>();
    private Animator animator;

    public string id { get; set; }
    public ComponentType ComponentType { get; set; }
    public LandCode landCode { get; set; }

    public EventComponent resetToDefaultEvent;
    /// <summary>
    /// True while FixedUpdate should restart the current event clip when it ends; the reset event
    /// clears it.
    /// </summary>
    public bool playingLoop;

    /// <summary>
    /// Entry whose clip is playing; while non-null, FixedUpdate handles that clip's end, and
    /// clearing it makes the end event fire only once.
    /// </summary>
    private RigOnEventAnimation lastEventedAnimation;
    private bool playingDefaultAnimation = false;
    /// <summary>
    /// When true, a finished clip is left as it is instead of swapping back to idle;
    /// PlayShotAnimation sets it to !resetToDefault and forces it false whenever Builder.Instance
    /// exists.
    /// </summary>
    private bool isPausedAtEnd;
    /// <summary>
    /// FixedUpdate steps to skip before normalizedTime is checked; each clip change sets it to 3,
    /// so the end-of-clip check does not run on the steps right after Play.
    /// </summary>
    private int waitAmount;
    public void Start()
    {
        if (landCode == null)
        {
            landCode = LandCode.GetLandForComponents(this.gameObject);
        }

        // A model over the land's component limit loses this component at once.
        if (landCode.HasReachedAllBiggerLimitComponentOnLand(this.ComponentType, GetComponent<BuilderCreatedModel>()))
        {
            // The component is taken out of the model's attachedComponents before
            // DestroyImmediate, so the model's list does not keep a destroyed entry.
            var buildMod = GetComponent<BuilderCreatedModel>();
            if (buildMod.attachedComponents.Contains(this))
            {
                buildMod.attachedComponents.Remove(this);
            }
            DestroyImmediate(this);
            return;
        }

        // On this first call animator is still null, so it only caches the Animator and returns;
        // the idle is attached by a later call, such as the one at the end of
        // LoadValuesFromStringData.
        UpdateDefaultAnimation();

    }

    public void ApplyDuplication(IComponentCode icomComponentCode)
    {
        // Cast with as: a source of another type gives null, and the next line throws.
        var targetNpcRig = icomComponentCode as NpcRigAnimationComponentCode;

        this.selectedDefaultAnimationIndex = targetNpcRig.selectedDefaultAnimationIndex;
        this.playingLoop = targetNpcRig.playingLoop;
        // Events go through DuplicateEventFromSource instead of being assigned, so the copy and
        // the source do not hold the same event objects.
        this.resetToDefaultEvent = HomeBuilder.DuplicateEventFromSource(targetNpcRig.resetToDefaultEvent);

        for (int i = 0; i < targetNpcRig.rigOnEventAnimations.Count; i++)
        {
            // A fresh entry per source entry keeps the two components from editing shared entries;
            // new entries are appended to any already in this list.
            var updatedRigOnEventAnimation = new RigOnEventAnimation();

            var originalRigOnEventAnimation = targetNpcRig.rigOnEventAnimations[i];

            updatedRigOnEventAnimation.category = originalRigOnEventAnimation.category;
            updatedRigOnEventAnimation.index = originalRigOnEventAnimation.index;
            updatedRigOnEventAnimation.isLoop = originalRigOnEventAnimation.isLoop;
            updatedRigOnEventAnimation.eventToEnable = HomeBuilder.DuplicateEventFromSource(originalRigOnEventAnimation.eventToEnable);
            updatedRigOnEventAnimation.onAnimationEndEvent = HomeBuilder.DuplicateEventFromSource(originalRigOnEventAnimation.onAnimationEndEvent);
            updatedRigOnEventAnimation.resetToDefaultAtEnd = originalRigOnEventAnimation.resetToDefaultAtEnd;
            this.rigOnEventAnimations.Add(updatedRigOnEventAnimation);
        }

    }

    public void HandleEvent(EventComponent eventToRise)
    {
        if (landCode == null)
        {
            landCode = LandCode.GetLandForComponents(this.gameObject);
        }

        // Events that arrive before the Animator is cached are ignored.
        if (animator == null)
        {
            return;
        }

        if (HomeBuilder.EventIsMatch(eventToRise, this.resetToDefaultEvent))
        {
            playingLoop = false;
            AttachAndGenerateAnimatorController(GameConfig.Get().ReturnIdleAnimation(0, selectedDefaultAnimationIndex), animator, true);
            if (lastEventedAnimation != null)
            {
                // Raises the end event of the interrupted clip, looping or not, and clears the
                // entry so FixedUpdate does not raise it again.
                landCode.AddNewEventToList(lastEventedAnimation.onAnimationEndEvent);
                lastEventedAnimation = null;
            }
        }

        // Every matching entry starts its own coroutine. StartCoroutine runs to the first yield,
        // so with the avatar already loaded the clip starts at once, and the last match wins.
        for (int i = 0; i < rigOnEventAnimations.Count; i++)
        {
            if (HomeBuilder.EventIsMatch(eventToRise, rigOnEventAnimations[i].eventToEnable))
            {
                StartCoroutine(PlayAnimationIE(rigOnEventAnimations[i]));
            }
        }
    }

    IEnumerator PlayAnimationIE(RigOnEventAnimation rigOnEventAnimations)
    {
        NpcMeshComponentCode npcMeshComponentCode = GetComponent<NpcMeshComponentCode>();
        // Nothing plays unless an NpcMeshComponentCode sits on the same object.
        if (npcMeshComponentCode == null)
        {
            yield break;
        }

        // Polls once per frame with no timeout until the avatar is loaded.
        while (npcMeshComponentCode.avatarLoaded == false)
        {
            yield return null;
        }

        lastEventedAnimation = rigOnEventAnimations;
        this.PlayShotAnimation(rigOnEventAnimations.category, rigOnEventAnimations.index, rigOnEventAnimations.isLoop,rigOnEventAnimations.resetToDefaultAtEnd);
    }

    public void PlayShotAnimation(int category, int index, bool isLoop, bool resetToDefault = false)
    {
        if (animator == null)
        {
            animator = GetComponent<Animator>();
        }

        if (animator == null)
        {
            return;
        }

        waitAmount = 3;
        // Example: resetToDefault false and no Builder gives isPausedAtEnd true, so a finished
        // clip is not replaced by idle.
        isPausedAtEnd = !resetToDefault;
        if(Builder.Instance != null)
        {
            isPausedAtEnd = false;
        }
        playingLoop = isLoop;
        AttachAndGenerateAnimatorController(GameConfig.Get().ReturnIdleAnimation(category,index), animator, isLoop);
    }
    public void UpdateDefaultAnimation()
    {
        if (animator == null)
        {
            animator = GetComponent<Animator>();
            return;
        }

        playingDefaultAnimation = true;
        if (animator.runtimeAnimatorController != null)
        {
            // Unity's overloaded == treats a destroyed object as null, so the attach below falls
            // back to ReferenceManager's base controller.
            DestroyImmediate(animator.runtimeAnimatorController);
        }
        AttachAndGenerateAnimatorController(GameConfig.Get().ReturnIdleAnimation(0, selectedDefaultAnimationIndex), animator, true);
    }

    public void OnPlayerEnterTheLand()
    {
    }

    public void OnDestroy()
    {

    }

    /// <summary>
    /// Lists two events per entry, eventToEnable then onAnimationEndEvent; resetToDefaultEvent is
    /// not included.
    /// </summary>
    public List<EventComponent> MyEvents()
    {
        var returningList = new List<EventComponent>();
        for (int i = 0; i < rigOnEventAnimations.Count; i++)
        {
            returningList.Add(rigOnEventAnimations[i].eventToEnable);
            returningList.Add(rigOnEventAnimations[i].onAnimationEndEvent);
        }
        return returningList;
    }

    public string ReturnValuesStringToSaveData()
    {
        /////////////////////////////you must add one level of bracket deep here before adding any veriable flow down
        string mainReturnData = "";

        // Example with default index 2, one entry (category 1, index 4, not looping, events E1 and
        // E2, reset on) and reset event R: header + "{2{1[4[False[E1[E2[True[]{R{".
        mainReturnData = mainReturnData + HomeBuilder.ReturnStringTypeOfComponentInformationData(this, this.gameObject) + "{";

        mainReturnData = mainReturnData + this.selectedDefaultAnimationIndex.ToString() + "{";

        for (int i = 0; i < rigOnEventAnimations.Count; i++)
        {
            mainReturnData = mainReturnData + this.rigOnEventAnimations[i].category.ToString() + "[";
            mainReturnData = mainReturnData + this.rigOnEventAnimations[i].index.ToString() + "[";
            mainReturnData = mainReturnData + this.rigOnEventAnimations[i].isLoop.ToString() + "[";
            mainReturnData = mainReturnData + HomeBuilder.EventToString(rigOnEventAnimations[i].eventToEnable) + "[";
            mainReturnData = mainReturnData + HomeBuilder.EventToString(rigOnEventAnimations[i].onAnimationEndEvent) + "[";
            mainReturnData = mainReturnData + rigOnEventAnimations[i].resetToDefaultAtEnd.ToString() + "[";
            // Every field ends with '[' and every entry ends with ']', so the loader splits
            // entries on ']' and fields on '['.
            mainReturnData += "]";
        }

        mainReturnData += "{";///close for lists
        mainReturnData = mainReturnData + HomeBuilder.EventToString(resetToDefaultEvent) + "{";
        return mainReturnData;
    }
    public void LoadValuesFromStringData(string[] data)
    {
        // Expects data already split, with the default index at 1, the entry list at 2 and the
        // reset event at 3, in the section order written by ReturnValuesStringToSaveData.
        selectedDefaultAnimationIndex = int.Parse(data[1]);

        {
            string[] alldat = data[2].Split(']');
            for (int i = 0; i < alldat.Length; i++)
            {
                // Splitting "a]b]" on ']' leaves a trailing empty piece, and an empty list gives
                // only "". Both are skipped here.
                if (alldat[i] == "" || alldat[i] == " ")
                {

                }
                else
                {
                    string[] info = alldat[i].Split('[');

                    var reac = new RigOnEventAnimation();
                    // int.Parse and bool.Parse throw on malformed fields; bool.Parse reads the
                    // "True"/"False" written by bool.ToString.
                    reac.category = int.Parse(info[0]);
                    reac.index = int.Parse(info[1]);
                    reac.isLoop = bool.Parse(info[2]);
                    reac.eventToEnable = HomeBuilder.StringToEvent(info[3]);
                    reac.onAnimationEndEvent = HomeBuilder.StringToEvent(info[4]);
                    reac.resetToDefaultAtEnd = bool.Parse(info[5]);

                    this.rigOnEventAnimations.Add(reac);
                }

            }
        }

        this.resetToDefaultEvent = HomeBuilder.StringToEvent(data[3]);
        UpdateDefaultAnimation();
    }

    void FixedUpdate()
    {
        // Counts down the skip set by the last clip change; nothing else runs until it reaches 0.
        if (waitAmount > 0)
        {
            waitAmount--;
            return;
        }

        if (animator == null)
        {
            animator = GetComponent<Animator>();
            return;
        }

        var normalizedTime = animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
        // Below 1 the state is still in its first play-through; with Play(..., 0) at every clip
        // change, reaching 1 means the clip has completed once.
        if ((normalizedTime < 1)) { return; }

        // With no event entry, the clip is the default idle or a direct PlayShotAnimation call
        // such as a preview, and it is restarted as idle unless paused at its end.
        if (lastEventedAnimation == null)
        {
            if (isPausedAtEnd == false)
            {
                waitAmount = 3;
                AttachAndGenerateAnimatorController(GameConfig.Get().ReturnIdleAnimation(0, selectedDefaultAnimationIndex), animator, true);
            }

            return;
        }

        // Takes the end branch for non-looping clips, or for any clip while this land is being
        // built on, so loops stop during building.
        if (playingLoop == false || (InGamePermissionManager.Instance.IsBuildingOnLand && HomeBuilder.Instance.currentBuildingLand == landCode))
        {
            // The end event is raised only outside build mode.
            if (InGamePermissionManager.Instance.IsBuildingOnLand == false)
            {
                landCode.AddNewEventToList(lastEventedAnimation.onAnimationEndEvent);
            }

            if (lastEventedAnimation.resetToDefaultAtEnd || (InGamePermissionManager.Instance.IsBuildingOnLand && HomeBuilder.Instance.currentBuildingLand == landCode))
            {
                if (isPausedAtEnd == false)
                {
                    AttachAndGenerateAnimatorController(GameConfig.Get().ReturnIdleAnimation(0, selectedDefaultAnimationIndex), animator, true);
                }
            }

            // Cleared so the end is handled only once.
            lastEventedAnimation = null;
            return;
        }

        if(playingLoop)
        {
            // A looping entry re-attaches its own clip, which restarts it from time 0.
            AttachAndGenerateAnimatorController(GameConfig.Get().ReturnIdleAnimation(lastEventedAnimation.category, lastEventedAnimation.index), animator, playingLoop);
        }
    }

    public static void AttachAndGenerateAnimatorController(AnimationClip clip, Animator animator,bool isLoop)
    {
        // An existing override is unwrapped to its base controller, so each new override wraps the
        // base instead of the previous override.
        var overrideAnimatorController = animator.runtimeAnimatorController;
        var previousOverride = overrideAnimatorController as AnimatorOverrideController;
        if (previousOverride != null)
        {
            overrideAnimatorController = previousOverride.runtimeAnimatorController;
        }

        if(overrideAnimatorController == null)
        {
            overrideAnimatorController = ReferenceManager.Instance.animatorController;
            animator.runtimeAnimatorController = overrideAnimatorController;
        }

        var overridController = new AnimatorOverrideController(overrideAnimatorController);
        // Only the clip in the base controller's "Idle 2" slot is replaced; the other clips keep
        // their base assignments.
        overridController["Idle 2"] = clip;
        animator.runtimeAnimatorController = overridController;
        if (previousOverride != null)
        {
            // The replaced override is destroyed after the new one is assigned, so overrides don't
            // pile up across clip changes.
            Destroy(previousOverride);
        }
        // Restarts the "Idle" state at time 0, which FixedUpdate's normalizedTime check relies on.
        animator.Play("Idle", 0, 0);
    }

    public void SetInitialValuesForObject()
    {
    }

    public void LoadObjectBackToInitialValues()
    {
    }
}

/// <summary>
/// One event-triggered clip; category and index select it through
/// GameConfig.ReturnIdleAnimation(category, index).
/// </summary>
[System.Serializable]
public class RigOnEventAnimation
{
    public EventComponent eventToEnable;
    public int category;
    public int index;
    public bool isLoop;
    public bool resetToDefaultAtEnd;
    public EventComponent onAnimationEndEvent;
}
