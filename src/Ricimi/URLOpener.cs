/*
 * OpenURL passes the configured URL to Application.OpenURL.
 */
using UnityEngine;

namespace Ricimi {
	public class URLOpener : MonoBehaviour {
		public string URL;

		public void OpenURL() {
			Application.OpenURL(URL);
		}
	}
}
