/*
 * Runs a login panel: pressing Return with both fields filled, or calling doLogin, locks the panel
 * and starts the sendEmailPass coroutine. The coroutine posts the password to the configured
 * endpoint, with email and server version in the query string, then reads the reply by splitting
 * it on double quotes. A successful reply fills SceneContent and PlayerData, saves the user name
 * and chosen server index, and activates Loadinger. A failure of either kind shows an error and
 * unlocks the panel for another try.
 */
using Ricimi;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;

public class loginWithPass : MonoBehaviour
{


    [SerializeField] private TMP_InputField _userNameField = null;
    [SerializeField] private TMP_InputField _passField = null;

    public GameObject passReal;


    public TextMeshProUGUI email,pass, wait, errorText;
    public Popup mypopup;
    public GameObject errorLable;
    public TMP_Dropdown serverDropDown;

    [SerializeField] private TMP_InputField userNameInputFiled = null;
    /// <summary>
    /// The panel's CanvasGroup stays locked until sendEmailPass unlocks it on failure; after
    /// success it remains locked.
    /// </summary>
    public void doLogin(){
		errorLable.SetActive(false);
		gameObject.GetComponent<CanvasGroup>().interactable=false;
        gameObject.GetComponent<CanvasGroup>().blocksRaycasts = false;
        wait.text="Please Wait ...";
        StartCoroutine("sendEmailPass");
    }


    private void Update()
    {
        // Return does nothing while either displayed field is empty.
        if (email.text=="" || pass.text == "")
            return;

        if(Input.GetKeyDown(KeyCode.Return))
        {
            if (!string.IsNullOrEmpty(email.text) && !string.IsNullOrEmpty(pass.text))
            {
                doLogin();
            }
        }
    }
    
    void Start () {
        // The user name field gets focus only on non-mobile platforms.
        if(!Application.isMobilePlatform)
        {

        userNameInputFiled.Select();
        userNameInputFiled.ActivateInputField();
        }
        string myname = PlayerPrefs.GetString("DefaultUserName");
        string mypass = PlayerPrefs.GetString("DefaultPassword");
        // Only a nonempty saved name replaces the field's text.
        if (!string.IsNullOrEmpty(myname) )
        {
            _userNameField.text = myname;
        }
    }

    

    private System.Collections.IEnumerator sendEmailPass()
    {
        string URL = GameConfig.Get().endPointBaseURL+"index.aspx?action=emailPassCheck&email={email}&ver={version}";
        string RequestData="";
        string text = passReal.GetComponent<TMP_InputField>().text;
        // The email drops the last character of its displayed text, while the server version is
        // sent whole.
        string myurl = URL.Replace("{email}", UnityWebRequest.EscapeURL(email.text.Substring(0, email.text.Length-1))).Replace("{version}", GameConfig.Get().ServerVersion.Substring(0 , GameConfig.Get().ServerVersion.Length));
        // The password goes in the POST body, never in the URL that logs and history keep.
        WWWForm form = new WWWForm();
        form.AddField("pass", text.Substring(0, pass.text.Length-1));

        using (UnityWebRequest webRequest = UnityWebRequest.Post(myurl, form))
        {
            yield return webRequest.SendWebRequest();

            // Each error result shows the request's error text and restores the panel for a retry.
            switch (webRequest.result)
            {
                case UnityWebRequest.Result.ConnectionError:
                case UnityWebRequest.Result.DataProcessingError:
                case UnityWebRequest.Result.ProtocolError:
                    errorText.text = webRequest.error;
                    errorLable.SetActive(true);
                    gameObject.GetComponent<CanvasGroup>().interactable=true;
                    gameObject.GetComponent<CanvasGroup>().blocksRaycasts = true;
                    wait.text="Login";
                    break;
                case UnityWebRequest.Result.Success:
                    RequestData=webRequest.downloadHandler.text;
                    print(RequestData);
                    // Splitting {"a":"success"} on quotes gives {, a, :, success, }, so index 3 is
                    // the first string value; a reply with fewer than four pieces throws here.
                    if(RequestData.Split('"')[3]=="success"){
                        SceneContent.Get().playerDetails=RequestData;
                        JsonUtility.FromJsonOverwrite(RequestData, PlayerData.Get());

                        errorLable.SetActive(false);
                        wait.text="Entring ...";
                        PlayerPrefs.SetString("DefaultUserName",_userNameField.text);
                    // The name and server index persist, and any stored password is removed.
                    PlayerPrefs.DeleteKey("DefaultPassword");

                        PlayerPrefs.SetInt("DefaultServerNumber", serverDropDown.value);
                        if (Loadinger.Instance)
                        {
                            Loadinger.Instance.Activate();
                        }
                    } else {
						// For {"a":"fail","b":"msg"}, index 7 is msg, the second string value.
						errorText.text= RequestData.Split('"')[7];
						errorLable.SetActive(true);
						gameObject.GetComponent<CanvasGroup>().interactable=true;
                        gameObject.GetComponent<CanvasGroup>().blocksRaycasts = true;
						wait.text="Login";
					}
                    break;
            }
        }
    }
}
