/*
 * Screen-space health bar that follows a world target: each Update converts the target's position
 * into a local canvas point using the main camera. Create instantiates the Resources prefab named
 * Healthbar at full fill with a target. Set changes the fill, hides the bar at zero, and otherwise
 * shows it briefly. SetVisibility stops any pending show coroutine before toggling, so at most one
 * timer runs.
 */
using UnityEngine;
using UnityEngine.UI;
using UIs.Helper;

namespace UIs.HUD
{
    public class Healthbar : MonoBehaviour
    {
        [SerializeField] private RectTransform panel;
        [SerializeField] private Image valueImg;
        [SerializeField] private Transform target;

        [SerializeField] private float showTime = 1f;

        private RectTransform canvasRect;

        private Coroutine showCoroutine;

        private void Awake()
        {
            // The RectTransform on this object is used as the canvas rect for conversion.
            canvasRect = GetComponent<RectTransform>();
            if (target)
            {
                // Instantiate runs Awake before Create assigns target, so on that path this is
                // skipped and Update does the first placement.
                panel.localPosition =
                    RectHelper.WorldToCanvasPoint(Camera.main, target.position, canvasRect);
            }
        }

        private void Update()
        {
            if (target)
            {
                panel.localPosition =
                    RectHelper.WorldToCanvasPoint(Camera.main, target.position, canvasRect);
            }
        }

        public static Healthbar Create(Transform target)
        {
            // Loads by type name, so the prefab must sit at Resources/Healthbar.
            Healthbar bar = Instantiate(Resources.Load<Healthbar>(nameof(Healthbar)).gameObject)
                .GetComponent<Healthbar>();
            bar.valueImg.fillAmount = 1f;
            bar.target = target;
            return bar;
        }

        public void Set(float fillAmount = 1f, bool dontActivate = false)
        {
            valueImg.fillAmount = fillAmount;
            // The comparison reads back from the Image, which clamps to 0–1, so negative input
            // hides the bar too.
            if (valueImg.fillAmount == 0f)
            {
                SetVisibility(false);
                return;
            }

            // A bar that is already visible keeps its running timer: with showTime 1, a hit at t=0
            // and another at t=0.5 both update the fill, and the first timer still governs hiding.
            if (!panel.gameObject.activeSelf && !dontActivate)
                Show();
        }

        private void Show()
        {
            // Showing first stops any old coroutine; the new handle is then stored so
            // SetVisibility can stop it.
            SetVisibility(true);
            showCoroutine = StartCoroutine(
                GlobalCoroutine.CallActionCoroutine(delegate { SetVisibility(false); },
                    showTime, true));
        }
        
        private void SetVisibility(bool visible)
        {
            if (showCoroutine != null)
            {
                StopCoroutine(showCoroutine);
                showCoroutine = null;
            }

            panel.gameObject.SetActive(visible);
        }

        public void SetTarget(Transform target)
        {
            this.target = target;
        }
    }
}
