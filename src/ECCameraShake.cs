/*
 * Jitters camTransform around the local position taken in OnEnable while the static shakeDuration
 * is positive, using the static shakeAmount as the radius; both values are shared by every
 * instance.
 */
using UnityEngine;

public class ECCameraShake : MonoBehaviour
{
    public static float shakeDuration = 0f;
    public static float shakeAmount = 0.7f;
    public float decreaseFactor = 1.0f;
    public Transform camTransform;

    private Vector3 originalPos;

    void Awake()
    {
        if (camTransform == null)
        {
            camTransform = GetComponent(typeof(Transform)) as Transform;
        }
    }

    void OnEnable()
    {
        originalPos = camTransform.localPosition;
    }

    void Update()
    {
        if (shakeDuration > 0)
        {
            camTransform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;

            shakeDuration -= Time.deltaTime * decreaseFactor;
        }

        // The amount decays on its own clock, so once it hits zero the shake stops and the camera
        // snaps back even if duration remains.
        if (shakeAmount > 0f)
        {
            shakeAmount -= Time.deltaTime * decreaseFactor;
        }
        else
        {
            shakeAmount = 0f;
            shakeDuration = 0f;
            camTransform.localPosition = originalPos;
        }
    }
}
