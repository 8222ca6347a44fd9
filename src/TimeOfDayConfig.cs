/*
 * A serializable bundle of lighting settings for one TimeOfDayType: ambient sky, equator and
 * ground colours, sun and moon, bloom, saturation and fog.
 */
using System;
using UnityEngine;

[Serializable]
public class TimeOfDayConfig {
    public TimeOfDayType timeOfDayType;
    public float timeOfDayValue;
    public Color skyColor;
    public Color equatorColor;
    public Color groundColor;
    public bool bloomEnabled;
    public bool moonEnable;
    public bool sunEnable;
    public Color sunColor;
    public float sunIntensity;
    public float moonIntensity;
    public Color moonColor;
    public float saturation;
    public float bloomThreshold;
    public float bloomIntensity;
    public Color fogColor;
}
