/*
 * Exposes one inspector-assigned GameObject, sampleUiObject, and has no behaviour of its own.
 */
using TMPro;
using UnityEngine;

public class SkateHighScorePanel : MonoBehaviour
{
    public GameObject sampleUiObject;
}
