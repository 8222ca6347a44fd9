/*
 * Runs the in-game text and emoji chat as a singleton. It subscribes to VivoxVoiceManager's static
 * events, sends outgoing messages through it, and turns each incoming message into a chat row
 * cloned from a template. Open and focus state lives in InGamePermissionManager's ChatIsOpen and
 * Chatting flags, which Update, the open and close methods and the focus methods all read and
 * write. Profile pictures are cached per player id, and rows are updated when a download finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using StarterAssets;
using UnityEngine.Networking;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine.UI;

public class ChatManager : MonoBehaviour
{
    public static ChatManager Instance;

    [SerializeField] private string _profilePictureDownloadUrl;
    /// <summary>
    /// Minimum seconds between two sends; text and emoji sends share one timestamp.
    /// </summary>
    [SerializeField] private float _sendChatCoolDownSpeed = 2;
    [SerializeField] private GameObject pressEnterText;
    [SerializeField] private GameObject placeHodler;
    [SerializeField] TMP_InputField _inputField;
    [SerializeField] private ChatData _chatData;
    [SerializeField] private GameObject sampleChatObject;
    [SerializeField] private GameObject sampleChatEmojiObject;
    [SerializeField] private float emojiScale = 0.22836f;
    [SerializeField] private GameObject _sampleIconObject;
    [SerializeField] private Animation mainChatAnimation;
    [SerializeField] private Animation emojiPackAnimation;
    [SerializeField] private GameObject emojiPackCloserObject;
    [SerializeField] private Transform _mainChatTransform;
    /// <summary>
    /// Limit on the child count of the rows' parent; above it, CheckChatContentHolder removes a
    /// row.
    /// </summary>
    [SerializeField] private float maxPossibleChatObjectActive = 30;
    [SerializeField] private VivoxVoiceManager _vivoxManager;
    [SerializeField] private Animation chatOffAnimation;

    /// <summary>
    /// Cache keyed by player id; an entry is added before its download starts and is removed if the
    /// download fails.
    /// </summary>
    [SerializeField] private List<ChatProfilePicture> ChatProfilePictures = new List<ChatProfilePicture>();
    [SerializeField] private List<ChatObject> _chatObjects = new List<ChatObject>();

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Time.time of the last accepted send, checked by both SendTextChat and SendEmojiChat.
    /// </summary>
    private float lastTimeTextSent;

    IEnumerator Start()
    {
        if (!GameConfig.Get().IsMobilePlatform())
        {
            _mainChatTransform.position = new Vector3(28, 17, 0);
        }
        // Waits one frame, so the other objects' first-frame Awake and Start have run before
        // VivoxVoiceManager.Instance is read.
        yield return null;
        _vivoxManager = VivoxVoiceManager.Instance;
        CreateChatSampleIcons();
        InitChat();
    }

    private void CreateChatSampleIcons()
    {
        var configs = _chatData.GetChatConfigs();
        for (int i = 0; i < configs.Count; i++)
        {
            var newObj = Instantiate(_sampleIconObject, _sampleIconObject.transform.parent);
            newObj.GetComponent<Image>().sprite = configs[i].Pic;
            // EmojiNumber is copied into a per-iteration local, so each button's closure sends its
            // own entry's number rather than a shared loop value.
            var currentIndex = configs[i].EmojiNumber;
            newObj.GetComponent<Button>().onClick.AddListener(() => { SendEmojiChat(currentIndex); });
            newObj.SetActive(true);
        }
    }

    void InitChat()
    {
        VivoxVoiceManager.OnUserLoggedInEvent2 += OnActiveChat;
        VivoxVoiceManager.OnUserLoggedOutEvent2 += OnDissActiveChat;
        VivoxVoiceManager.OnTextMessageReceived += On_Message_Recieved;
    }
    /// <summary>
    /// The events are static and outlive this object, so the handlers must be removed here or the
    /// events would keep calling a destroyed manager.
    /// </summary>
    private void OnDestroy()
    {
        Instance = null;
        if (_vivoxManager != null)
        {
            VivoxVoiceManager.OnUserLoggedInEvent2 -= OnActiveChat;
            VivoxVoiceManager.OnUserLoggedOutEvent2 -= OnDissActiveChat;
            VivoxVoiceManager.OnTextMessageReceived -= On_Message_Recieved;
        }
    }

    private void OnActiveChat()
    {
       
    }

    void Update()
    {
        // All chat keys are ignored while the map is open.
        if (InGamePermissionManager.Instance.mapIsOpen)
        {
            return;
        }
        if (Input.GetKeyDown(KeyCode.Return))
        {
            // Enter does three things. With focused text, it sends. With a focused empty field, it
            // only unfocuses. With nothing focused, it focuses the field. While the main panel is
            // open, the field stays focused after Enter.
            if (InGamePermissionManager.Instance.Chatting && _inputField.text.Length > 0)
            {
                SendTextChat();
                if (!InGamePermissionManager.Instance.ChatIsOpen)
                {
                    DeSelectFocuseChat(); 
                }
            }
            else if (InGamePermissionManager.Instance.Chatting && _inputField.text.Length == 0)
            {
                if (!InGamePermissionManager.Instance.ChatIsOpen)
                {
                    DeSelectFocuseChat(); 
                }
            }
            else if (!InGamePermissionManager.Instance.ChatIsOpen)
            {
                SelectFocuseChat();
            }
        }

        // C opens the full panel only when it is closed and the quick input is not focused, so
        // typing the letter c into the field does not reopen it.
        if (Input.GetKeyDown(KeyCode.C) && !InGamePermissionManager.Instance.ChatIsOpen && !InGamePermissionManager.Instance.Chatting)
        {
            OpenMainChat();
        }

        if (InGamePermissionManager.Instance.ChatIsOpen && !_inputField.enabled)
        {
            _inputField.enabled = true;
        }

        // The hint shows only when the panel is closed, the field is empty and the placeholder
        // object is hidden, which SelectFocuseChat and DeSelectFocuseChat toggle.
        pressEnterText.SetActive(!InGamePermissionManager.Instance.ChatIsOpen && _inputField.text.Length == 0 && !placeHodler.activeInHierarchy);
    }

    public void SelectFocuseChat()
    {
        // Focus is refused until the avatar is loaded.
        if (!InGamePermissionManager.Instance.AvatarLoaded)
        {
            return;
        }
        placeHodler.SetActive(true);
        _inputField.enabled = true;
        _inputField.Select();
        _inputField.ActivateInputField();
        InGamePermissionManager.Instance.Chatting = true;

    }

    public void DeSelectFocuseChat()
    {
        placeHodler.SetActive(false);
        InGamePermissionManager.Instance.Chatting = false;
        _inputField.DeactivateInputField(false);
        _inputField.enabled = false;
        CursorManager.LockCursor();
    }

    private void OnDissActiveChat()
    {
        
    }


    public void OpenMainChat()
    {
        if (InGamePermissionManager.Instance.ChatIsOpen)
        {
            return;
        }
        CursorManager.UnLockCursor();
        // Player input is disabled while the panel is open, so keys typed into the chat do not
        // move the character; CloseMainChat turns it back on.
        ReferenceManager.Instance.playerMovments.GetComponent<UnityEngine.InputSystem.PlayerInput>().enabled = false;
        InGamePermissionManager.Instance.ChatIsOpen = true;

        if(GameConfig.Get().IsMobilePlatform())
        mainChatAnimation.Play("ChatOpen");
        else
            mainChatAnimation.Play("ChatOpenPc");

        SelectFocuseChat();
    }

    public void CloseMainChat()
    {
        if (!InGamePermissionManager.Instance.ChatIsOpen)
        {
            return;
        }

        // The emoji pack is closed first, so it cannot stay open over a closed panel.
        if (iconPackIsOpen)
        {
            CloseIconPack();
        }
        CursorManager.LockCursor();
        InGamePermissionManager.Instance.ChatIsOpen = false; 
        DeSelectFocuseChat();
        if (GameConfig.Get().IsMobilePlatform())
            mainChatAnimation.Play("ChatClose");
        else
            mainChatAnimation.Play("ChatClosePc");

        // Unity's null checks skip re-enabling input when the reference manager or player object
        // is gone.
        if (ReferenceManager.Instance && ReferenceManager.Instance.playerMovments)
        ReferenceManager.Instance.playerMovments.GetComponent<UnityEngine.InputSystem.PlayerInput>().enabled = true;
    }

    public void SendTextChat()
    {
        // Example: with a cooldown of 2 and a last send at 10.0, pressing at 11.5 gives 1.5 < 2,
        // so it returns and the typed text stays in the field.
        if(Time.time - lastTimeTextSent< _sendChatCoolDownSpeed)
        {
            return;
        }
        lastTimeTextSent = Time.time;

        var mess = _inputField.text;
        // The field is cleared before sending, so the same text cannot be sent twice.
        _inputField.text = "";
        if (!string.IsNullOrEmpty(mess))
        {
            _vivoxManager.SendTextMessage(mess, gamemanager.Instance.player_nickname, gamemanager.Instance.player_id);
        }
        // The field is refocused so the user can keep typing after a send.
        _inputField.Select();
        _inputField.ActivateInputField();
    }

    private void SendEmojiChat(int emojiNumber)
    {
        // While the cooldown runs, this returns before CloseIconPack, so the pack stays open.
        if (Time.time - lastTimeTextSent < _sendChatCoolDownSpeed)
        {
            return;
        }
        lastTimeTextSent = Time.time;
        string sendMess = _chatData.ReturnEmojiCodeByNumber(emojiNumber);
        _vivoxManager.SendTextMessage(sendMess, gamemanager.Instance.player_nickname, gamemanager.Instance.player_id);
        CloseIconPack();
    }

    public void SetTextChat(string senderId, string chatText, string senderName, string senderPlayerId)
    {
        var newChatObj = Instantiate(sampleChatObject, sampleChatObject.transform.parent);
        var chatObj = newChatObj.GetComponent<ChatObject>();
        // Both the sender name and the message are escaped, so markup in them is shown as literal
        // text in the row.
        var name = "<color=#00BEEF>" + EscapeRichText(senderName) + ":</color>";
        chatObj.ChatText.text = name +  EscapeRichText(chatText);
        chatObj.MyPlayerId = senderPlayerId;
        _chatObjects.Add(chatObj);
        newChatObj.SetActive(true);

        CheckChatContentHolder();
        SetProfilePictureAndBackground(chatObj, senderPlayerId);
        // The unescaped text is also shown over the sender's avatar, if a player with that id is
        // in the list.
        var playerMovments = ReferenceManager.Instance.allPlayers.Find(x => x.playerId == senderPlayerId);

        if (playerMovments)
        {
            playerMovments.ShowTextChat(chatText);
        }
    }

    public void SetEmojiChat(string senderId, string chatText, string senderName, string senderPlayerId)
    {
        var newChatObj = Instantiate(sampleChatEmojiObject, sampleChatEmojiObject.transform.parent);
        var chatObj = newChatObj.GetComponent<ChatObject>();
        var name = "<color=#00BEEF>" + EscapeRichText(senderName) + ":</color>";
        chatObj.ChatText.text = name;
        chatObj.MyPlayerId = senderPlayerId;

        // The message text is the emoji code itself; its prefab is cloned under the row's
        // emojiParent, and the row's text holds only the name.
        var emojiPack = _chatData.ReturnEmojiObjectByCode(chatText);
        var instantiateEmoji = Instantiate(emojiPack, chatObj.emojiParent);
        instantiateEmoji.transform.localScale = new Vector3(emojiScale, emojiScale, emojiScale);
        _chatObjects.Add(chatObj);
        newChatObj.SetActive(true);

        CheckChatContentHolder();
        SetProfilePictureAndBackground(chatObj, senderPlayerId);
        var playerMovments = ReferenceManager.Instance.allPlayers.Find(x => x.playerId == senderPlayerId);

        if (playerMovments)
        {
            playerMovments.ShowEmojiChat(emojiPack);
        }
    }

    /// <summary>
    /// Wraps text in TextMeshPro noparse tags so its tags display literally; null or empty input is
    /// returned unchanged.
    /// </summary>
    private static string EscapeRichText(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return text;
        }
        // An embedded closing noparse tag is split so it cannot end the wrapper early. Example:
        // a</noparse> becomes <noparse>a<</noparse><noparse>/noparse></noparse>. The lone < ends
        // the first block, the tag text continues inside a new block, and the row still reads
        // a</noparse>.
        return "<noparse>" + Regex.Replace(text, "<(/noparse>)", "<</noparse><noparse>$1", RegexOptions.IgnoreCase) + "</noparse>";
    }

    public void SetProfilePictureAndBackground(ChatObject chatObject, string senderPlayerId)
    {
        // Rows from the local player get a highlighted background.
        if (senderPlayerId == gamemanager.Instance.player_id)
        {
            chatObject.myChatBackground.SetActive(true);
        }

        // A cache hit assigns the stored sprite. For a pending entry that sprite is still null,
        // and ReAssignProfilePictures fills the row later.
        var chatProfilePicture = ChatProfilePictures.Find(x => x.PlayerId == senderPlayerId);
        if (chatProfilePicture != null)
        {
            chatObject.ProfileImage.sprite = chatProfilePicture.ProfileSprite;
            return;
        }
        // The entry is added before the download, so later messages from the same player find it
        // and do not start a second download.
        var newChatProfilePicture = new ChatProfilePicture();
        newChatProfilePicture.PlayerId = senderPlayerId;
        ChatProfilePictures.Add(newChatProfilePicture);
        StartCoroutine(DownloadProfileTextureFromWeb(newChatProfilePicture));
    }


    IEnumerator DownloadProfileTextureFromWeb(ChatProfilePicture newChatProfilePicture)
    {
        // The URL is the configured base plus the player id plus .png.
        var www = UnityWebRequestTexture.GetTexture(_profilePictureDownloadUrl + newChatProfilePicture.PlayerId + ".png");
        yield return www.SendWebRequest();
        // On failure the entry is dropped so a later message from that player requests it again.
        if (www.result != UnityWebRequest.Result.Success)
        {
            ChatProfilePictures.Remove(newChatProfilePicture);
            yield break;
        }
        //this is your texture
        var texture = DownloadHandlerTexture.GetContent(www);
        // The sprite covers the whole texture, with a centered pivot and 100 pixels per unit.
        var sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100.0f);
        newChatProfilePicture.ProfileSprite = sprite;

        ReAssignProfilePictures();
    }

    private void ReAssignProfilePictures()
    {
        for (int i = 0; i < _chatObjects.Count; i++)
        {
            // Rows already destroyed by CheckChatContentHolder compare equal to null under Unity's
            // rules and are dropped; i-- rechecks the slot the next row shifted into.
            if (_chatObjects[i] == null)
            {
                _chatObjects.RemoveAt(i);
               i--; continue;
            }
            // Only a finished download sets the sprite, so rows whose entry is still pending keep
            // their current image.
            var spriteById = ChatProfilePictures.Find(x => x.PlayerId == _chatObjects[i].MyPlayerId)?.ProfileSprite;
            if (spriteById != null)
            {
                _chatObjects[i].ProfileImage.sprite = spriteById;
            }
        }
    }

    private void CheckChatContentHolder()
    {
        // Example: with the limit at 30, a 31st child triggers one removal. New rows are appended
        // last, so index 2 holds the oldest row past the first two children.
        if (sampleChatObject.transform.parent.childCount > maxPossibleChatObjectActive)
        {
            // Destroy takes effect at the end of the frame, so each call removes at most one row.
            Destroy(sampleChatObject.transform.parent.GetChild(2).gameObject);
        }
    }
    public void On_Message_Recieved(string senderId, string senderText, string senderName, string senderPlayerId)
    {
        // Empty text is dropped. Otherwise the chat-off animation plays, and a text that exactly
        // matches a configured code becomes an emoji row instead of a text row.
        if (!string.IsNullOrEmpty(senderText))
        {
            chatOffAnimation.Play();
               if(_chatData.IsTextEmojiCode(senderText))
               {
               SetEmojiChat(senderId, senderText, senderName, senderPlayerId);
               return;
               }
	        SetTextChat(senderId, senderText, senderName, senderPlayerId);
        }
    }

    bool iconPackIsOpen;
    public void OpenIconPack()
    {
        // When the panel is closed, the first press only opens the panel; a second press opens the
        // pack.
        if (!InGamePermissionManager.Instance.ChatIsOpen)
        {
            OpenMainChat();
            return;
        }
        // CloseMainChat reads this flag to decide whether the pack must be closed.
        iconPackIsOpen = true;
        emojiPackAnimation.Play("emojiPackOpen");
        emojiPackCloserObject.SetActive(true);
    }
    public void CloseIconPack()
    {
        iconPackIsOpen = false;
        emojiPackAnimation.Play("emojiPackClose");
        emojiPackCloserObject.SetActive(false);
    }
}
[System.Serializable]
public class ChatProfilePicture
{
    public string PlayerId;
    public Sprite ProfileSprite;
}
