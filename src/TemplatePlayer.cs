/*
 * Turns a template name and its serialized settings string into an on-screen animation.
 * PlayTemplate picks a coroutine by name, and each coroutine first resolves the target land: the
 * land being built on while building, otherwise the land the player entered. If there is no land,
 * the coroutine quits. It then reads the seven '>'-separated sections that TemplateOnUiRefs
 * writes, taking each value from a fixed position, so each template's editor widgets must be
 * ordered as these coroutines expect. Start, progress and finish events are queued on the land at
 * the matching stages, and the Eclipse and Appear From Top coroutines destroy this object when
 * done.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Lovatto.Countdown;
using Michsky.UI.MTP;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TemplatePlayer : MonoBehaviour
{
    public GameObject[] objects;
    /// <summary>
    /// Used by TextApearTopIE: index 0 is the entry animation and index 1 the exit animation.
    /// </summary>
    public AnimationClip[] animationClips;
    /// <summary>
    /// TitleIE fills these in order alongside the StyleManager text items; TextApearTopIE uses only
    /// index 0.
    /// </summary>
    public TMP_Text[] texts;
    /// <summary>
    /// EclipseIE uses only images[0], as the circle that fills and empties.
    /// </summary>
    public Image[] images;
    /// <summary>
    /// A name not listed here starts no coroutine, so nothing plays. All eight countdown names
    /// share one coroutine, and so do all twenty title names.
    /// </summary>
    public void PlayTemplate(string templateName, string data)
    {
        switch (templateName)
        {
            case "Eclipse":
                StartCoroutine(EclipseIE(data));
                break;

            case "Countdown 1":
            case "Countdown 2":
            case "Countdown 3":
            case "Countdown 4":
            case "Countdown 5":
            case "Countdown 6":
            case "Countdown 7":
            case "Countdown 8":
                StartCoroutine(Countdown(data));
                break;

            case "Title 1":
            case "Title 2":
            case "Title 3":
            case "Title 4":
            case "Title 5":
            case "Title 6":
            case "Title 7":
            case "Title 8":
            case "Title 9":
            case "Title 10":
            case "Title 11":
            case "Title 12":
            case "Title 13":
            case "Title 14":
            case "Title 15":
            case "Title 16":
            case "Title 17":
            case "Title 18":
            case "Title 19":
            case "Title 20":
                StartCoroutine(TitleIE(data));
                break;

            case "Appear From Top":
                StartCoroutine(TextApearTopIE(data));
                break;
        }
    }
    /// <summary>
    /// Ends at once unless a StyleManager is on this object. Floats are read as speed, display
    /// time, size, x and y, and the events as start, progress and finish at indices 0 to 2.
    /// </summary>
    public IEnumerator TitleIE(string data)
    {
        StyleManager titleToApear = GetComponent<StyleManager>();
        if (titleToApear == null)
        {
            yield break;
        }
        LandCode landCode = ReferenceManager.Instance.mainPlayerEnteredLand;
        if (InGamePermissionManager.Instance.IsBuildingOnLand)
        {
            landCode = HomeBuilder.Instance.currentBuildingLand;
        }
        if (landCode == null)
        {
            yield break;
        }
        List<Color> colorsList = new List<Color>();
        List<string> textsList = new List<string>();
        float animateSpeed;
        float displayDuration;
        float size = 1;
        Vector3 position = Vector3.zero;
        EventComponent startEvent, progressEvent, finishEvent;
        string[] mainSplit = data.Split('>');
        // for adding back subtitles
        string[] subTitles = mainSplit[0].Split('<');
        for (int i = 0; i < subTitles.Length; i++)
        {
            // Blank subtitles are dropped rather than kept as gaps, so textsList holds only the
            // filled entries, and textItems[i] takes the i-th filled entry, not the i-th field.
            if (subTitles[i] != "" && subTitles[i] != " ")
            {
                textsList.Add(subTitles[i]);
            }
        }
        // for adding back floats
        string[] forFloats = mainSplit[1].Split('<');
        animateSpeed = float.Parse(forFloats[0], CultureInfo.InvariantCulture);
        displayDuration = float.Parse(forFloats[1], CultureInfo.InvariantCulture);
        size = float.Parse(forFloats[2], CultureInfo.InvariantCulture);
        position.x = float.Parse(forFloats[3], CultureInfo.InvariantCulture);
        position.y = float.Parse(forFloats[4], CultureInfo.InvariantCulture);

        // for adding back ints
        string[] forInts = mainSplit[2].Split('<');
        // for adding back booleans
        string[] forBooleans = mainSplit[3].Split('<');
        // for adding back drop down selections
        string[] forSelections = mainSplit[4].Split('<');
        // for adding back colors
        string[] forColors = mainSplit[5].Split('<');
        for (int i = 0; i < forColors.Length; i++)
        {
            if (forColors[i] != "" && forColors[i] != " ")
            {
                colorsList.Add(HomeBuilder.ConvertStringToColor(forColors[i]));
            }
        }
        // for adding back events
        string[] forEvents = mainSplit[6].Split('<');
        startEvent = HomeBuilder.SimpleStringToEvent(forEvents[0]);
        progressEvent = HomeBuilder.SimpleStringToEvent(forEvents[1]);
        finishEvent = HomeBuilder.SimpleStringToEvent(forEvents[2]);

        titleToApear.customContent = true;
        titleToApear.forceUpdate = true;
        // The first three colors go to the first three image items. Text colors start at index 3,
        // so with two text items they use colorsList[3] and colorsList[4].
        for (int i = 0; i < titleToApear.imageItems.Count; i++)
        {
            if (i <= 2)
            {
                titleToApear.imageItems[i].imageColor = colorsList[i];
                titleToApear.imageItems[i].UpdateAll();
            }
        }
        for (int i = 0; i < titleToApear.textItems.Count; i++)
        {
            titleToApear.textItems[i].text = textsList[i];
            titleToApear.textItems[i].textColor = colorsList[i + 3];
            titleToApear.textItems[i].UpdateAll();
        }

        // The plain TMP texts reuse the same text and color indices as the StyleManager text
        // items, so both show the same values.
        if (texts.Length != 0)
        {
            for (int i = 0; i < texts.Length; i++)
            {
                texts[i].text = textsList[i];
                texts[i].color = colorsList[i + 3];
            }
        }
        titleToApear.onStartEvent = startEvent;
        titleToApear.onShowEvent = progressEvent;
        titleToApear.onDisableEvent = finishEvent;
        // Scale is uniform. Position values are multiplied by 10 before Translate, so an x of 1.5
        // moves the object 15 units, relative to where it already is, in its local space.
        transform.localScale = new Vector3(size, size, size);
        position *= 10f;
        transform.Translate(position);
        titleToApear.showFor = displayDuration;
        titleToApear.animationSpeed = animateSpeed;
        titleToApear.scale = size;
        titleToApear.Play(landCode);

        yield break;
    }
    /// <summary>
    /// Floats are read as display time, minutes, tick interval and size. The first two are cast to
    /// int, which drops fractions, so 2.9 minutes becomes 2. Only the start event (index 0) and
    /// final event (index 2) are passed on, together with the land.
    /// </summary>
    public IEnumerator Countdown(string data)
    {
        LandCode landCode = ReferenceManager.Instance.mainPlayerEnteredLand;
        if (InGamePermissionManager.Instance.IsBuildingOnLand)
        {
            landCode = HomeBuilder.Instance.currentBuildingLand;
        }
        if (landCode == null)
        {
            yield break;
        }
        float showFor = 3;
        float minutesCountdown = 0;
        float tickInterval = 1;
        float size = 1;
        string[] mainSplit = data.Split('>');
        // for adding back subtitles
        string[] subTitles = mainSplit[0].Split('<');
        // for adding back floats
        string[] forFloats = mainSplit[1].Split('<');
        showFor = float.Parse(forFloats[0], CultureInfo.InvariantCulture);
        minutesCountdown = float.Parse(forFloats[1], CultureInfo.InvariantCulture);
        tickInterval = float.Parse(forFloats[2], CultureInfo.InvariantCulture);
        size = float.Parse(forFloats[3], CultureInfo.InvariantCulture);
        // for adding back ints
        string[] forInts = mainSplit[2].Split('<');
        // for adding back booleans
        string[] forBooleans = mainSplit[3].Split('<');
        // for adding back drop down selections
        string[] forSelections = mainSplit[4].Split('<');
        // for adding back colors
        string[] forColors = mainSplit[5].Split('<');
        // for adding back events
        string[] forEvents = mainSplit[6].Split('<');
        EventComponent startEvent = HomeBuilder.SimpleStringToEvent(forEvents[0]);
        EventComponent finalEvent = HomeBuilder.SimpleStringToEvent(forEvents[2]);

        transform.localScale = new Vector3(size, size, size);
        GetComponent<bl_Countdown>().StartDo((int)showFor, (int)minutesCountdown, tickInterval, landCode, startEvent, finalEvent);

        yield return null;
    }
    /// <summary>
    /// Reads animation speed and display time from the floats, the clockwise flag from the
    /// booleans, fill method and fill origin from the selections, and the circle color from the
    /// first color.
    /// </summary>
    public IEnumerator EclipseIE(string data)
    {
        LandCode landCode = ReferenceManager.Instance.mainPlayerEnteredLand;
        if (InGamePermissionManager.Instance.IsBuildingOnLand)
        {
            landCode = HomeBuilder.Instance.currentBuildingLand;
        }
        if (landCode == null)
        {
            yield break;
        }
        string[] mainSplit = data.Split('>');
        // for adding back subtitles
        string[] subTitles = mainSplit[0].Split('<');
        // for adding back floats
        string[] forFloats = mainSplit[1].Split('<');
        float animateSpeed = float.Parse(forFloats[0], CultureInfo.InvariantCulture);
        float displayDuration = float.Parse(forFloats[1], CultureInfo.InvariantCulture);
        // for adding back ints
        string[] forInts = mainSplit[2].Split('<');
        // for adding back booleans
        string[] forBooleans = mainSplit[3].Split('<');
        bool clockwise = bool.Parse(forBooleans[0]);
        // for adding back drop down selections
        string[] forSelections = mainSplit[4].Split('<');
        int fillMethod = int.Parse(forSelections[0]);
        int fillOrigin = int.Parse(forSelections[1]);
        // for adding back colors
        string[] forColors = mainSplit[5].Split('<');
        Color circleColor = HomeBuilder.ConvertStringToColor(forColors[0]);
        // for adding back events
        string[] forEvents = mainSplit[6].Split('<');
        EventComponent startEvent = HomeBuilder.SimpleStringToEvent(forEvents[0]);
        EventComponent progressEvent = HomeBuilder.SimpleStringToEvent(forEvents[1]);
        EventComponent finishEvent = HomeBuilder.SimpleStringToEvent(forEvents[2]);

        yield return null;
        images[0].color = circleColor;
        images[0].fillClockwise = clockwise;
        // The dropdown index is cast straight to Image.FillMethod, so the dropdown's options must
        // follow that enum's order.
        Image.FillMethod fillmethod = (Image.FillMethod)fillMethod;
        images[0].fillMethod = fillmethod;
        images[0].fillOrigin = fillOrigin;
        // Starting from zero makes the circle grow in from empty after the start event.
        images[0].fillAmount = 0;
        
        if (HomeBuilder.EventIsValied(startEvent))
        {
            landCode.AddNewEventToList(startEvent);
        }
        
        // The fill grows by deltaTime times speed each frame, so a speed of 0.5 fills the circle
        // in about two seconds; the same rate empties it later.
        while (images[0].fillAmount < 1)
        {
            images[0].fillAmount += Time.deltaTime * animateSpeed;
            yield return null;
        }
        yield return null;
        if (HomeBuilder.EventIsValied(progressEvent))
        {
            landCode.AddNewEventToList(progressEvent);
        }
        // The circle stays full for displayDuration seconds after the progress event, then drains
        // before the finish event.
        yield return new WaitForSeconds(displayDuration);

        while (images[0].fillAmount > 0)
        {
            images[0].fillAmount -= Time.deltaTime * animateSpeed;
            yield return null;
        }
        yield return null;
        if (HomeBuilder.EventIsValied(finishEvent))
        {
            landCode.AddNewEventToList(finishEvent);
        }
        Destroy(gameObject);
    }
    /// <summary>
    /// Unlike in TitleIE, the floats here are speed, font size, x, y and then display time, so the
    /// display time sits at index 4. The booleans give bold, italic and underline, and the
    /// selections give the alignment and a font index into GameConfig's templatesFonts.
    /// </summary>
    public IEnumerator TextApearTopIE(string data)
    {
        LandCode landCode = ReferenceManager.Instance.mainPlayerEnteredLand;
        if (InGamePermissionManager.Instance.IsBuildingOnLand)
        {
            landCode = HomeBuilder.Instance.currentBuildingLand;
        }
        if (landCode == null)
        {
            yield break;
        }
        TextAlignmentOptions anchorPositions = TextAlignmentOptions.Center;
        string[] mainSplit = data.Split('>');
        string[] subTitles = mainSplit[0].Split('<');
        string mainText = subTitles[0];
        // for adding back floats
        string[] forFloats = mainSplit[1].Split('<');
        float animateSpeed = float.Parse(forFloats[0], CultureInfo.InvariantCulture);
        float size = float.Parse(forFloats[1], CultureInfo.InvariantCulture);
        float x1 = float.Parse(forFloats[2], CultureInfo.InvariantCulture);
        float y1 = float.Parse(forFloats[3], CultureInfo.InvariantCulture);
        Vector3 position = new Vector3(x1, y1, 0);
        float displayDuration = float.Parse(forFloats[4], CultureInfo.InvariantCulture);
        // for adding back ints
        string[] forInts = mainSplit[2].Split('<');
        // for adding back booleans
        string[] forBooleans = mainSplit[3].Split('<');
        bool isBold = bool.Parse(forBooleans[0]);
        bool isItalic = bool.Parse(forBooleans[1]);
        bool hasUnderline = bool.Parse(forBooleans[2]);
        // for adding back drop down selections
        string[] forSelections = mainSplit[4].Split('<');
        int alignment = int.Parse(forSelections[0]);
        // 0, 1 and 2 map to Center, Left and Right; any other value keeps the Center default.
        switch (alignment)
        {
            case 0:
                anchorPositions = TextAlignmentOptions.Center;
                break;
            case 1:
                anchorPositions = TextAlignmentOptions.Left;
                break;
            case 2:
                anchorPositions = TextAlignmentOptions.Right;
                break;
        }
        int fontChosen = int.Parse(forSelections[1]);
        TMP_FontAsset chosenFont = GameConfig.Get().templatesFonts[fontChosen];
        // for adding back colors
        string[] forColors = mainSplit[5].Split('<');
        Color color = HomeBuilder.ConvertStringToColor(forColors[0]);
        // for adding back events
        string[] forEvents = mainSplit[6].Split('<');
        EventComponent startEvent = HomeBuilder.SimpleStringToEvent(forEvents[0]);
        EventComponent progressEvent = HomeBuilder.SimpleStringToEvent(forEvents[1]);
        EventComponent finishEvent = HomeBuilder.SimpleStringToEvent(forEvents[2]);

        yield return null;
        texts[0].text = mainText;
        texts[0].fontSize = size;
        texts[0].color = color;
        texts[0].font = chosenFont;
        HomeBuilder.ApplyTextStyles(texts[0], isBold, isItalic, hasUnderline);
        texts[0].alignment = anchorPositions;
        position *= 10f;
        transform.Translate(position);

        if (HomeBuilder.EventIsValied(startEvent))
        {
            landCode.AddNewEventToList(startEvent);
        }
        Animation anim = GetComponent<Animation>();
        // Each clip's speed is set through its name before it plays, so both clips must exist
        // under those names in this object's Animation component.
        anim[animationClips[0].name].speed = animateSpeed;
        anim.Play(animationClips[0].name);
        // One frame passes before isPlaying is polled, and the loop then waits until the entry
        // clip ends before the progress event is queued.
        yield return null;
        while (anim.isPlaying)
        {
            yield return null;
        }
        if (HomeBuilder.EventIsValied(progressEvent))
        {
            landCode.AddNewEventToList(progressEvent);
        }
        // Once the text has stayed for displayDuration seconds, the exit clip plays at the same
        // speed; then the finish event is queued and the object is destroyed.
        yield return new WaitForSeconds(displayDuration);
        anim[animationClips[1].name].speed = animateSpeed;
        anim.Play(animationClips[1].name);
        yield return null;
        while (anim.isPlaying)
        {
            yield return null;
        }
        if (HomeBuilder.EventIsValied(finishEvent))
        {
            landCode.AddNewEventToList(finishEvent);
        }
        Destroy(gameObject);
    }
}
