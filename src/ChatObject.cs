/*
 * Holds one chat row's UI parts and the sender id used to match profile pictures.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ChatObject : MonoBehaviour
{
    public Image ProfileImage;
    public TMP_Text UserNameText;
    public TMP_Text ChatText;
    public GameObject myChatBackground;
    public Transform emojiParent;
    public string MyPlayerId;
}
