/*
 * Serializable bundle of inspector references for a form: TextMeshPro inputs, two dropdowns, two
 * GameObjects and two agreement flags. It has no logic of its own; the code that owns it reads and
 * sets these fields.
 */
using System;
using TMPro;
using UnityEngine;

[Serializable]
public class Register
{
    [SerializeField]
    public TMP_InputField fullName_Input; // Full Name InputField

    [SerializeField]
    public TMP_InputField nickName_Input;

    [SerializeField]
    public TMP_InputField email_Input; // Email InputField

    [SerializeField]
    public TMP_Dropdown gender_dropDown; // Gender Dropdown

    [SerializeField]
    public TMP_Dropdown country_dropDown; // Country Dropdown

    [SerializeField]
    public TMP_InputField password1; // Password InputField

    [SerializeField]
    public TMP_InputField password2; // Confirm Password InputField

    [SerializeField]
    public TMP_InputField captchaCode;

    [SerializeField]
    public GameObject Check_Object;

    [SerializeField]
    public GameObject Check_google_Object;

    /// <summary>
    /// Plain state flags rather than UI references; nothing in this class links them to the two
    /// GameObjects above.
    /// </summary>
    public bool termAndCondition_isAgree;
    public bool termAndCondition_google_isAgree;
}
