/*
 * Plays a chosen music clip on an AudioSource in response to builder events, and saves and
 * restores its settings as a delimited string. Start drops the component if its land already holds
 * the allowed number of this component type. Otherwise it adds an AudioSource, which each playback
 * method also adds lazily. HandleEvent maps raised events to enable, disable, toggle and play.
 * PlaySound loads a fresh copy of the chosen clip and destroys the previous copy. The volume field
 * is a percentage that is scaled by the global music volume setting.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MusicComponentCode : MonoBehaviour, IComponentCode
{
    public bool isOn = true;
    public EventComponent eventToEnable;
    public EventComponent eventToDisable;
    public EventComponent eventToToggle;
    public int categoryNum = 0;
    public int selectionNum = 0;

    public EventComponent eventToPlay;
    public bool isLoop = true;
    public int volume = 20;
    public bool autoPlay = false;

    public AudioSource soundPlayer;
    /// <summary>
    /// Copy of the loaded clip that this component currently holds; PlaySound and OnDestroy destroy
    /// it, so repeated playback leaves at most one copy held here.
    /// </summary>
    private AudioClip clonedClip;

    public string customName { get; set; }
    public string orderName { get; set; }
    public string id { get; set; }
    public ComponentType ComponentType { get; set; }
    public LandCode landCode { get; set; }


    public void Start()
    {
        // The land is looked up lazily when it was not assigned beforehand, because the limit
        // check below needs it.
        if (landCode == null)
        {
            landCode = LandCode.GetLandForComponents(gameObject);
        }
        // When the land's limit for this component type is already reached, the component
        // unregisters itself from the model's list, is destroyed at once, and returns before any
        // AudioSource is added.
        if (landCode.HasReachedAllBiggerLimitComponentOnLand(this.ComponentType, GetComponent<BuilderCreatedModel>()))
        {
            BuilderCreatedModel builderCreatedModel = GetComponent<BuilderCreatedModel>();
            if (builderCreatedModel.attachedComponents.Contains(this))
            {
                builderCreatedModel.attachedComponents.Remove(this);
            }
            DestroyImmediate(this);
            return;
        }
        AttachSoundPlayer();
    }


    public void ApplyDuplication(IComponentCode icomComponentCode)
    {
        // Events are assigned through DuplicateEventFromSource, and plain values are copied
        // directly. A source of another type makes mss null, so the first read throws.
        MusicComponentCode mss = icomComponentCode as MusicComponentCode;

        this.isOn = mss.isOn;

        this.eventToEnable = HomeBuilder.DuplicateEventFromSource(mss.eventToEnable);

        this.eventToDisable = HomeBuilder.DuplicateEventFromSource(mss.eventToDisable);

        this.eventToToggle = HomeBuilder.DuplicateEventFromSource(mss.eventToToggle);

        this.categoryNum = mss.categoryNum;
        this.selectionNum = mss.selectionNum;

        this.eventToPlay = HomeBuilder.DuplicateEventFromSource(mss.eventToPlay);
        this.isLoop = mss.isLoop;
        this.volume = mss.volume;
        this.autoPlay = mss.autoPlay;
    }





    private void AttachSoundPlayer()
    {
        // Adds an AudioSource only when none is held, so repeated calls reuse the same one.
        if (soundPlayer == null)
        {
            soundPlayer = gameObject.AddComponent<AudioSource>();
        }
    }
    public void HandleEvent(EventComponent eventToRise)
    {
        AttachSoundPlayer();
        // Each check is independent, so an event that matches several slots runs them in this
        // order: toggle, enable, disable, then play.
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
        if (HomeBuilder.EventIsMatch(eventToRise, eventToEnable))
        {
            isOn = true;
        }
        if (HomeBuilder.EventIsMatch(eventToRise, eventToDisable))
        {
            isOn = false;
            soundPlayer.Stop();
        }
        if (HomeBuilder.EventIsMatch(eventToRise, eventToPlay))
        {
            // Play requests are ignored while the component is switched off.
            if (!isOn)
            {
                return;
            }
            PlaySound();
        }
    }


    public void PlaySound(bool toggleStop = false)
    {
        AttachSoundPlayer();
        // With toggleStop set, a call made while audio is playing only stops it, so a preview
        // button acts as play/stop.
        if (toggleStop && soundPlayer.isPlaying)
        {
            soundPlayer.Stop();
            return;
        }
        // The resource path combines the category name with the selection index. For example,
        // category index 1 with selection 3 loads the entry named 3 under
        // musicBuilderConfigs[1].categoryName.
        AudioClip soundClip = Instantiate(Resources.Load("HomeBuilder/Music/" + GameConfig.Get().musicBuilderConfigs[categoryNum].categoryName + "/" + selectionNum.ToString()) as AudioClip);

        soundPlayer.Stop();
        soundPlayer.clip = soundClip;
        // The previous copy is destroyed only after the new clip has been assigned, so the source
        // is not left pointing at a destroyed clip.
        if (clonedClip != null)
        {
            Destroy(clonedClip);
        }
        clonedClip = soundClip;
        soundPlayer.loop = isLoop;
        UpdateVolume();
        soundPlayer.Play();
    }
    public void UpdateVolume()
    {
        AttachSoundPlayer();
        // Example: volume 20 gives 0.2, and with a settings music volume of 0.5 the final level is
        // 0.1.
        soundPlayer.volume = ((float)volume / 100f);
        //volume is updted with Settings volume
        soundPlayer.volume *= Settings.Get().musicVolume;
    }
    public void StopPlaying()
    {
        AttachSoundPlayer();
        soundPlayer.Stop();
    }
    public void OnPlayerEnterTheLand()
    {
        // Auto-play on entering the land requires both autoPlay and isOn.
        if (autoPlay && isOn)
        {
            PlaySound();
        }
    }
    public void OnDestroy()
    {
        // Removes the AudioSource held in soundPlayer and the clip copy this component created.
        if (soundPlayer)
        {
            Destroy(soundPlayer);
        }
        if (clonedClip != null)
        {
            Destroy(clonedClip);
        }
    }

    public List<EventComponent> MyEvents()
    {
        // The list is returned in the order enable, disable, play, toggle; unset slots appear as
        // null entries.
        return new List<EventComponent> { eventToEnable, eventToDisable, eventToPlay, eventToToggle };
    }

    public string ReturnValuesStringToSaveData()
    {
        // After the component information, each field is prefixed by '{' and written in the order
        // in which LoadValuesFromStringData reads indices 1 to 10.
        return HomeBuilder.ReturnStringTypeOfComponentInformationData(this, gameObject)
            + "{" + isOn
            + "{" + HomeBuilder.EventToString(eventToEnable)
            + "{" + HomeBuilder.EventToString(eventToDisable)


            + "{" + categoryNum
            + "{" + selectionNum


            + "{" + HomeBuilder.EventToString(eventToPlay)
            + "{" + isLoop
            + "{" + volume.ToString()
            
            + "{" + autoPlay
            
            + "{" + HomeBuilder.EventToString(eventToToggle)+"{";
            

    }

    public void LoadValuesFromStringData(string[] data)
    {
        // Any parse or index failure is swallowed. Fields assigned before the failure keep their
        // new values, and the rest keep their old ones.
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
            // Data with nine or fewer entries keeps the current autoPlay and eventToToggle. With
            // exactly ten, autoPlay is read, the read at index 10 throws, and eventToToggle stays
            // unchanged.
            if (data.Length > 9)
            {
                autoPlay = bool.Parse(data[9]);
                eventToToggle = HomeBuilder.StringToEvent(data[10]);
            }
            
        }
        catch (Exception)
        { 
        }
    }

    public void SetInitialValuesForObject()
    {
    }

    public void LoadObjectBackToInitialValues()
    {
    }
}
