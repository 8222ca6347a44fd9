/*
 * Stores emoji chat entries in an asset and looks them up with List.Find, which returns the first
 * match, so duplicate codes or numbers resolve to the earliest entry.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Chat Data", menuName = "Data/Game/ChatData")]
public class ChatData : ScriptableObject
{
    [SerializeField] private List<ChatConfig> _chatConfigs = new List<ChatConfig>();

    public List<ChatConfig> GetChatConfigs()
    {
        return _chatConfigs;
    }

    public bool IsTextEmojiCode(string chatText)
    {
        return (_chatConfigs.Find(x => x.Code == chatText) != null);
    }

    public string ReturnEmojiCodeByNumber(int emojiNumber)
    {
        return _chatConfigs.Find(x => x.EmojiNumber == emojiNumber).Code;
    }

    public GameObject ReturnEmojiObjectByCode(string chatCode)
    {
        return _chatConfigs.Find(x => x.Code == chatCode).EmojiPrefab;
    }
}
[System.Serializable]
public class ChatConfig
{
    /// <summary>
    /// Values saved under the field name ChatNumber still load into this field.
    /// </summary>
    [UnityEngine.Serialization.FormerlySerializedAs("ChatNumber")]
    public int EmojiNumber;
    public Sprite Pic;
    public string Code;

    public GameObject EmojiPrefab;
}
