/*
 * On left-button pointer enter and exit, fades the tooltip's CanvasGroup to 1 or to 0 over
 * fadeTime. The tooltip needs a CanvasGroup, and events from other buttons are ignored.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Ricimi
{
	public class Tooltip : MonoBehaviour, IPointerEnterHandler,
		IPointerExitHandler
	{
		public GameObject tooltip = null;
		public float fadeTime = 0.1f;

		public virtual void OnPointerEnter(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
			{
				return;
			}
			if (tooltip != null)
			{
				StartCoroutine(Utils.FadeIn(tooltip.GetComponent<CanvasGroup>(),
					1,
					fadeTime));
			}
		}

		public virtual void OnPointerExit(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
			{
				return;
			}
			if (tooltip != null)
			{
				StartCoroutine(Utils.FadeOut(tooltip.GetComponent<CanvasGroup>(),
					0,
					fadeTime));
			}
		}
	}
}
