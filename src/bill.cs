/*
 * A client-only billboard that faces the same way as the main camera and fades its CanvasGroup
 * with distance. On a server build it destroys itself.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class bill : MonoBehaviour {

	private Transform MainCameraTransform;

	public CanvasGroup cg;

	private CustomManager _customManager;
    void Awake()
    {
        if (GameConfig.Get().IsServer())
        {
            Destroy(gameObject);
            return;
        }

        MainCameraTransform = Camera.main.transform;

    }

    void FixedUpdate () {
		
        if (MainCameraTransform == null)
        {
            MainCameraTransform = Camera.main.transform;
        }

        // While CustomManager is monitoring, the billboard keeps turning but its alpha is left
        // unchanged.
        if (CustomManager.Instance != null && CustomManager.Instance.isMonitoring)
        {
            transform.LookAt(transform.position + MainCameraTransform.rotation * Vector3.forward, MainCameraTransform.rotation * Vector3.up);
            return;

        }

        float distance = Vector3.Distance(MainCameraTransform.position, transform.position);

        if (distance > 200)
        {
            return;
        }

        // Alpha falls linearly from 1.3 at the camera to 0 at 50 units and stays 0 beyond; 25
        // units gives 0.65. Past 200 units, alpha and rotation stop updating and keep their last
        // values.
        cg.alpha = Mathf.Lerp(1.3f, 0, distance / 50);
            transform.LookAt(transform.position + MainCameraTransform.rotation * Vector3.forward, MainCameraTransform.rotation * Vector3.up);

    }
}
