/*
 * Each SwapSprite call toggles the Image between the two sprites. m_swapped starts true, so the
 * first call shows disabledSprite. Awake must run before the first call.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Ricimi {
	public class SpriteSwapper : MonoBehaviour {
		public Sprite enabledSprite;
		public Sprite disabledSprite;

		private bool m_swapped = true;
		private Image m_image;

		public void Awake() {
			m_image = GetComponent<Image>();
		}

		public void SwapSprite() {
			if (m_swapped) {
				m_swapped = false;
				m_image.sprite = disabledSprite;
			} else {
				m_swapped = true;
				m_image.sprite = enabledSprite;
			}
		}
	}
}
