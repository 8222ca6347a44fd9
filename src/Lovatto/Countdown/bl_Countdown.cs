using System.Collections;
using TMPro;
using UnityEngine;

namespace Lovatto.Countdown
{
    /// <summary>
    /// Counts down on screen one step per tick interval, queuing the start event on the land when it
    /// begins and the final event when it reaches zero; the overlay then removes itself.
    /// </summary>
    public class bl_Countdown : MonoBehaviour
    {
        public TMP_Text countText;
        public string finishText = "GO!";
        public AudioSource tickAudio;

        private Coroutine counting;

        /// <summary>
        /// Counts from minutes * 60 + seconds down to zero, e.g. (3, 0, 1) shows 3, 2, 1 a second
        /// apart and reaches zero after three seconds. A tick interval of zero or less counts in
        /// seconds.
        /// </summary>
        public void StartDo(int seconds, int minutes, float tickInterval, LandCode landCode, EventComponent startEvent, EventComponent finalEvent)
        {
            if (counting != null)
            {
                StopCoroutine(counting);
            }
            counting = StartCoroutine(CountIE(minutes * 60 + seconds, tickInterval > 0f ? tickInterval : 1f, landCode, startEvent, finalEvent));
        }

        private IEnumerator CountIE(int count, float tickInterval, LandCode landCode, EventComponent startEvent, EventComponent finalEvent)
        {
            QueueEvent(landCode, startEvent);

            while (count > 0)
            {
                ShowCount(count);
                if (tickAudio != null)
                {
                    tickAudio.Play();
                }
                yield return new WaitForSeconds(tickInterval);
                count--;
            }

            if (countText != null)
            {
                countText.text = finishText;
            }
            QueueEvent(landCode, finalEvent);
            counting = null;

            // The finish text stays for one more tick before the overlay goes.
            yield return new WaitForSeconds(tickInterval);
            Destroy(gameObject);
        }

        /// <summary>
        /// Under a minute the plain number is shown, from a minute up "m:ss".
        /// </summary>
        private void ShowCount(int count)
        {
            if (countText == null)
            {
                return;
            }
            countText.text = count >= 60 ? (count / 60) + ":" + (count % 60).ToString("D2") : count.ToString();
        }

        private static void QueueEvent(LandCode landCode, EventComponent eventComponent)
        {
            if (landCode != null && HomeBuilder.EventIsValied(eventComponent))
            {
                landCode.AddNewEventToList(eventComponent);
            }
        }
    }
}
