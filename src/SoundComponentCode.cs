/*
 * Builder component that plays a sound from the configured sound categories in response to builder
 * events. Start finds the owning LandCode among the parents, removes itself if the land's limit
 * for this component type is reached, and otherwise adds an AudioSource. HandleEvent matches an
 * incoming event against the enable, disable, toggle and play slots. PlaySound loads a clip by
 * category name and 1-based selection number and keeps a clone of it. The settings are saved as a
 * '{'-separated string and loaded back by index.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundComponentCode : MonoBehaviour, IComponentCode
{
    public string customName { get; set; }
    public string orderName { get; set; }
    public string id { get; set; }
    public ComponentType ComponentType { get; set; }
    public LandCode landCode { get; set; }
    public bool isOn = true;
    public EventComponent eventToEnable;
    public EventComponent eventToDisable;
    public EventComponent eventToToggle;
    public int categoryNum;
    public int selectionNum;
    public EventComponent eventToPlay;
    public bool isLoop;
    public int volume = 100;
    public AudioSource soundPlayer;
    private AudioClip clonedClip;

    public void Start()
    {
        // Only parents are searched, not this object, and the search stops at the first LandCode
        // found.
        if (landCode == null)
        {
            Transform currentParent = transform.parent;
            while (currentParent != null && landCode == null)
            {
                landCode = currentParent.GetComponent<LandCode>();
                currentParent = currentParent.parent;
            }
        }
        // If the land is already at its limit for this type, the component unlists itself from its
        // model and destroys itself at once, so it never adds an AudioSource.
        if (landCode.HasReachedAllBiggerLimitComponentOnLand(ComponentType, this.GetComponent<BuilderCreatedModel>()))
        {
            BuilderCreatedModel bcmodel = this.GetComponent<BuilderCreatedModel>();
            if (bcmodel.attachedComponents.Contains(this))
            {
                bcmodel.attachedComponents.Remove(this);
            }
            DestroyImmediate(this);
            return;
        }
        AttachSoundPlayer();
    }
    /// <summary>
    /// Copies settings from another sound component; the events are duplicated through HomeBuilder
    /// rather than shared.
    /// </summary>
    public void ApplyDuplication(IComponentCode icomComponentCode)
    {
        SoundComponentCode source = icomComponentCode as SoundComponentCode;
        isOn = source.isOn;
        eventToEnable = HomeBuilder.DuplicateEventFromSource(source.eventToEnable);
        eventToDisable = HomeBuilder.DuplicateEventFromSource(source.eventToDisable);
        eventToToggle = HomeBuilder.DuplicateEventFromSource(source.eventToToggle);
        categoryNum = source.categoryNum;
        selectionNum = source.selectionNum;
        eventToPlay = HomeBuilder.DuplicateEventFromSource(source.eventToPlay);
        isLoop = source.isLoop;
        volume = source.volume;
    }
    private void AttachSoundPlayer()
    {
        if (soundPlayer == null)
        {
            soundPlayer = gameObject.AddComponent<AudioSource>();
        }
    }
    public void HandleEvent(EventComponent eventToRise)
    {
        // The four checks below are independent, so one event in several slots triggers each of
        // them in the order toggle, enable, disable, play.
        AttachSoundPlayer();
        //Toggle event
        if (HomeBuilder.EventIsMatch(eventToRise, eventToToggle))
        {
            isOn = !isOn;
            if (isOn)
            {
                PlaySound();
            }
            else
            {
                soundPlayer.Stop();
            }
        }

        //Enable event
        if (HomeBuilder.EventIsMatch(eventToRise, eventToEnable))
        {
            isOn = true;
        }

        //Disable event
        if (HomeBuilder.EventIsMatch(eventToRise, eventToDisable))
        {
            isOn = false;
            soundPlayer.Stop();
        }

        //Play event
        if (HomeBuilder.EventIsMatch(eventToRise, eventToPlay))
        {
            if (!isOn)
            {
                return;
            }
            PlaySound();
        }
    }
    /// <summary>
    /// With toggleStop set, a call made while a sound is playing just stops it; the preview button
    /// relies on this.
    /// </summary>
    public void PlaySound(bool toggleStop = false)
    {
        AttachSoundPlayer();
        if (toggleStop)
        {
            if (soundPlayer.isPlaying)
            {
                soundPlayer.Stop();
                return;
            }
        }
        // The clip is loaded from Resources by category name and selectionNum + 1, so selection 0
        // loads file "1"; Instantiate makes a copy that can be destroyed later.
        AudioClip ac = Instantiate(Resources.Load("HomeBuilder/Sounds/" + GameConfig.Get().soundsBuilder[categoryNum].categoryName + "/" + (selectionNum + 1).ToString()) as AudioClip);
        soundPlayer.Stop();
        soundPlayer.clip = ac;
        // The previous copy is destroyed only after the new clip has taken its place on the
        // player.
        if (clonedClip != null)
        {
            Destroy(clonedClip);
        }
        clonedClip = ac;
        soundPlayer.loop = isLoop;
        UpdateVolume();
        soundPlayer.Play();
    }
    public void UpdateVolume()
    {
        AttachSoundPlayer();
        // A volume of 50 with a settings volume of 0.8 gives 0.5 x 0.8 = 0.4.
        soundPlayer.volume = volume / 100f;
        soundPlayer.volume *= Settings.Get().soundVolume;
    }
    public void StopPlaying()
    {
        AttachSoundPlayer();
        soundPlayer.Stop();
    }
    public void OnPlayerEnterTheLand()
    {
    }
    public void OnDestroy()
    {
        Destroy(soundPlayer);
        if (clonedClip != null)
        {
            Destroy(clonedClip);
        }
    }
    public List<EventComponent> MyEvents()
    {
        return new List<EventComponent>() { eventToEnable, eventToDisable, eventToPlay, eventToToggle };
    }
    /// <summary>
    /// After the HomeBuilder header, each field is prefixed by '{' and the string ends with one
    /// more '{'; LoadValuesFromStringData reads the fields at indices 1 to 9, so the order here and
    /// there must stay in step.
    /// </summary>
    public string ReturnValuesStringToSaveData()
    {
        string Data = "";
        Data += HomeBuilder.ReturnStringTypeOfComponentInformationData(this, gameObject);
        Data += "{" + isOn;
        Data += "{" + HomeBuilder.EventToString(eventToEnable);
        Data += "{" + HomeBuilder.EventToString(eventToDisable);
        Data += "{" + categoryNum;
        Data += "{" + selectionNum;
        Data += "{" + HomeBuilder.EventToString(eventToPlay);
        Data += "{" + isLoop;
        Data += "{" + volume;
        Data += "{" + HomeBuilder.EventToString(eventToToggle);
        Data += "{";
        return Data;
    }

    public void LoadValuesFromStringData(string[] data)
    {
        // If any parse fails, loading stops silently: fields assigned before the failure keep
        // their new values and later ones keep their old values.
        try
        {
            isOn = bool.Parse(data[1]);
            eventToEnable = HomeBuilder.StringToEvent(data[2]);
            eventToDisable = HomeBuilder.StringToEvent(data[3]);
            categoryNum = int.Parse(data[4]);
            selectionNum = int.Parse(data[5]);
            eventToPlay = HomeBuilder.StringToEvent(data[6]);
            isLoop = bool.Parse(data[7]);
            volume = int.Parse(data[8]);
            eventToToggle = HomeBuilder.StringToEvent(data[9]);
        }
        catch (System.Exception) { }
    }

    public void SetInitialValuesForObject()
    {
    }
    public void LoadObjectBackToInitialValues()
    {
    }
}
