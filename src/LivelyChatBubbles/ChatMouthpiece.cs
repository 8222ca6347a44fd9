using System.Collections;
using UnityEngine;

namespace LivelyChatBubbles
{
    /// <summary>
    /// Speaks through a bubble made from ChatBubblePrefab: the text is typed in, stays for the
    /// bubble's end delay, then the bubble closes and the finish event is queued on the land.
    /// </summary>
    public class ChatMouthpiece : MonoBehaviour
    {
        /// <summary>
        /// Template of the bubble (kept inactive); ApplyStyle on it styles the next Speak.
        /// </summary>
        public ChatBubble ChatBubblePrefab;

        private ChatBubble currentBubble;
        private Coroutine speaking;

        /// <summary>
        /// A new Speak replaces the bubble still showing, and its finish event is then never raised.
        /// With no land or no valid event nothing is queued, as for the editor preview.
        /// </summary>
        public void Speak(string message, LandCode landCode, EventComponent onFinishedEvent)
        {
            if (speaking != null)
            {
                StopCoroutine(speaking);
                speaking = null;
            }
            if (currentBubble != null)
            {
                Destroy(currentBubble.gameObject);
                currentBubble = null;
            }
            speaking = StartCoroutine(SpeakIE(message, landCode, onFinishedEvent));
        }

        private IEnumerator SpeakIE(string message, LandCode landCode, EventComponent onFinishedEvent)
        {
            currentBubble = Instantiate(ChatBubblePrefab.gameObject, transform).GetComponent<ChatBubble>();
            currentBubble.gameObject.SetActive(true);

            yield return StartCoroutine(currentBubble.Type(message));
            yield return new WaitForSeconds(currentBubble.endDelay);

            Destroy(currentBubble.gameObject);
            currentBubble = null;
            speaking = null;

            if (landCode != null && HomeBuilder.EventIsValied(onFinishedEvent))
            {
                landCode.AddNewEventToList(onFinishedEvent);
            }
        }
    }
}
