/*
 * Groups two TextMeshPro input fields into one serializable inspector slot.
 */
using System;
using TMPro;
using UnityEngine;

[Serializable]
public class CheckMali
{
    [SerializeField]
    public TMP_InputField email_Input; // Email InputField

    [SerializeField]
    public TMP_InputField captchaCode;
}
