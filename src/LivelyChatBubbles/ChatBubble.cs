using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace LivelyChatBubbles
{
    /// <summary>
    /// One speech bubble: background, outline and text colours, a typing speed in characters per
    /// second and how long the finished text stays. Type writes the message in gradually.
    /// </summary>
    public class ChatBubble : MonoBehaviour
    {
        public Image backgroundImage;
        public Image outlineImage;
        public TMP_Text messageText;

        /// <summary>
        /// Characters per second; zero or less shows the whole message at once.
        /// </summary>
        public int typeSpeed = 30;
        /// <summary>
        /// Seconds the complete message stays before the bubble closes.
        /// </summary>
        public float endDelay = 3f;

        public void ApplyStyle(Color backgroundColor, Color textColor, Color outlineColor, int charactersPerSecond, float delayAtEnd)
        {
            if (backgroundImage != null)
            {
                backgroundImage.color = backgroundColor;
            }
            if (outlineImage != null)
            {
                outlineImage.color = outlineColor;
            }
            if (messageText != null)
            {
                messageText.color = textColor;
            }
            typeSpeed = charactersPerSecond;
            endDelay = delayAtEnd;
        }

        /// <summary>
        /// Shows the message one character more every 1/typeSpeed seconds, e.g. 30 characters at 30
        /// per second take one second.
        /// </summary>
        public IEnumerator Type(string message)
        {
            if (message == null)
            {
                message = "";
            }
            if (messageText == null)
            {
                yield break;
            }
            if (typeSpeed <= 0)
            {
                messageText.text = message;
                yield break;
            }

            float shown = 0f;
            messageText.text = "";
            while (messageText.text.Length < message.Length)
            {
                yield return null;
                shown += Time.deltaTime * typeSpeed;
                int count = Mathf.Clamp(Mathf.FloorToInt(shown), 0, message.Length);
                messageText.text = message.Substring(0, count);
            }
        }
    }
}
