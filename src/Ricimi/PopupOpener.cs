/*
 * Instantiates the popup prefab under the scene object named Canvas and calls Open with no
 * arguments. The popup starts at zero scale, and SetParent with false keeps its local transform
 * values.
 */
using UnityEngine;

namespace Ricimi
{
	public class PopupOpener : MonoBehaviour
	{
		public bool disableOnMobile = false;
		public GameObject popupPrefab;
		protected Canvas m_canvas;

		protected void Start()
		{
			if (disableOnMobile && Application.isMobilePlatform)
			{
				this.gameObject.SetActive(false);
			}

			// The canvas is looked up by name, so Start must run before OpenPopup.
			m_canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
		}

		public virtual void OpenPopup()
		{
			var popup = Object.Instantiate(popupPrefab);
			popup.SetActive(true);
			popup.transform.localScale = Vector3.zero;
			popup.transform.SetParent(m_canvas.transform, false);
			popup.GetComponent<Popup>().Open();
		}
	}
}
