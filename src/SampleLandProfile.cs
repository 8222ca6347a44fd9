/*
 * One row of a land profile list. SetData shows either a loaded profile, with its id, active
 * state, editable name and a picture downloaded once, or a create form when there is no profile
 * id. Edits to the current-name field rename the matching profile on the current land. The row's
 * buttons either switch to that profile or create a new one from the typed name, and both then
 * close the settings panel.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class SampleLandProfile : MonoBehaviour
{
    /// <summary>
    /// Kept from SetData; a null value or an empty profileId marks this row as the create form.
    /// </summary>
    private LandProfilesData landProfilesData;

    public bool landPicLoaded;
    public bool hasLandData;

    public Image landPic;
    public TMP_Text idFiled;
    public TMP_Text isActiveFiled;
    public TMP_InputField currentLandNameFiled;
    public TMP_InputField newLandNameFiled;
    public GameObject loadedObject, createObject;

    public Button setActiveButton;

    public Button newLandButton;

    private void Start()
    {
        newLandNameFiled.onValueChanged.AddListener(LandProfileNameFilledChanged);
        currentLandNameFiled.onValueChanged.AddListener(LandProfileNameFilledChanged);
    }

    private void OnEnable()
    {
        newLandNameFiled.text = "";
    }

    private void LandProfileNameFilledChanged(string arg0)
    {
        // Only a loaded profile's row renames it, to its name field's text; the create form has no
        // profile, and its new-name field (also cleared on enable) names the profile to make.
        if (landProfilesData != null)
            HomeBuilder.Instance.currentBuildingLand.landProfilesDatas.Find(x => x.profileNumber == landProfilesData.profileNumber).profileName = currentLandNameFiled.text;

        // Re-checked on changes to either field; the create button is enabled only while the
        // new-name field holds text.
        newLandButton.interactable = newLandNameFiled.text.Length > 0;
    }

    public void SetData(LandProfilesData _landProfilesData)
    {
        landProfilesData = _landProfilesData;

        if (_landProfilesData == null || string.IsNullOrEmpty(_landProfilesData.profileId))
        {
            hasLandData = false;
        }
        else
        {
            hasLandData = true;

            // Hidden for the profile that is already active, and left as it was when there is no
            // profile.
            setActiveButton.gameObject.SetActive(!_landProfilesData.isActive);
        }

        if (hasLandData)
        {
            idFiled.text = "Profile ID : " + _landProfilesData.profileId;
            isActiveFiled.text = "Is Active : " + _landProfilesData.isActive.ToString();
            currentLandNameFiled.text = _landProfilesData.profileName;

            loadedObject.SetActive(true);
            createObject.SetActive(false);
        }
        else
        {
            loadedObject.SetActive(false);
            createObject.SetActive(true);
        }

        if (_landProfilesData != null) GetComponent<Image>().color = _landProfilesData.isActive ? Color.yellow : Color.white;

        ////land pic part
        if (hasLandData && !landPicLoaded && !string.IsNullOrEmpty(_landProfilesData.imageLink)) StartCoroutine(LoadLandPic(_landProfilesData.imageLink));
    }

    /// <summary>
    /// The link is the file stem under the endpoint's selfies/buildings path, with .jpg appended.
    /// landPicLoaded is set only after a successful download, so a failed request lets a later
    /// SetData try again.
    /// </summary>
    IEnumerator LoadLandPic(string link)
    {
        link = GameConfig.Get().endPointBaseURL + "selfies/buildings/" + link + ".jpg";

        Texture2D myTexture = null;

        using (UnityWebRequest www = UnityWebRequestTexture.GetTexture(link))
        {
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error ?? "");
                yield break;
            }
            else
            {
                myTexture = DownloadHandlerTexture.GetContent(www);
            }
        }

        Sprite botPicTex = Sprite.Create(myTexture, new Rect(0, 0, myTexture.width, myTexture.height), Vector2.one * 0.5f);

        landPic.sprite = botPicTex;

        landPicLoaded = true;
    }

    public void SwitchToThisProfile()
    {
        // Does nothing on the create-form row, which has no profile id.
        if (landProfilesData == null || string.IsNullOrEmpty(landProfilesData.profileId)) return;

        HomeBuilder.Instance.SwitchToAnotherLandProfile(landProfilesData.profileId, landProfilesData.profileName);
        Builder.Instance.settingsObject.SetActive(false);
    }

    public void CreateNewLandProfile()
    {
        HomeBuilder.Instance.CreateNewLandProfile(newLandNameFiled.text);
        Builder.Instance.settingsObject.SetActive(false);
    }
}
