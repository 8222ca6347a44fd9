/*
 * Plain serializable data holders: a color kept as four floats with conversion both ways, a
 * material with its pack, category and number indices, and a land paired with a list of model
 * strings.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using Newtonsoft.Json;
using StarterAssets;
using UnityEngine.SceneManagement;
using Mirror;

[Serializable]
public struct SerializableColor
{
    public float r, g, b, a;

    public SerializableColor(Color color)
    {
        r = color.r;
        g = color.g;
        b = color.b;
        a = color.a;
    }

    public Color ToColor()
    {
        return new Color(r, g, b, a);
    }
}

[Serializable]
public class LoadedHomeBuilderMaterials
{
    public Material mat;
    public int matPackNum;
    public int materialCategoryNumber;
    public int materialNumber;
}

[Serializable]
public class LandLoadQeueConfig
{
    public LandCode LandCode;
    public List<string> toLoadModels = new();
}
