using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Michsky.UI.MTP
{
    /// <summary>
    /// Plays a motion title: it shows, plays its "In" state, stays for showFor seconds, plays its
    /// "Out" state and hides itself. With a land, the start, show and disable events are queued on
    /// it at those three moments. Custom content pushes the image and text items onto their
    /// objects on play, and every frame while forceUpdate is set.
    /// </summary>
    public class StyleManager : MonoBehaviour
    {
        public bool customContent;
        public bool forceUpdate;
        public List<ImageItem> imageItems = new List<ImageItem>();
        public List<TextItem> textItems = new List<TextItem>();

        public EventComponent onStartEvent;
        public EventComponent onShowEvent;
        public EventComponent onDisableEvent;

        /// <summary>
        /// Seconds the title stays fully shown between its in and out animations.
        /// </summary>
        public float showFor = 3f;
        /// <summary>
        /// Playback speed of the animations; 2 plays them in half the time.
        /// </summary>
        public float animationSpeed = 1f;
        public float scale = 1f;

        public Animator animator;
        public string inStateName = "In";
        public string outStateName = "Out";
        /// <summary>
        /// Length in seconds of the in and out animations at speed 1.
        /// </summary>
        public float inDuration = 1f;
        public float outDuration = 1f;

        private Coroutine playing;

        /// <summary>
        /// Sets the playback speed of the animator straight away, before the next Play.
        /// </summary>
        public void InitializeSpeed(float speed)
        {
            animationSpeed = speed;
            if (animator != null)
            {
                animator.speed = SafeSpeed();
            }
        }

        public void Play()
        {
            Play(null);
        }

        /// <summary>
        /// Playing again while a title is showing starts it over; events of the interrupted play are
        /// not raised.
        /// </summary>
        public void Play(LandCode landCode)
        {
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }
            if (playing != null)
            {
                StopCoroutine(playing);
                playing = null;
            }
            if (customContent)
            {
                transform.localScale = new Vector3(scale, scale, scale);
                UpdateAllItems();
            }
            playing = StartCoroutine(PlayIE(landCode));
        }

        private IEnumerator PlayIE(LandCode landCode)
        {
            float speed = SafeSpeed();
            QueueEvent(landCode, onStartEvent);

            if (animator != null)
            {
                animator.speed = speed;
                animator.Play(inStateName, 0, 0f);
            }
            yield return new WaitForSeconds(inDuration / speed);
            QueueEvent(landCode, onShowEvent);

            yield return new WaitForSeconds(showFor);

            if (animator != null)
            {
                animator.speed = speed;
                animator.Play(outStateName, 0, 0f);
            }
            yield return new WaitForSeconds(outDuration / speed);

            playing = null;
            QueueEvent(landCode, onDisableEvent);
            gameObject.SetActive(false);
        }

        private void Update()
        {
            if (customContent && forceUpdate)
            {
                UpdateAllItems();
            }
        }

        private void UpdateAllItems()
        {
            for (int i = 0; i < imageItems.Count; i++)
            {
                imageItems[i].UpdateAll();
            }
            for (int i = 0; i < textItems.Count; i++)
            {
                textItems[i].UpdateAll();
            }
        }

        private float SafeSpeed()
        {
            return animationSpeed > 0f ? animationSpeed : 1f;
        }

        private static void QueueEvent(LandCode landCode, EventComponent eventComponent)
        {
            if (landCode != null && HomeBuilder.EventIsValied(eventComponent))
            {
                landCode.AddNewEventToList(eventComponent);
            }
        }
    }

    /// <summary>
    /// An image of the title whose colour can be customised; UpdateAll applies it.
    /// </summary>
    [Serializable]
    public class ImageItem
    {
        public Image imageObject;
        public Color imageColor = Color.white;

        public void UpdateAll()
        {
            if (imageObject != null)
            {
                imageObject.color = imageColor;
            }
        }
    }

    /// <summary>
    /// A text of the title whose content and colour can be customised; UpdateAll applies them.
    /// </summary>
    [Serializable]
    public class TextItem
    {
        public TMP_Text textObject;
        public string text = "";
        public Color textColor = Color.white;

        public void UpdateAll()
        {
            if (textObject != null)
            {
                textObject.text = text;
                textObject.color = textColor;
            }
        }
    }
}
