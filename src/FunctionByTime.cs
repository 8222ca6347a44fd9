/*
 * Each time the object is enabled, it schedules disabling or destroying itself after time seconds.
 * Invoke calls by method name, so the strings must match DisableMe and DestroyMe.
 */
using UnityEngine;

public class FunctionByTime : MonoBehaviour
{
    public FunctionByTimeType FunctionByTimeType;

    public float time;

    void OnEnable()
    {
        if (FunctionByTimeType == FunctionByTimeType.Disable)
            Invoke("DisableMe", time);
        if (FunctionByTimeType == FunctionByTimeType.Destroy)
            Invoke("DestroyMe", time);
    }

    void DisableMe()
    {
        gameObject.SetActive(false);
    }

    void DestroyMe()
    {
        Destroy(gameObject);
    }
}
