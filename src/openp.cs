/*
 * On Start, creates one popup from popupPrefab under the given canvas at zero scale, then calls
 * the Popup's Open.
 */
using UnityEngine;
using UnityEngine.Events;
using Ricimi;

public class openp : MonoBehaviour
{
    public GameObject popupPrefab;
    public GameObject m_canvas;

    private void Start()
    {
        GameObject popupInstance = Object.Instantiate(popupPrefab);
        popupInstance.SetActive(true);
        popupInstance.transform.localScale = Vector3.zero;
        // Passing false keeps the popup's local position, rotation and scale, including the zero
        // scale just set, relative to the canvas.
        popupInstance.transform.SetParent(m_canvas.transform, false);
        popupInstance.GetComponent<Popup>().Open(null, false);
    }
    private void Update()
    {

    }
}
